/*
 * While enabled, oscillates the object along one local axis with a sine of amplitude magntude;
 * Trigger and TriggerOff switch it on and off.
 */
using UnityEngine;

public class ShakeObject : MonoBehaviour {

    public float speed;
    public float magntude;
    
    public void Trigger()
    {
        enabled = true;
    }

    public void TriggerOff()
    {
        enabled = false;
    }

    public enum Dimension
    {
        X, Y, Z
    }

    public Dimension Axis;

    void Update () {

        float z = Mathf.Sin(Time.time * speed) * magntude;

        // Only the chosen axis moves; the other two local coordinates are set to 0 every frame.
        if (Axis == Dimension.X)
        {
            transform.localPosition = new Vector3(z, 0, 0);
        }
        else if (Axis == Dimension.Y)
        {
            transform.localPosition = new Vector3(0, z, 0);
        }
        else if (Axis == Dimension.Z)
        {
            transform.localPosition = new Vector3(0, 0, z);
        }
	}
}
