/*
 * Spins the object at rotationSpeed*100 degrees per second, about local z when ui is set and about
 * local y otherwise.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	public float rotationSpeed;
	public bool ui;

	private float rotation = 0;
	
	void Update () {
		rotation += Time.deltaTime * rotationSpeed * 100;
        // Subtracting 360 keeps the accumulated angle near the 0..360 range instead of letting it
        // grow.
        if (rotation > 360)
        {
            rotation -= 360;
        }
        if (ui)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, rotation);
        }
        else
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, rotation, transform.localEulerAngles.z);
        }
	}
}
