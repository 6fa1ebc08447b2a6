/*
 * While allowRotation is set, copies the target's full world rotation onto this object every
 * LateUpdate, after Update-driven motion.
 */
using UnityEngine;

public class p_FollowBodyYaw : MonoBehaviour 
{
	private Transform myTr;
	public bool allowRotation;
	public Transform target;

	void Awake () 
	{
		myTr = GetComponent<Transform>();
	}

	void LateUpdate () 
	{
		if (allowRotation == true)
		{
			myTr.rotation = target.rotation;
		}
	}
}
