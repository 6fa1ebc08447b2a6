/*
 * Moves this object to a head transform in LateUpdate, after Update-time movement, either snapping
 * to it or easing toward it.
 */
using UnityEngine;

public class FollowHeadPosition : MonoBehaviour
{
    private Transform myTr;

    public Transform playerHeadCameraPosition;

    public float speed;
    public bool lerp;


    private Vector3 refVel;

    // =================================================================================
    // init
    // =================================================================================

    void Awake()
    {
        // getting transform
        myTr = GetComponent<Transform>();
    }

    // =================================================================================
    // late update
    // =================================================================================
    void LateUpdate()
    {
        if(lerp)
        {
            // Each frame this covers speed times deltaTime of the remaining gap; e.g. speed 10 at
            // 60 fps closes about a sixth of it, so it trails fast motion.
            myTr.position = Vector3.Lerp( myTr.position, playerHeadCameraPosition.position, speed * Time.deltaTime );
        }
        else 
        {
            myTr.position = playerHeadCameraPosition.position;
        }
    }
}
