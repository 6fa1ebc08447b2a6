/*
 * Runs the scene's scripted intro and then the combat loop. Start locks the cursor, hides two
 * objects, disables combat, covers the screen with the black fader, and launches the intro
 * timeline alongside a staggered set of breath sounds. Pressing Space once switches to SkipIntro,
 * which stops both coroutines by name and replays a shortened ending. Both paths finish by
 * starting StartGameplayLoop, which turns on the horse rider and boulder and then spawns soldiers
 * on a repeating timer. The fade coroutines share the text colour and the fader alpha, and
 * numberOfSoldiersSlain is raised by PlayerCombat and read by Health.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameState : MonoBehaviour
{

    /// <summary>
    /// Guards Space so SkipIntro can start at most once. StartGameplayLoop also sets it, so Space
    /// is ignored after the loop begins and the loop is not started a second time.
    /// </summary>
    private bool skippedIntro;
    public GameObject canvas;
    public CanvasGroup screenFader;
    public float fadeInDuration;
    public float fadeOutDuration;
    public Text text;
    public AudioSource vo_chargeSrc;
    public AudioSource vo_incominghordeSrc;
    public AudioSource randomCough1;
    public AudioSource randomCough2;
    public AudioSource breath1;
    public AudioSource breath2;
    public AudioSource breath3;
    public AudioSource breath4;
    public AudioSource breath5;
    public AudioSource hordeIncoming;
    public GameObject introBreathParticles;
    public GameObject hordeObjectIntroHolder;
    public GameObject playerSounds;
    public AudioSource cinematicboom;
    public AudioSource battleAmbience;
    public AudioLowPassFilter battleAmbienceLP;
    public Animation playerAnimIntro;
    public fp_Controller controller;
    public fp_Camera fpCamX;
    public fp_Camera fpCamY;
    public AudioSource marchingSrc;
    public PlayerCombat playerCombat;
    public GameObject objectNotForIntro1;
    public GameObject objectNotForIntro2;

    [Header("Main gameplay events")]
    public HorseRider horseRider;
    public CatapultBoulder boulder;
    public GameObject aiSoldierObject;
    public Transform[] soldierSpawnPoints;
    public int numberOfSoldiersSlain;
    private void Start()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        objectNotForIntro1.SetActive(false);
        objectNotForIntro2.SetActive(false);

        playerCombat.allowCombat = false;
        canvas.SetActive(true);
        screenFader.alpha = 1;

        // These two are started by name so that SkipIntro can halt them with
        // StopCoroutine(string); a coroutine started from an IEnumerator cannot be stopped that
        // way.
        StartCoroutine("StartGameEvents");
        StartCoroutine("RandomBreathStart");
        fpCamX.slowDownKoef = 0;
        fpCamY.slowDownKoef = 0;
    }

    private void SpawnSoldiersForever()
    {
        // The int overload of Random.Range excludes its maximum, so the index is 0 to 3.
        // soldierSpawnPoints needs at least four entries, and any entries past the fourth are
        // never picked.
        int spawnPointIndex = Random.Range(0, 4);
        Instantiate(aiSoldierObject, soldierSpawnPoints[spawnPointIndex].position, transform.rotation);
    }
    private float quitTimer;
    private void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            // Escape must be held continuously, because releasing it resets the timer to 0. At 60
            // fps, quitting takes about 30 held frames.
            quitTimer += 1 * Time.deltaTime;

            if (quitTimer > 0.5f)
            {
                Application.Quit();
            }

        }
        else
        {
            quitTimer = 0;
        }

        if(Input.GetKeyDown(KeyCode.Space))
        {
            if(skippedIntro == false)
            {
                skippedIntro = true;
                StartCoroutine(SkipIntro());
            }
        }
    }

    private IEnumerator StartGameplayLoop()
    {

        playerCombat.allowCombat = true;
        skippedIntro = true;

        yield return new WaitForSeconds(1.4f);

        horseRider.active = true;

        yield return new WaitForSeconds(1.4f);

        boulder.active = true;

        yield return new WaitForSeconds(3);

        // The int overload returns 2, 3 or 4. The value is chosen once, so the spawn interval
        // stays fixed for the session, and the first soldier appears at once because the delay is
        // 0.
        InvokeRepeating("SpawnSoldiersForever", 0, Random.Range(2, 5));

    }

    private IEnumerator SkipIntro()
    {
        marchingSrc.Stop();
        // Stops the timeline wherever it is waiting, so only this path goes on to start the
        // gameplay loop.
        StopCoroutine("StartGameEvents");
        StopCoroutine("RandomBreathStart");
        Destroy(hordeObjectIntroHolder, 0.2f);
        StartCoroutine(FadeOutText());

        playerAnimIntro.Play("player_getup");

        cinematicboom.Play();
        objectNotForIntro1.SetActive(true);
        objectNotForIntro2.SetActive(true);

        yield return new WaitForSeconds(1.4f);
        StartCoroutine(FadeInBattleAmbience());

        playerAnimIntro.Play("player_getup");

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(FadeIn(0.8f));

        yield return new WaitForSeconds(1);

        // From here it matches the end of StartGameEvents, except that combat is switched on
        // directly.
        playerCombat.allowCombat = true;
        controller.allowMovement = true;
        playerSounds.SetActive(true);
        fpCamX.slowDownKoef = 1;
        fpCamY.slowDownKoef = 1;
        fpCamY.minimumY = -25;
        StartCoroutine("StartGameplayLoop");
    }

    /// <summary>
    /// The waits add up to 40 seconds of scaled time (1+5+6+6+2+1.2+1.2+1+14+1.4+0.2+1) before
    /// controls return and the gameplay loop starts.
    /// </summary>
    IEnumerator StartGameEvents()
    {
        yield return new WaitForSeconds(1);

        StartCoroutine(FadeText());

        yield return new WaitForSeconds(5);

        StartCoroutine(FadeOutText());

        randomCough1.Play();

        yield return new WaitForSeconds(6);

        fpCamX.slowDownKoef = 1;
        fpCamY.slowDownKoef = 1;
        introBreathParticles.SetActive(true);

        StartCoroutine(FadeIn(1));

        randomCough2.Play();

        yield return new WaitForSeconds(6);

        hordeIncoming.Play();

        yield return new WaitForSeconds(2);

        // Fades to black over 1/fadeOutDuration seconds.
        StartCoroutine(FadeOut());

        yield return new WaitForSeconds(1.2f);

        vo_chargeSrc.Play();

        // FadeOutText left the text alpha at or below zero, so the alpha is forced back to 1
        // before the text is shown.
        Color temp = text.color;
        temp.a = 1;
        text.color = temp;
        text.text = "Charge!";

        yield return new WaitForSeconds(1.2f);

        text.text = string.Empty;

        vo_incominghordeSrc.Play();

        fpCamX.slowDownKoef = 0;
        fpCamY.slowDownKoef = 0;

        yield return new WaitForSeconds(1);

        // The object is hidden at once and destroyed one second later.
        hordeObjectIntroHolder.SetActive(false);
        Destroy(hordeObjectIntroHolder, 1f);
        playerSounds.SetActive(false);

        yield return new WaitForSeconds(14);

        objectNotForIntro1.SetActive(true);
        objectNotForIntro2.SetActive(true);
        cinematicboom.Play();

        yield return new WaitForSeconds(1.4f);
        StartCoroutine(FadeInBattleAmbience());


        playerAnimIntro.Play("player_getup");

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(FadeIn(0.8f));

        yield return new WaitForSeconds(1);
        controller.allowMovement = true;
        playerSounds.SetActive(true);
        fpCamX.slowDownKoef = 1;
        fpCamY.slowDownKoef = 1;
        fpCamY.minimumY = -25;

        StartCoroutine("StartGameplayLoop");
    }

    /// <summary>
    /// Volume rises by 0.35 per second, so it reaches the 0.35 target in about one second. The
    /// cutoff's lerp factor is 450 × deltaTime, which is clamped at 1 for any frame longer than
    /// 1/450 s, so the cutoff usually lands straight on 7500.
    /// </summary>
    IEnumerator FadeInBattleAmbience()
    {
        float temp = 0;

        while(temp < 0.35f)
        {
            temp += 0.35f * Time.deltaTime;
            battleAmbience.volume = temp;
            battleAmbienceLP.cutoffFrequency = Mathf.Lerp(0, 7500, 450f * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Each breath starts 0.2 to 1 seconds after the previous one, so all five have begun within
    /// 0.8 to 4 seconds.
    /// </summary>
    IEnumerator RandomBreathStart()
    {
        breath1.Play();
        yield return new WaitForSeconds(Random.Range(0.2f, 1f));
        breath2.Play();
        yield return new WaitForSeconds(Random.Range(0.2f, 1f));
        breath3.Play();
        yield return new WaitForSeconds(Random.Range(0.2f, 1f));
        breath4.Play();
        yield return new WaitForSeconds(Random.Range(0.2f, 1f));
        breath5.Play();

    }

    /// <summary>
    /// fadeInDuration works as a rate rather than a length: alpha rises by that amount per second.
    /// For example, a value of 0.5 gives a two-second fade.
    /// </summary>
    IEnumerator FadeText()
    {
        float t = 0;

        while (t < 1)
        {
            t += fadeInDuration * Time.deltaTime;
            Color temp = text.color;
            temp.a = t;
            text.color = temp;
            yield return null;
        }
    }

    /// <summary>
    /// This also uses fadeInDuration as its rate, so fading out takes as long as fading in.
    /// </summary>
    IEnumerator FadeOutText()
    {
        float t = 1;

        while (t > 0)
        {
            t -= fadeInDuration * Time.deltaTime;
            Color temp = text.color;
            temp.a = t;
            text.color = temp;
            yield return null;
        }
    }

    /// <summary>
    /// The fade starts from the given alpha instead of 1, so FadeIn(0.8f) first jumps the fader to
    /// 0.8 and then takes 0.8/fadeInDuration seconds. The caption is cleared on every frame of the
    /// fade.
    /// </summary>
    IEnumerator FadeIn(float t)
    {
        while (t > 0)
        {
            t -= fadeInDuration * Time.deltaTime;
            screenFader.alpha = t;
            text.text = string.Empty;
            yield return null;
        }
    }

    /// <summary>
    /// Alpha rises by fadeOutDuration per second until it reaches 1.
    /// </summary>
    IEnumerator FadeOut()
    {
        float t = 0;

        while (t < 1)
        {
            t += fadeOutDuration * Time.deltaTime;
            screenFader.alpha = t;
            yield return null;
        }
    }
}
