// Stand-in for the engine's AnimationCurve (keys, linear Evaluate between them) and Gradient.
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>
        /// Interpolates in straight lines between neighbouring keys. Unity's AnimationCurve follows
        /// each key's in and out tangents, which this Keyframe does not hold, so a curve read here
        /// can give other values between keys.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.LerpUnclamped(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = colorKeys[0].color;
            for (int i = 1; i < colorKeys.Length; i++)
            {
                if (time <= colorKeys[i - 1].time) break;
                GradientColorKey a = colorKeys[i - 1], b = colorKeys[i];
                c = Color.Lerp(a.color, b.color, b.time == a.time ? 1f : (time - a.time) / (b.time - a.time));
            }
            float alpha = alphaKeys[0].alpha;
            for (int i = 1; i < alphaKeys.Length; i++)
            {
                if (time <= alphaKeys[i - 1].time) break;
                GradientAlphaKey a = alphaKeys[i - 1], b = alphaKeys[i];
                alpha = Mathf.Lerp(a.alpha, b.alpha, b.time == a.time ? 1f : (time - a.time) / (b.time - a.time));
            }
            c.a = alpha;
            return c;
        }
    }
}
