using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Rendering;

public struct FilterInfo
{
    public int pos { get; }
    public string[] data { get; }

    public FilterInfo(int pos, string[] data) { this.pos = pos; this.data = data; }

    public string PosString()
    {
        return string.Format("{0}", pos);
    }
}

/// <summary>
/// Applies filterArgs once when the ball reaches triggerPos, then destroys itself. It does this
/// even when no FilterManager exists, so the effect is lost.
/// </summary>
public class FilterTrigger : MonoBehaviour
{
    public string[] filterArgs;
    /// <summary>
    /// With the default of -1, the trigger fires once the ball's z reaches -1.
    /// </summary>
    public float triggerPos = -1;

    private Transform ballReference;

    void Start()
    {
        ballReference = GlobalValues.MainValues.ball;
    }

    void Update()
    {
        if(triggerPos <= ballReference.position.z)
        {
            if (FilterManager.filterManager != null)
            {
                FilterManager.filterManager.SetEffect(triggerPos, filterArgs);
            }
            else
            {
                Debug.LogError("There is no FilterManager yet");
            }
            Destroy(gameObject);
        }
    }
}

/// <summary>
/// Runs the level's filters on the camera's effects (a ScreenMaterial for each type: 0 grayscale, 1
/// chromatic aberration, 2 negative, 3 glitch, 4 scan lines, 5 hue shift, 6 twist). A filter holds
/// the whole state from its position on: its effects move from their start to their end values as
/// the ball goes from the filter to each effect's end, the others are off.
/// </summary>
public class FilterManager : MonoBehaviour
{
    public static FilterManager filterManager;

    public ScreenMaterial[] effects;

    private class Effect
    {
        public int type;
        public float start;
        public float end;
        public float[] from;
        public float[] to;
    }

    private readonly List<Effect> running = new List<Effect>();

    void Awake()
    {
        filterManager = this;
    }

    /// <summary>
    /// args are the strings FilterCapsule writes, "end,type/start/end" (twist: "flag,6/1/1").
    /// </summary>
    public void SetEffect(float triggerPos, string[] args)
    {
        DisableAll();
        foreach (string arg in args)
        {
            string[] parts = arg.Split('/');
            string[] head = parts[0].Split(',');
            int type = int.Parse(head[1]);
            if (type == 6)
            {
                effects[type].enabled = head[0] != "0";
                continue;
            }
            running.Add(new Effect
            {
                type = type,
                start = triggerPos,
                end = float.Parse(head[0], CultureInfo.InvariantCulture),
                from = Values(parts[1]),
                to = Values(parts[2])
            });
            effects[type].enabled = true;
        }
        Apply();
    }

    private static float[] Values(string list)
    {
        string[] items = list.Split(',');
        float[] values = new float[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            values[i] = float.Parse(items[i], CultureInfo.InvariantCulture);
        }
        return values;
    }

    void Update()
    {
        Apply();
    }

    private void Apply()
    {
        if (GlobalValues.MainValues.ball == null)
        {
            return;
        }
        float z = GlobalValues.MainValues.ball.position.z;
        foreach (Effect e in running)
        {
            // An end at or before the filter gives the end values at once.
            float t = e.end > e.start ? Mathf.InverseLerp(e.start, e.end, z) : 1f;
            float[] v = new float[e.from.Length];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = Mathf.Lerp(e.from[i], e.to[i], t);
            }
            Material m = effects[e.type].screenMat;
            switch (e.type)
            {
                case 0:
                    m.SetColor("_Color", new Color(v[0], v[1], v[2], 1f));
                    m.SetFloat("_Intensity", v[3]);
                    break;
                case 1:
                    m.SetFloat("_OffsetX", v[0]);
                    m.SetFloat("_OffsetY", v[1]);
                    break;
                case 5:
                    m.SetFloat("_Shift", v[0]);
                    break;
                default:
                    m.SetFloat("_Intensity", v[0]);
                    break;
            }
        }
    }

    public void DisableAll()
    {
        running.Clear();
        foreach (ScreenMaterial effect in effects)
        {
            effect.enabled = false;
        }
    }
}
