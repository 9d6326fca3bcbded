/*
 * While a pointer is held on this element, moves the camera forward along z each frame by frame
 * time × 10 × speed × baseSpeed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MobileCameraScroll : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Transform cameraPos;
    public float speed;
    public float baseSpeed;

    private bool pressed;

    public void OnPointerDown (PointerEventData eventData) {
        pressed = true;
    }

    public void OnPointerUp (PointerEventData eventData) {
        pressed = false;
    }

    public void SetSpeed(string cSpeed) {
        // float.Parse throws on text that is not a number.
        speed = float.Parse(cSpeed);
    }

    void Update() {
        if (pressed) {
            // The clamp keeps z at 0 or above, and x and y are reset to 0.
            cameraPos.position = new Vector3 (0, 0, Mathf.Clamp (cameraPos.position.z + Time.deltaTime * 10 * speed * baseSpeed, 0, float.MaxValue));
        }
    }
}
