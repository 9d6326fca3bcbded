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
