/*
 * Mouse or joystick look. Update reads the clamped axes, and LateUpdate turns them into yaw on
 * this transform and clamped pitch on its local rotation, each smoothed with SmoothDamp.
 */
using UnityEngine;

public class fp_Camera : MonoBehaviour
{
    // =================================================================================
    // default public variables
    // =================================================================================

    [Header("Horizontal Look")]
    public bool allowAxisX = false;
    /// <summary>
    /// Caps the raw axis value per frame before sensitivity is applied.
    /// </summary>
    public float maxRotateSpeedAmount = 5f;

    [Header("Vertical Look")]
    public bool allowAxisY = false;
    /// <summary>
    /// Pitch limits in degrees, applied to both the target pitch and the smoothed pitch.
    /// </summary>
    public float minimumY = -80;
    public float maximumY = 80;

    [Header("General Settings")]
    public static bool useJoystick = false;
    /// <summary>
    /// Multiplied by deltaTime to form the SmoothDamp time; e.g. 2 at 60 fps gives about 0.033 s.
    /// </summary>
    public float smoothTime = 2.0f;
    /// <summary>
    /// Scales both axes; Awake resets it to 1 whatever the Inspector holds.
    /// </summary>
    public float slowDownKoef = 1.0f;
    public float sensitivityX = 2.0f;
    public float sensitivityY = 2.0f;

    // =================================================================================
    // default private variables
    // =================================================================================

    private Transform myTransform;
    /// <summary>
    /// Smoothed yaw step for each frame; yaw is not accumulated here but applied as a delta through
    /// Rotate.
    /// </summary>
    private float desiredRotationX = 0f;
    private float desiredRotationY = 0f;
    private float rotationX = 0f;
    /// <summary>
    /// Accumulated target pitch; subtracting the input makes upward mouse motion look up.
    /// </summary>
    private float rotationY = 0f;
    /// <summary>
    /// SmoothDamp velocity state, carried between frames.
    /// </summary>
    private float xVol;
    private float yVol;
    private float inputX;
    private float inputY;


    // =================================================================================
    // Init
    // =================================================================================
    void Awake()
    {
        myTransform = GetComponent<Transform>();

        // decreasing koeficient's value in case freezing object
        slowDownKoef = 1.0f;
    }

    /// <summary>
    /// Input is read in Update and applied in LateUpdate, after other scripts have moved the
    /// object.
    /// </summary>
    void Update()
    {
        // getting MouseX/Y or JoyX/Y axes

        if (useJoystick == false)
        {
            inputX = Mathf.Clamp(Input.GetAxis("Mouse X"), -maxRotateSpeedAmount, maxRotateSpeedAmount);
            inputY = Mathf.Clamp(Input.GetAxis("Mouse Y"), -maxRotateSpeedAmount, maxRotateSpeedAmount);
        }
        else
        {
            inputX = Mathf.Clamp(Input.GetAxis("Joy X"), -maxRotateSpeedAmount, maxRotateSpeedAmount);
            inputY = Mathf.Clamp(Input.GetAxis("Joy Y"), -maxRotateSpeedAmount, maxRotateSpeedAmount);
        }
    }

    // =================================================================================
    // Late Update
    // =================================================================================
    void LateUpdate()
    {
        if (allowAxisX)
        {
            // Checking MouseX
            rotationX = inputX * sensitivityX * slowDownKoef;
            desiredRotationX = Mathf.SmoothDamp(desiredRotationX, rotationX, ref xVol, Time.deltaTime * smoothTime);

            // Performing the rotation
            myTransform.Rotate(Vector3.up * desiredRotationX);
        }

        if (allowAxisY)
        {
            // Checking MouseY
            rotationY -= inputY * sensitivityY * slowDownKoef;
            // Pitch eases toward rotationY; the clamp below keeps that target in range, so input
            // past a limit does not build up.
            desiredRotationY = Mathf.SmoothDamp(desiredRotationY, rotationY, ref yVol, Time.deltaTime * smoothTime);

            // Clamping of the rotation between minimal and maximal value
            if (rotationY < minimumY) rotationY = minimumY;
            if (rotationY > maximumY) rotationY = maximumY;

            // Performing the rotation
            myTransform.localRotation = Quaternion.Euler(Mathf.Clamp(desiredRotationY, minimumY, maximumY), myTransform.localEulerAngles.y, myTransform.localEulerAngles.z);
        }
    }
}
