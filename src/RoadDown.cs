/*
 * Moves the anim child vertically as the level progresses, and destroys this object once anim is
 * gone.
 */
using UnityEngine;

public class RoadDown : MonoBehaviour {

	public Transform anim;

	public float pos;

	public float startPos = 7.5f;
	public float endPos = 1f;
	public float startHeightPos = 5f;

	Transform levelProgress;

	void Start () {
        levelProgress = GlobalValues.MainValues.levelProgress;
    }

    void Update () {
        if (anim == null)
        {
            Destroy(gameObject);
            return;
        }
        // With the defaults and pos 10, progress z from 2.5 to 9 maps to 0..1; a curve value of 0
        // gives y = -5, and 1 gives y = 0.
        float y = (GlobalValues.MainValues.curves[6].Evaluate(Mathf.InverseLerp(pos - startPos, pos - endPos, levelProgress.position.z)) - 1) * startHeightPos;

		anim.localPosition = new Vector3(0, y, 0);
	}
}
