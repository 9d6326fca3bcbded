using UnityEngine;

public class Sliding : MonoBehaviour {

    public byte steps;

    float offset = -0.075f;

    float speed = 9f;

    public Transform rolling;

    public bool mirrored;

    Vector3 startPos;

    void Start()
    {
        progressPos = GlobalValues.MainValues.levelProgress;

        startPos = transform.localPosition;

        if (rolling != null)
        {
            // With a rolling child, the start uses the great-grandparent's local x and this
            // object's world z.
            startPos = transform.parent.parent.parent.localPosition;
            startPos.z = transform.position.z;

            if (mirrored)
            {
                // steps comes from lane x: x=-1 gives 1 normally, and x=1 gives 1 when mirrored. The
                // result must be a whole number from 0 to 255 for byte.Parse.
                steps = byte.Parse(((startPos.x - 2) * -1).ToString());
            }
            else
            {
                steps = byte.Parse((2 + startPos.x).ToString());
            }
        }
    }

    Transform progressPos;

    bool reverse;

	void Update () {

        if (rolling == null)
        {
            if (transform.childCount <= 0)
            {
                Destroy(gameObject);
            }
                        
            // Progress is 0 when levelProgress z plus steps*2+0.5 equals startPos.z, and 1 when it
            // equals startPos.z minus 9. It is unclamped beyond both ends.
            float progress = UnclampedInverseLerp(startPos.z, startPos.z - speed, progressPos.position.z + (steps * 2) + 0.5f) + offset;

            float dimension = 1f;
            if (mirrored){
                dimension = -1f;
            }

            Vector3 pos = startPos;

            // Sin(πp + 3π/2) shifted by 1 and halved runs from 0 to 1 as p goes from 0 to 1. The
            // slide therefore covers 4 units, to the left when mirrored.
            pos.x = startPos.x + ((Mathf.Sin(progress * Mathf.PI + 4.712389f) + 1) / 2) * 4 * dimension;

            transform.position = pos;

        }
        else
        {
            float dimension = 1f;
            if (mirrored)
            {
                dimension = -1f;
            }

            float progress = UnclampedInverseLerp(startPos.z, startPos.z - speed, progressPos.position.z + (steps * 2) + 0.5f);

            Vector3 pos = transform.localPosition;
            pos.x = 0;
            pos.x -= startPos.x;
            // Without the shift, x swings from -2 to +2 around -startPos.x.
            pos.x += Mathf.Sin(progress * Mathf.PI + 4.712389f) / 2 * 4 * dimension;

            transform.localPosition = pos;

            // Rolls the child by -25π degrees (about -78.5) per unit of x.
            rolling.localEulerAngles = new Vector3(0, 0, transform.localPosition.x * -Mathf.PI * 25);
        }
    }

    /// <summary>
    /// Unlike Mathf.InverseLerp, the result is not clamped to 0..1, and a equal to b divides by
    /// zero.
    /// </summary>
    public static float UnclampedInverseLerp(float a, float b, float t)
    {
        return (t - a) / (b - a);
    }
}
