/*
 * Knocks the player down on contact with this trigger: a heavy screen shake, the knockout sound,
 * the fall animation and 1 health lost, with Health.playerIsDown held true for 2.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KnockDownPlayer : MonoBehaviour
{

    ImpactFreezeFrame screenImpact;

    public Animation playerAnim;

    public AudioSource playerKnockout;

    public Health playerHealth;

    bool doOnce;

    void Awake()
    {
        screenImpact = GameObject.Find("ScreenShaker").GetComponent<ImpactFreezeFrame>();
    }

    /// <summary>
    /// Handling Stay as well as Enter means a player still inside when the 2.5 s lock ends, or one
    /// who entered while already down, is knocked down again.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player" && doOnce == false && playerHealth.playerIsDown == false && playerHealth.playerIsDead == false)
        {
            StartCoroutine(KnockOutPlayer());
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && doOnce == false && playerHealth.playerIsDown == false && playerHealth.playerIsDead == false)
        {
            StartCoroutine(KnockOutPlayer());
        }
    }



    IEnumerator KnockOutPlayer()
    {
        doOnce = true;

        screenImpact.DoHeavyShake();

        playerHealth.playerIsDown = true;

        playerKnockout.Play();

        playerAnim.Play("player_falltoground");

        playerHealth.currentHealth -= 1;

        yield return new WaitForSeconds(2.5f);
        doOnce = false;
        playerHealth.playerIsDown = false;
    }

}
