/*
 * After Trigger enables it, moves both parts down by half the jump curve's value each frame,
 * showing part1 while y is at or below 0 and part2 while y is above 0.
 */
using UnityEngine;

public class SmallJump : MonoBehaviour {

	public AnimationCurve jumpAnimation;

	public GameObject part1;
	public GameObject part2;

	float progress = 0f;

	public void Trigger () {
		enabled = true;
	}

	void Update () {

		// The curve is sampled at twice real time, so a curve spanning 0..1 plays out in half a
		// second.
		progress += Time.deltaTime * 2;

		Vector3 pos = part1.transform.localPosition;
		pos.y = -jumpAnimation.Evaluate(progress) * 0.5f;

		part1.SetActive(pos.y <= 0f);
		part2.SetActive(pos.y > 0f);

		part1.transform.localPosition = pos;
		part2.transform.localPosition = pos;
	}
}
