/*
 * Copies the target's position exactly each LateUpdate but eases its rotation toward the target's,
 * so the visor lags behind fast turns.
 */
using UnityEngine;

public class VisorFollow : MonoBehaviour 
{
	public Transform target;
	public float smoothSpeed;


	void LateUpdate () 
	{
		transform.position = target.position;
		transform.rotation = Quaternion.Lerp (transform.rotation, target.rotation, smoothSpeed * Time.deltaTime);
	}
}
