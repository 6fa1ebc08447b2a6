/*
 * While active is set, Update places the boulder 33 units above the target and picks a landing
 * point around and one unit below it. It then moves the boulder there each frame. AICycle times
 * the incoming sound, the splash, the trigger window and the pause before the next drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CatapultBoulder : MonoBehaviour
{
    public bool active;
    bool doCycle;
    public bool inMotion;
    public Transform target;
    Vector3 desiredHitPos;
    public Collider trigger;

    public float flyingSpeed;

    public ParticleSystem mudSplosion;

    public AudioSource boulderIncoming;

    // Update is called once per frame
    void Update()
    {
        if (active == true)
        {
            if (doCycle == false)
            {
                doCycle = true;

                transform.position = target.position + new Vector3(0, 33, 0);
                desiredHitPos = target.position + new Vector3(Random.Range(-7, 7), -1, Random.Range(7, -7));

                StartCoroutine("AICycle");
            }
            if (inMotion == true)
            {
                transform.position = Vector3.MoveTowards(transform.position, desiredHitPos, flyingSpeed * Time.deltaTime);
            }
        }
    }

    IEnumerator AICycle()
    {
        inMotion = true;
        trigger.enabled = true;

        boulderIncoming.Play();
        boulderIncoming.pitch = Random.Range(0.9f, 1.1f);

        // The splash comes at a fixed 2 s, so e.g. a flyingSpeed of 17 lands a straight 34-unit
        // drop on time.
        yield return new WaitForSeconds(2);
        mudSplosion.Play();
        yield return new WaitForSeconds(0.6f);
        trigger.enabled = false;
        // Integer range, so 6 to 10 seconds pass before doCycle lets Update start another drop.
        yield return new WaitForSeconds(Random.Range(6, 11));

        doCycle = false;
    }
}
