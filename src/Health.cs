/*
 * Maps currentHealth to the HUD damage sprite and to heartbeat and tinnitus levels every frame,
 * and runs the death sequence once. The values 3, 2 and 1 each pick a sprite and sound settings.
 * Any value below 1 fades the sounds, and on its first frame it plays the death animation, stops
 * movement and camera input, destroys the horse rider and the boulder, and starts FadeOut. FadeOut
 * reads the kill count from GameState: ten or more kills give a white fade and load WakeUp, while
 * fewer give a black fade and reload World.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Health : MonoBehaviour
{

    public Image health;
    public Sprite dmg1;
    public Sprite dmg2;
    public Sprite dmg3;

    public int currentHealth;

    public bool playerIsDown;

    public GameState gameState;
    public AudioSource heartbeatsSrc;
    public AudioSource tinnitusSrc;
    public bool playerIsDead;
    public Animation playerAnim;
    public CanvasGroup screenFader;
    public CanvasGroup screenFaderWhite;

    public fp_Controller controller;
    public fp_Camera xCam;
    public fp_Camera YCam;
    public AudioSource battleAmbientSrc;
    public AudioSource breathSrc;
    public AudioSource windAmbienceSrc;
    public AudioSource armourTurnSrc;
    public GameObject horseRider;
    public GameObject catapultBoulder;
    public AudioSource armorRattleSrc;
    public AudioSource footstepSrc;
    public AudioSource fallToGroundSrc;

    // Update is called once per frame
    void Update()
    {
        // Only these exact values are handled. A value above 3 matches no branch and changes
        // nothing, and only the value 3 restores the sprite's alpha to 1.
        if (currentHealth == 3)
        {
            health.sprite = dmg1;
            Color tempColor = health.color;
            tempColor.a = 1;
            health.color = tempColor;
            heartbeatsSrc.pitch = 1f;
            heartbeatsSrc.volume = 0.2f;
        }

        if (currentHealth == 2)
        {
            health.sprite = dmg2;
            heartbeatsSrc.pitch = 1.1f;
            heartbeatsSrc.volume = 0.3f;
            tinnitusSrc.volume = 0.15f;
        }

        if (currentHealth == 1)
        {
            health.sprite = dmg3;
            heartbeatsSrc.pitch = 1.3f;
            heartbeatsSrc.volume = 0.7f;
            tinnitusSrc.volume = 0.7f;
        }

        if (currentHealth < 1)
        {
            // While the player is dead, the pitch keeps dropping by 0.12 per second with no lower
            // limit.
            heartbeatsSrc.pitch -= 0.12f * Time.deltaTime;
            heartbeatsSrc.volume = 1;

            tinnitusSrc.volume -= 0.1f * Time.deltaTime;
            // This latch makes the one-time death actions run on the first frame below 1 only,
            // even though this block repeats every frame.
            if (playerIsDead == false)
            {
                playerIsDead = true;
                fallToGroundSrc.Play();
                playerAnim.Play("player_dead");
                StartCoroutine(FadeOut());
                armourTurnSrc.enabled = false;
                breathSrc.volume = 0;
                windAmbienceSrc.volume = 0;
                controller.allowMovement = false;
                xCam.slowDownKoef = 0;
                YCam.slowDownKoef = 0;
                Destroy(horseRider);
                Destroy(catapultBoulder);
                armorRattleSrc.enabled = false;
                footstepSrc.enabled = false;
            }

        }

    }

    IEnumerator FadeOut()
    {
        // With ten or more soldiers slain, dying counts as a win and leads to the white fade.
        if (gameState.numberOfSoldiersSlain >= 10)
        {
            float t = 0;

            while (t < 1)
            {
                // Alpha rises by 0.8 per second, so the fade lasts 1.25 seconds. Battle ambience
                // drops by 2 per second, so it goes from full volume to silent in 0.5 seconds.
                t += 0.8f * Time.deltaTime;
                screenFaderWhite.alpha = t;
                battleAmbientSrc.volume -= 2f * Time.deltaTime;
                Color tmpHealth = health.color;
                tmpHealth.a = Mathf.Lerp(1, 0, t);
                health.color = tmpHealth;

                yield return null;
            }

            StartCoroutine(LoadWinScene());
        }
        else
        {
            float t = 0;

            while (t < 1)
            {
                t += 0.8f * Time.deltaTime;
                screenFader.alpha = t;
                battleAmbientSrc.volume -= 2f * Time.deltaTime;
                Color tmpHealth = health.color;
                tmpHealth.a = Mathf.Lerp(1, 0, t);
                health.color = tmpHealth;
                yield return null;
            }
            StartCoroutine(ReloadGame());
        }

    }

    IEnumerator LoadWinScene()
    {
        // The scene loads 4.5 seconds after the fade ends, about 5.75 seconds after death in
        // total.
        yield return new WaitForSeconds(4.5f);
        SceneManager.LoadScene("WakeUp");
    }

    IEnumerator ReloadGame()
    {
        yield return new WaitForSeconds(4.5f);
        SceneManager.LoadScene("World");
    }
}
