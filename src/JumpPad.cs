/*
 * Trigger resets the progress and enables the component. Update then drives both parts' z from the
 * curve at twice real time, and part1 is shown only while z is exactly 0.
 */
using UnityEngine;

public class JumpPad : MonoBehaviour
{
    public AnimationCurve jumpAnimation;

    public GameObject part1, part2;

    float progress = 0;

    public void Trigger ()
    {
        progress = 0;
        enabled = true;
    }

    void Update ()
    {
        progress += Time.deltaTime * 2;
        Vector3 lp = part1.transform.localPosition;
        lp.z = jumpAnimation.Evaluate(progress);
        part1.SetActive(lp.z == 0);
        part2.SetActive(!(lp.z == 0));

        part1.transform.localPosition = lp;
        part2.transform.localPosition = lp;
    }
}
