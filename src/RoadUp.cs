/*
 * Drives the anim child's local y from level progress through shared curve 5, and destroys this
 * object once anim is gone.
 */
using UnityEngine;

public class RoadUp : MonoBehaviour {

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
        // InverseLerp clamps, so y holds at (curve(0)-1)*startHeightPos before pos-startPos and at
        // (curve(1)-1)*startHeightPos after pos-endPos.
        float y = (GlobalValues.MainValues.curves[5].Evaluate(Mathf.InverseLerp(pos - startPos, pos - endPos, levelProgress.position.z)) - 1 ) * startHeightPos;
		anim.localPosition = new Vector3(0, y, 0);
	}
}
