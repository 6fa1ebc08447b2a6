/*
 * Moves a CharacterController from axis input with gravity while allowMovement is set. Each Update
 * runs the motor first, then the grounding check, then speed selection. The motor therefore uses
 * the grounded state and speed from the previous frame, and moveSpeed is still 0 on the first
 * frame. The final move is smoothed with SmoothDamp before being applied.
 */
using UnityEngine;

public class fp_Controller : MonoBehaviour
{
    public float verticalVelocity;
    public bool isGrounded;
    public LayerMask groundedMask;
    public float controllerVelocity;

    /// <summary>
    /// Set every frame by SpeedAdjust to walkSpeed or runSpeed.
    /// </summary>
    [HideInInspector] public float moveSpeed;
    private CharacterController controller;
    private Transform myTransform;
    private float refVel;
    private float xMove;
    private float yMove;
    private Vector3 moveAmount;
    private Vector3 refVelocity;
    private Vector3 localMove;
    private Vector2 inputMove;
    private bool slide;
    private Vector3 groundSlopeDir;
    private RaycastHit hit;

    [Header("Grounding Sphere")]
    public float sphereRadius;
    public float sphereOffset;
    private Vector3 origin;
    private Vector3 direction;

    [Header("General")]
    public float smoothTime = 0.1f;
    public float gravity = 7.0f;

    [Header("Movement")]
    public bool allowMovement = true;
    public float ForwardsSpeed = 1.0f;
    public float BackwardsSpeed = 1.0f;
    public float SidewaysSpeed = 1.0f;
    public float SlopeSpeed = 1.0f;
    public float SurfaceSpeed = 1.0f;
    public float OverallSlowKoef = 1.0f;
    /// <summary>
    /// This factor is never changed here, so it stays at 1 in the speed product.
    /// </summary>
    private float SlopeFactor = 1.0f;
    private Vector3 moveVector = Vector3.zero;

    [Header("Speed")]
    public float walkSpeed = 1.5f;
    public float runSpeed = 2.0f;

    // CONSTRUCT COMPONENTS

    void Awake()
    {
        controller = GetComponent<CharacterController>();
        myTransform = GetComponent<Transform>();
    }

    private void Update()
    {
        if(allowMovement == true)
        {
            // Moving before the grounding check means isGrounded always reflects the position
            // before this frame's move.
            UpdateMotor();
            CalculateGroundedAndSlope();
            SpeedAdjust();
        }
    }

    void UpdateMotor()
    {  
        // movement - gravity
        if (isGrounded == true)
        {
            // Input is read only while grounded. In the air, the last input keeps driving
            // movement, so the player cannot steer mid-air.
            xMove = Input.GetAxisRaw("Horizontal");
            yMove = Input.GetAxisRaw("Vertical");

            inputMove = new Vector2(xMove, yMove);

            // clamp speed
            if (inputMove.magnitude > 1.0f)
            {
                // A diagonal input of (1,1) has length 1.414 and becomes about (0.707, 0.707), so
                // moving diagonally is no faster.
                inputMove.Normalize();
            }

            // On the ground the fall resets to a single frame of gravity, so velocity does not
            // build up. In the air it accumulates: with gravity 7, a one-second fall reaches about
            // −7.
            verticalVelocity = -gravity * Time.deltaTime;
        }
        else
        {
            verticalVelocity -= gravity * Time.deltaTime;
        }

        moveVector.x = inputMove.x * moveSpeed * SidewaysSpeed * SlopeFactor * SurfaceSpeed * OverallSlowKoef;
        moveVector.y = verticalVelocity;
        // The sign of forward input selects which speed multiplier applies, ForwardsSpeed or
        // BackwardsSpeed.
        moveVector.z = (inputMove.y > 0 ? inputMove.y * ForwardsSpeed : inputMove.y * BackwardsSpeed) * moveSpeed * SlopeFactor * SurfaceSpeed * OverallSlowKoef;

        // Converts the local input into world space so that forward follows the body's facing.
        localMove = myTransform.TransformDirection(moveVector);
        // The vertical part is smoothed as well, so gravity takes roughly smoothTime to reach full
        // effect.
        moveAmount = Vector3.SmoothDamp(moveAmount, localMove, ref refVelocity, smoothTime);
        controller.Move(moveAmount * Time.deltaTime);

        controllerVelocity = controller.velocity.magnitude;
    }

    private void SpeedAdjust()
    {
        if(Input.GetButton("Run"))
        {
            moveSpeed = runSpeed;
        }
        else
        {
            moveSpeed = walkSpeed;
        }
    }

    // Grounding with Sphere Cast
    private void CalculateGroundedAndSlope()
    {
        // Grounded means the sphere, swept down from the position, hits something on a
        // groundedMask layer within sphereOffset.
        if (Physics.SphereCast(myTransform.position, sphereRadius, Vector3.down, out hit, sphereOffset, groundedMask))
        {
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }
    }

    // helper for visualizing the grounding sphere
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // The sphere is drawn at the end of the cast distance, where the grounding test reaches
        // furthest.
        Gizmos.DrawWireSphere(transform.position + Vector3.down * sphereOffset, sphereRadius);
    }
}
