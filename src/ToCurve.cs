using UnityEngine;

public class ToCurve : MonoBehaviour
{
    // "A" pushes the curve to the mid position, but it does not matter at 100% compression
    // "B" a Value/percentage that sets the curve point
    // "C" determines the compression, if positive it pushes down, if negative pushes up
    public static float TorCurve(float x, float a = 0, float b = 0.5f, float c = 0)
    {
        // Asymmetric mirror:
        float pinch(float v)
        {
            if (v < 0) return -v * v; else return v * v;
        }

        c = pinch(c);

        // Only 0..1 is mapped; outside input is clamped first.
        x = Mathf.Clamp(x, 0, 1);
        // A = e^a, so a = 0 gives A = 1 and xLower = B*x/B = x, a straight line.
        float A = Mathf.Exp(a);
        float invA = 1 / A;
        float B = Mathf.Clamp(b, 0, 1);
        float C = c;
        // Keeps denominators and Pow bases from reaching zero when B is 0 or 1.
        float epsilon = 0.00001f;

        float y = 0;

        float xLower = 0;
        float xTopper = 0;

        float xColapse = 0;

        // Downward step:
        if (x < B)
        {
            xLower = B * x / (x + A * (B - x) + epsilon);
            xTopper = B - Mathf.Pow(1 / (B + epsilon), invA - 1) * Mathf.Pow(Mathf.Abs(x - B), invA);

            xColapse = Mathf.Pow(1 / (B + epsilon), A - 1) * Mathf.Pow(x, A);
        }
        // Upward step:
        else
        {
            xLower = (1 - B) * (x - 1) / (1 - x - A * (B - x) + epsilon) + 1;
            xTopper = Mathf.Pow(1 / (1 - B + epsilon), invA - 1) * Mathf.Pow(Mathf.Abs(x - B), invA) + B;

            xColapse = 1 - Mathf.Pow(1 / (1 - B + epsilon), A - 1) * Mathf.Pow(1 - x, A);
        }

        // C = 0 gives plain xLower; a positive C blends toward xColapse and a negative C toward
        // xTopper.
        y = (C > 0) ? (C * xColapse + (1 - C) * xLower) : ((-C) * xTopper + (1 + C) * xLower);

        // Pow or division can still yield NaN at the edges, and this returns 0 instead.
        if (float.IsNaN(y))
        {
            return 0;
        }
        return y;
    }
}
