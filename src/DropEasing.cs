/*
 * Bounce easing: the value moves linearly from start to end over distancing time, then dips below
 * the end in bounces. Each bounce's launch speed and duration shrink by elasticity, and the value
 * settles after nMax of them. Parameters come from the constructor or SetValues.
 */
using UnityEngine;

public struct DropEasing
{
    private float elasticity { get; set; }
    private float gravity { get; set; }
    private float nMax { get; set; }
    private float distancing { get; set; }

    public DropEasing(float elasticity = 0.7f, float gravity = 5000.0f, float nMax = 9f, float distancing = 1f)
    {
        this.elasticity = elasticity;
        this.gravity = gravity;
        this.nMax = nMax;
        this.distancing = distancing;
    }

    /// <param name="startPos">The starting position of an animation</param>
    /// <param name="endPos">The ending position of an animation</param>
    /// <param name="tm">The current time of an animation</param>
    public float GetAnimationEasing(float startPos, float endPos, float tm)
    {
        float ptm = tm < distancing ? 0 : distancing;
        float mtm = tm - ptm;

        float distance = Mathf.Abs(endPos - startPos);
        // Before distancing the speed is zero, so no bounce applies. Afterwards the first launch
        // speed is the linear speed times elasticity.
        float cv = tm < distancing ? 0 : - distance / distancing * elasticity;
        float vel = Mathf.Abs(cv);
        bool neg = cv < 0 ? true : false;
        float btm = 0;
        float tEnd = 2 * vel / gravity;
        float tTo = tEnd;
        int n = 1;
        // Steps through the bounces until reaching the one that contains mtm. btm holds that
        // bounce's start time.
        while (tTo < mtm && n <= nMax)
        {
            vel *= elasticity;
            tEnd *= elasticity;
            btm = tTo;
            tTo += tEnd;
            n++;
        }
        if (n < nMax)
        {
            float t = mtm - btm;
            // Lerp has reached endPos here, and the projectile height is subtracted. With defaults
            // and distance 100, vel is 70 and the first bounce lasts 140/5000 = 0.028. At t 0.014
            // the result is endPos - 0.014*(70-35) = endPos - 0.49.
            return Mathf.Lerp(startPos, endPos, Mathf.InverseLerp(0, distancing, tm)) + (neg ? -1 : 1) * t * (vel - gravity * t / 2.0f);
        }
        else
        {
            return Mathf.Lerp(startPos, endPos, Mathf.InverseLerp(0, distancing, tm));
        }
    }

    private static float velocityAtTime(float distance, float time)
    {
        return distance / time;
    }

    public void SetValues(float elasticity, float gravity, float nMax, float distancing)
    {
        this.elasticity = elasticity;
        this.gravity = gravity;
        this.nMax = nMax;
        this.distancing = distancing;
    }

}
