using UnityEngine;
using System.Collections;

/// <summary>
/// Moves the camera on sine waves while the player walks on the ground and plays footstep and
/// armour sounds on each step.
/// </summary>
public class fp_CameraBobbing : MonoBehaviour
{
    // =================================================================================
    // default object's references
    // =================================================================================

    private fp_Controller controller;
    private Transform player;

    // =================================================================================
    // default private variables
    // =================================================================================

    [Header("Headbob Setup")]
    [HideInInspector]
    public bool disableHeadbob;                             // disabling headbob if we are falling
    public float bobbingSpeed;                              // value controlling bobbing speed   
    public float upBobbingAmount = 0.015f;                  // vertical directional value bobbing amount
    public float sideBobbingAmount = 0.04f;                 // horizontal directional value bobbing amount
    public float forwardBobbingAmount = 0.02f;   // "forward" directional value bobbing amount
    public float sideBobOffset = 6f;                        // each side on X value add bobbing offset
    public float forwardBobOffset = 3.5f;      // each side on Z value add bobbing offset. 

    private float midpoint;                                 // down/up movement reference point
    private bool allowHeadbobbing;                          // bool control if we are allowing bobbing
    private float headbobFollowValue;                       // smoothly follow value
    private float timerUp;                                  // up/down bobbing timer
    private float timerSide;                                // left/right bobbing timer;
    private float timerForward;                                // forward/backward bobbing timer
    private float wavesliceUp;                              // up/down wave slicing
    private float wavesliceSide;                            // left/right wave slicing;
    private float wavesliceForward;                            // forward/back wave slicing;
    private float horizontal;                               // horizontal local reference for movement
    private float vertical;                                 // vertical local reference for movement
    private bool oneStep;                                   // doing only once our bob calculations
    private Vector3 myPos = Vector3.zero;

    private bool stoppedMoving;

    // =================================================================================
    // Sound Variables
    // =================================================================================

    [Header("Footstep source")]
    public AudioSource fs_source;

    [Header("Footstep Sounds")]
    public AudioClip[] fs_DefaultClips;

    [Header("Armour Rattle")]
    public AudioSource fs_ArmourRattle;
    public AudioClip[] fs_ArmourRattleClips;

    public int previousDefaultFootstep;
    public int currentDefaultFootstep;

    public int previousArmourRatFootstep;
    public int currentArmourRatFootstep;

    bool allowStoppingFootstep;

    // =================================================================================
    // init
    // =================================================================================
    void Awake()
    {
        // reference to player's objects
        controller = GameObject.FindGameObjectWithTag("Player").GetComponent<fp_Controller>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        allowStoppingFootstep = true;
        allowHeadbobbing = true;
    }

    // =================================================================================
    ///<Summary>
    /// Late update
    /// position of the camera is set in the LateUpdate() in case position of player
    /// have been changed ( also ensure that camera head is at its final position )
    ///</Summary>
    // =================================================================================
    void LateUpdate()
    {
        // checking if we are able to bob
        if (disableHeadbob)
        {
            fs_source.Stop();
            fs_ArmourRattle.Stop();
            allowHeadbobbing = false;
        }
        else
        {
            allowHeadbobbing = true;
        }


        if (allowHeadbobbing && controller.isGrounded)
        {
            // reseting lateral wave slicing
            wavesliceUp = 0f;
            wavesliceSide = 0f;
            wavesliceForward = 0f;

            horizontal = Input.GetAxis("Horizontal");
            vertical = Input.GetAxis("Vertical");

            myPos = transform.localPosition;

            // Exactly zero axis values count as standing still, which plays one stopping footstep.
            if (Mathf.Abs(horizontal) == 0f && Mathf.Abs(vertical) == 0f)
            {
                // currently checking if we are not moving 
                // if we are not moving round number of both timers

                timerUp = 0f;
                timerSide = 0f;
                timerForward = 0f;
                // A low follow rate makes the camera settle slowly back to rest.
                headbobFollowValue = 3;

                if (stoppedMoving == false)
                {

                    stoppedMoving = true;
                    StoppingFootstep();
                }
            }
            else
            {
                // set new bob values

                SetBobbingValues();

                stoppedMoving = false;

                // applying up wavesfunction
                wavesliceUp = Mathf.Sin(timerUp);
                // Side runs at half the up rate, so it sways one way per two up-and-down bobs.
                wavesliceSide = Mathf.Sin(timerSide + sideBobOffset);
                wavesliceForward = Mathf.Sin(timerForward + forwardBobOffset);


                timerUp = timerUp + bobbingSpeed * 60f * Time.deltaTime;
                timerSide = timerSide + bobbingSpeed * 30f * Time.deltaTime;
                timerForward = timerForward + bobbingSpeed * 60f * Time.deltaTime;



                // Wrapping by 2π keeps the phase small; the step check below depends on timerUp
                // passing 4 once per cycle.
                if (timerUp > Mathf.PI * 2)
                {
                    timerUp = timerUp - (Mathf.PI * 2);
                }
                if (timerSide > Mathf.PI * 2)
                {
                    timerSide = timerSide - (Mathf.PI * 2);
                }
                if (timerForward > Mathf.PI * 2)
                {
                    timerForward = timerForward - (Mathf.PI * 2);
                }
            }


            RaycastHit hit;

            // applying left right wave function result to camera
            if (wavesliceUp != 0)
            {
                // calculate values
                float upSlicingPos = wavesliceUp * upBobbingAmount;

                // destination value
                float total = (Mathf.Abs(horizontal) + Mathf.Abs(vertical));

                // verify total value
                total = Mathf.Clamp(total, 0.0f, 1.0f);

                // assigning up pos
                upSlicingPos = total * upSlicingPos;

                // applying costum y pos
                myPos.y = midpoint + upSlicingPos;
            }
            else
            {
                // assigning starting y pos to our camera
                myPos.y = midpoint;
            }

            // applying left/right wave function result to camera
            if (wavesliceSide != 0)
            {
                // calculating values
                float sideSlicingPos = wavesliceSide * sideBobbingAmount;

                // destination value
                float total = (Mathf.Abs(horizontal) + Mathf.Abs(vertical));

                // verify total value
                total = Mathf.Clamp(total, 0.0f, 1.0f);

                // assigning side pos
                sideSlicingPos = total * sideSlicingPos;

                // applying cusotm x pos
                myPos.x = midpoint + sideSlicingPos;
            }
            else
            {
                // assigning starting x pos to our camera
                myPos.x = midpoint;
            }

            // applying forward/backward wave function result to camera
            if (wavesliceForward != 0)
            {
                // calculating values
                float forwardSlicingPos = wavesliceForward * forwardBobbingAmount;

                // destination value
                float total = (Mathf.Abs(horizontal) + Mathf.Abs(vertical));

                // verify total value
                total = Mathf.Clamp(total, 0.0f, 1.0f);

                // assigning forward pos
                forwardSlicingPos = total * forwardSlicingPos;

                // applying custom z pos
                myPos.z = midpoint + forwardSlicingPos;
            }
            else
            {
                // assigning starting z pos to our camera
                myPos.z = midpoint;
            }

            // final application
            transform.localPosition = Vector3.Lerp(transform.localPosition, myPos, headbobFollowValue * Time.deltaTime);


            // timerUp passes 4 once per 2π cycle, so each cycle plays one footstep; oneStep rearms
            // when it wraps.
            if (timerUp > 4)
            {

                if (oneStep == false)
                {
                    oneStep = true;

                    StartCoroutine(WaitForNewStopSound());

                    if (Physics.Raycast(player.position, Vector3.down, out hit, 1.4f))
                    {

                        previousDefaultFootstep = currentDefaultFootstep;

                        // Surfaces tagged like this keep the previous clip.
                        if (hit.collider.tag == "otherthandefault")
                        {

                        }
                        else
                        {
                            // Excludes the last index so the same clip does not play twice in a
                            // row.
                            currentDefaultFootstep = RandomWithExclusion(0, fs_DefaultClips.Length, previousDefaultFootstep);
                            fs_source.clip = fs_DefaultClips[currentDefaultFootstep];
                        }

                        SetVolumeAndPitch();

                        StartCoroutine(ArmorRattleSound());



                        fs_source.Play();


                    }
                }
            }
            else
            {
                oneStep = false;
            }

        }
    }

    void StoppingFootstep()
    {
        //make stopping footstep
        if (allowStoppingFootstep == true)
        {
            StartCoroutine(WaitForNewStopSound());

            RaycastHit hit;


            // check which texture we are currently on
            if (Physics.Raycast(player.position, Vector3.down, out hit, 1.4f))
            {

                previousDefaultFootstep = currentDefaultFootstep;

                if (hit.collider.tag == "otherthandefault")
                {

                }
                else
                {
                    currentDefaultFootstep = RandomWithExclusion(0, fs_DefaultClips.Length, previousDefaultFootstep);
                    fs_source.clip = fs_DefaultClips[currentDefaultFootstep];
                }

                SetVolumeAndPitch();

                StartCoroutine(ArmorRattleSound());

                // Overrides the pitch from SetVolumeAndPitch to get a deeper stopping step.
                fs_source.pitch = Random.Range(0.5f, 0.6f);
                fs_source.Play();


            }
        }
    }

    /// <summary>
    /// Blocks stopping steps for 0.25 s after any step, so a step and a stop do not overlap.
    /// </summary>
    IEnumerator WaitForNewStopSound()
    {
        allowStoppingFootstep = false;

        yield return new WaitForSeconds(0.25f);

        allowStoppingFootstep = true;

    }

    IEnumerator ArmorRattleSound()
    {

        yield return new WaitForSeconds(0.005f);

        previousArmourRatFootstep = currentArmourRatFootstep;

        currentArmourRatFootstep = RandomWithExclusion(0, fs_ArmourRattleClips.Length, previousArmourRatFootstep);

        fs_ArmourRattle.clip = fs_ArmourRattleClips[currentArmourRatFootstep];

        fs_ArmourRattle.Play();
    }

    void SetBobbingValues()
    {
        // smoothly moving bobFollow to normal smooth within...
        headbobFollowValue = Mathf.MoveTowards(headbobFollowValue, 20, 40 * Time.deltaTime);

        // set values depending on if we are walking or running
        if (controller.moveSpeed == controller.walkSpeed)
        {
            // bobbingSpeed scales with controller speed, so the steps keep pace with movement.
            bobbingSpeed = (controller.controllerVelocity / 8.4f);
            upBobbingAmount = 0.025f;
            forwardBobbingAmount = 0.02f;
            sideBobbingAmount = 0.04f;
        }
        else if (controller.moveSpeed == controller.runSpeed)
        {

            bobbingSpeed = (controller.controllerVelocity / 11.0f);

            upBobbingAmount = 0.025f;
            forwardBobbingAmount = 0.02f;
            sideBobbingAmount = 0.04f;

        }
    }

    void SetVolumeAndPitch()
    {
        // set values depending on if we are walking or running
        if (controller.moveSpeed == controller.walkSpeed)
        {

            fs_ArmourRattle.volume = 0.25f;
            fs_ArmourRattle.pitch = Random.Range(0.7f, 0.8f);

            fs_source.volume = 0.8f;
            fs_source.pitch = Random.Range(0.8f, 1.1f);

        }
        else if (controller.moveSpeed == controller.runSpeed)
        {

            fs_ArmourRattle.volume = 0.4f;
            fs_ArmourRattle.pitch = Random.Range(0.95f, 1.03f);

            fs_source.volume = 0.9f;
            fs_source.pitch = Random.Range(0.8f, 1.1f);


        }
    }

    /// <summary>
    /// Returns a value in [min, max) other than exclusion, e.g. min 0, max 4, exclusion 1 gives 0,
    /// 2 or 3. Needs max - min of at least 2.
    /// </summary>
    private int RandomWithExclusion(int min, int max, int exclusion)
    {
        int random = Random.Range(min, max - 1);
        return random < exclusion ? random : random + 1;
    }
}
