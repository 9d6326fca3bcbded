/*
 * Turns the object each frame to face view, keeping only the yaw and flipping it by 180 degrees.
 */
using UnityEngine;

public class LockView : MonoBehaviour
{
	public Transform view;

	private void Update()
	{
		Vector3 angles = Vector3.zero;
		transform.LookAt(view);
		angles.y = transform.localEulerAngles.y - 180f;
		transform.localEulerAngles = angles;
	}
}
