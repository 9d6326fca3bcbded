/*
 * Animates rings of transforms every frame by setting only each unit's local y. Each ring carries
 * a sine wave that travels along its units, scaled per ring by one curve and stacked by ring index
 * and a second curve.
 */
using UnityEngine;

public class PortalAnimation : MonoBehaviour {

	public float magntude;
    public float speed;

    public float ringDistance;
    public float ringOffset;
    public int distanceLevel;

    public AnimationCurve animationSpeedCurve;
    public AnimationCurve distanceCurve;

    [System.Serializable]
	public class TransformArray
	{
		public Transform[] Units;
	}

	public TransformArray[] Rings;

	void Update () {
		UpdateTransforms();
	}

	void UpdateTransforms () {
		for (int j = 0; j < Rings.Length; j++)
        {
            for (int i = 0; i < Rings[j].Units.Length; i++)
            {
                Vector3 pos = Rings[j].Units[i].localPosition;
                // The phase advances 0.2*distanceLevel per unit and ringOffset per ring;
                // subtracting 1 keeps the wave between -2 and 0 times magntude.
                pos.y = (Mathf.Sin(Time.time * speed + (i * (0.2f * distanceLevel)) + (j * ringOffset)) - 1) * magntude;
                // Ring 0 samples the curve at 1 and ring 8 at 0; InverseLerp clamps, so rings past
                // 8 also use 0.
                pos.y *= animationSpeedCurve.Evaluate(Mathf.InverseLerp(8, 0, j));
                pos.y -= (j - 8) * ringDistance;

                pos.y -= distanceCurve.Evaluate(Mathf.InverseLerp(0, 8, j));
                Rings[j].Units[i].localPosition = pos;
            } 
        }
	}
}
