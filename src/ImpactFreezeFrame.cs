/*
 * Gives hit feedback by slowing game time for a short real-time window and by shaking this
 * object's local rotation. Each shake request adds to the remaining shake strength and duration. A
 * single Shake coroutine then decays both values until the duration falls below 0.1, and then
 * resets the rotation.
 */
using System.Collections;
using UnityEngine;

public class ImpactFreezeFrame : MonoBehaviour
{

    public float freezeFrameDuration;
    public float timeSlowFactor = 0.04f;

    private bool freezeFrame;

    private float shakeAmount;
    private float shakeDuration;
    private float shakePercentage;
    private float startAmount;
    private float startDuration;
    private bool isRunning;


    [Header("Impact settings")]
    public float heavyImpactShakeAmount = 1f;
    public float lightImpactShakeAmount = 0.2f;

    public void DoHeavyShake()
    {
        ShakeCamera(heavyImpactShakeAmount, 0.7f);
    }

    public void DoFreezeFrame()
    {
        StartCoroutine("FreezeFrame");
        ShakeCamera(lightImpactShakeAmount, 0.5f);
    }
    /// <summary>
    /// ScaleTime is reapplied on every frame while the freeze flag is set.
    /// </summary>
    private void Update()
    {
        if (freezeFrame)
        {
            ScaleTime();
        }
    }

    private IEnumerator FreezeFrame()
    {
        freezeFrame = true;
        // The wait is in real time because game time is scaled to timeSlowFactor. At 0.04, a
        // scaled wait would last 25 times longer.
        yield return new WaitForSecondsRealtime(freezeFrameDuration);
        freezeFrame = false;
        Time.timeScale = 1;
        // With timeScale back at 1, this restores the 0.02 s physics step.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;

    }

    private void ScaleTime()
    {
        Time.timeScale = timeSlowFactor;
        // The 0.02 s physics step, scaled: with the default factor 0.04 × 0.02 = 0.0008 s.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;

    }

    /// <summary>
    /// Restarts the shake from the current values without adding anything to them.
    /// </summary>
    private void ShakeCamera()
    {
        startAmount = shakeAmount;
        startDuration = shakeDuration;

        if (!isRunning)
        {
            StartCoroutine(Shake());
        }
    }

    /// <summary>
    /// Requests accumulate. Two light impacts close together give an amount near 0.4 and a duration
    /// near 1.0, and the start values are reset so the decay percentage begins from the combined
    /// totals.
    /// </summary>
    public void ShakeCamera(float amount, float duration)
    {
        shakeAmount += amount;
        startAmount = shakeAmount;

        shakeDuration += duration;
        startDuration = shakeDuration;

        if (!isRunning)
        {
            StartCoroutine(Shake());
        }
    }

    IEnumerator Shake()
    {
        isRunning = true;

        // Each frame the duration keeps (1 − 3·deltaTime) of its value, about 95% at 60 fps. From
        // 0.5 it drops below 0.1 after about 31 frames. Under slowed time deltaTime shrinks, so
        // the decay slows too.
        while (shakeDuration > 0.1f)
        {
            // The shake strength scales a random point inside a unit sphere. Z is zeroed so the
            // shake only pitches and yaws and never rolls.
            Vector3 rotationAmount = Random.insideUnitSphere * shakeAmount;
            rotationAmount.z = 0;

            shakePercentage = shakeDuration / startDuration;

            shakeAmount = startAmount * shakePercentage;
            shakeDuration = Mathf.Lerp(shakeDuration, 0, 3 * Time.deltaTime);


            transform.localRotation = Quaternion.Euler(rotationAmount);

            yield return null;

        }

        transform.localRotation = Quaternion.identity;
        isRunning = false;

    }

}
