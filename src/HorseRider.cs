/*
 * While active is set, this runs a repeating horse charge. AICycle shows the horse and respawns it
 * at one of three spawn points, aimed roughly at the target. Update then drives it forward for 8
 * seconds, after which AICycle hides it. TimeBeforeNewHorse then waits 2 to 4 seconds before
 * doCycle lets Update start the next charge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HorseRider : MonoBehaviour
{
    public bool active;
    public Transform target;

    public float moveSpeed;

    public AudioSource horseriderSrc;
    bool doCycle;
    bool currentlyRunning;

    public Transform[] spawnPoint;
    public int currentSpawnPoint;

    public GameObject horseHolder;

    // Update is called once per frame
    void Update()
    {
        if (active == true)
        {
            if (currentlyRunning == true)
            {
                transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
            }

            if (doCycle == false)
            {
                doCycle = true;
                StartCoroutine("AICycle");
            }
        }

        Debug.DrawRay(transform.position, transform.forward * 7f, Color.red);
    }

    void Respawn()
    {
        // Index 0 to 2, so spawnPoint needs at least three entries.
        currentSpawnPoint = Random.Range(0, 3);
        transform.position = spawnPoint[currentSpawnPoint].position;

        // insideUnitSphere adds up to one unit of aim jitter; zeroing y keeps the horse level.
        Vector3 lookPos = target.position + Random.insideUnitSphere * 1 - transform.position;
        lookPos.y = 0;
        transform.rotation = Quaternion.LookRotation(lookPos);
    }

    IEnumerator AICycle()
    {
        horseHolder.SetActive(true);

        Respawn();
        currentlyRunning = true;

        yield return new WaitForSeconds(8f);
        horseHolder.SetActive(false);

        StartCoroutine(TimeBeforeNewHorse());

        currentlyRunning = false;


    }

    IEnumerator TimeBeforeNewHorse()
    {
        yield return new WaitForSeconds(Random.Range(2, 5));
        doCycle = false;
    }
}
