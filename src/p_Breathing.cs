/*
 * Bobs this object up and down on a sine wave around its starting local height. The height is
 * captured once in Awake and offset every LateUpdate, while the local X and Z positions are kept.
 */
using UnityEngine;

public class p_Breathing : MonoBehaviour 
{
	[Header("Wave movement")]
	private Transform breathingBobJoint;
	public float breathingBobAmount;
	public float bobbingSpeed = 0.02f;
	public float desiredBobAmount;
	private float midpoint;
	private float waveTimer;
	private float breathTimer;
	private float wave;
	public float offset;
	private Vector3 myPos;

    [Header("Breathing Exhale")]
    public ParticleSystem breathingParticles;
    private bool allowExhale;
    private bool breathed;
    public AudioSource exhaleAudioSource;
    public TypeOfBreathing typeOfBreathing;

    void Awake()
	{
		breathingBobJoint = GetComponent<Transform>();
		// The rest height is captured only once, so any later change to the local Y is overwritten
		// by the bob.
		midpoint = breathingBobJoint.localPosition.y;
        allowExhale = true;
    }

	void LateUpdate()
	{
		myPos = breathingBobJoint.localPosition;

		wave = Mathf.Sin (waveTimer + offset);

		// The speed is scaled as if it were a per-frame step at 60 fps. The default 0.02 gives 1.2
		// radians per second, about one breath cycle every 5.2 seconds.
		waveTimer += bobbingSpeed * 60 * Time.deltaTime;

		// Wrapping keeps the timer between 0 and 2π without changing the sine, so precision holds
		// over long sessions.
		if (waveTimer > Mathf.PI*2)
		{
			waveTimer = waveTimer - (Mathf.PI * 2);

		}

		// desiredBobAmount sets the peak offset above and below the rest height.
		float translateChange = wave * desiredBobAmount;
		myPos.y = midpoint + translateChange;
		breathingBobJoint.localPosition = myPos;
	}
    public enum TypeOfBreathing
    {
        IdleBreathing,
        PanicBreathing
    }
}
