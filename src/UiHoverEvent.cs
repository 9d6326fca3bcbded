/*
 * Forwards pointer enter and exit over this UI element to the serialized Hovered event as true and
 * false.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIHoverEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Hovered hovered;

    public void OnPointerEnter(PointerEventData eventData)
    {
        hovered.Invoke(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hovered.Invoke(false);
    }

    /// <summary>
    /// Non-generic subclass so the inspector can serialize it.
    /// </summary>
    [System.Serializable]
    public class Hovered : UnityEvent<bool>
    {

    }
}
