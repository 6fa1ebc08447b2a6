/*
 * Plays the intro. Update fades the fader out over about one second. StartIntro times the scene
 * animation and the breaths, then starts a fade to black and loads World.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WakeUpScene : MonoBehaviour
{
    public GameObject canvas;
    public CanvasGroup fader;
    public CanvasGroup faderBlack;
    public AudioSource inhale;
    public AudioSource startleBreath;
    public AudioSource battleAmbience;

    bool starting;

    public Animation sceneanim;

    // Start is called before the first frame update
    void Start()
    {
        canvas.SetActive(true);
        StartCoroutine("StartIntro");
        starting = true;
        fader.alpha = 1;
    }

    // Update is called once per frame
    void Update()
    {

        fader.alpha -= (1 * Time.deltaTime);
    }

    /// <summary>
    /// Cues fire at 0.5, 0.6, 5.6 and 7.9 s. The load at 9.9 s matches IntroFadeToBlack, which
    /// raises alpha by 0.5 per second and so reaches 1 after 2 s.
    /// </summary>
    IEnumerator StartIntro()
    {
        yield return new WaitForSeconds(0.5f);
        sceneanim.Play();
        yield return new WaitForSeconds(0.1f);
        inhale.Play();
        yield return new WaitForSeconds(5f);
        startleBreath.Play();
        yield return new WaitForSeconds(2.3f);
        StartCoroutine("IntroFadeToBlack");
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("World");
    }

    IEnumerator IntroFadeToBlack()
    {
        float t = 0f;
        while (t < 1)
        {
            t += 0.5f * Time.deltaTime;
            faderBlack.alpha = t;
            if (battleAmbience.volume < 0.2f)
            {
                // Raises the ambience by 0.4 per second until it passes 0.2; e.g. from 0 this
                // takes about half a second.
                battleAmbience.volume += 0.4f * Time.deltaTime;
            }
            yield return null;
        }
    }
}
