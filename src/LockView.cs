using UnityEngine;

public class LockView : MonoBehaviour
{
	public Transform view;

	private void Update()
	{
		Vector3 zero = Vector3.zero;
		base.transform.LookAt(view);
		zero.y = base.transform.localEulerAngles.y - 180f;
		base.transform.localEulerAngles = zero;
	}
}
