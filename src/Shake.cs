/*
 * Shakes the object's local y around a rest point of (0, 4, 0) and also moves it between two fixed
 * local positions. SetShake starts or reinforces a shake and enables the component. Update then
 * advances progressTime from 0 to 1, weights a fast sine by fallOffSetting at that progress, and
 * disables itself once progress reaches 1. ExecuteAction 1 eases the position with a coroutine,
 * and action 2 stops that coroutine and snaps to the raised position.
 */
using UnityEngine;
using System.Collections;

public class Shake : MonoBehaviour {

    public AnimationCurve fallOffSetting;

    public bool reset;

    Vector3 point;

    float shakeSpeed = 1f;
    float magntude = 1.5f;

    Coroutine clearOffset;

    void Start () {
        point = new Vector3(0, 4, 0);
        // Starts disabled, so Update runs only after SetShake or the inspector enables it.
        enabled = false;
    }

    float progressTime = 1f;
    float shakeFallOff = 1f;
    void Update () {

        if (reset)
        {
            progressTime = 0f;
            reset = false;
        }

        // With fallOff 1, progress rises 2.5 per second, so the shake lasts 0.4 s.
        progressTime = Mathf.Clamp(progressTime + Time.deltaTime * shakeFallOff * 2.5f, 0f, 1f);
        
        Vector3 position = point;
        // The amplitude is magntude/10, so an intensity of 3 moves up to ±0.3 units, further
        // scaled by the curve.
        position.y = point.y + (Mathf.Sin(Time.time * shakeSpeed * 100f) * (magntude / 10) * fallOffSetting.Evaluate(progressTime));
        transform.localPosition = position;


        if (progressTime >= 1f) {
            enabled = false;
        }
    }

    public void ExecuteAction(byte i)
    {
        if (i == 1)
        {
            if (clearOffset != null)
                StopCoroutine(clearOffset);
            clearOffset = StartCoroutine(ClearCameraOffset());
        }
        else if (i == 2)
        {
            if (clearOffset != null)
            {
                StopCoroutine(clearOffset);
                clearOffset = null;
            }
            transform.localPosition = new Vector3(0, 5.7f, 0.12f);
        }
    }

    System.Collections.IEnumerator ClearCameraOffset()
    {
        float t = 0f;

        while (t < 1f) {
            t = Mathf.Clamp(t + Time.deltaTime, 0f, 1f);
            // Over one second, eases from the raised position (0, 5.7, 0.12) down to (0, 4.2, 0)
            // along shared curve 5.
            transform.localPosition = Vector3.Lerp(new Vector3(0, 5.7f, 0.12f), new Vector3(0, 4.2f, 0), GlobalValues.MainValues.curves[5].Evaluate(t));
            yield return null;
        }
    }

    public void SetShake(float intense = 3f, float speed = 1f, float fallOff = 1f)
    {
        // A weaker shake during a running one only extends it: intensity 2 rewinds progress by 0.4
        // and keeps the stronger settings; Update clamps any negative value back to 0.
        if (progressTime < 1f) {
            if (intense > magntude) {
                progressTime = 0f;

                magntude = intense;
                shakeSpeed = speed;
                shakeFallOff = fallOff;
            }
            else {
                progressTime -= intense / 5f;
            }
        }
        else {
            progressTime = 0f;

            magntude = intense;
            shakeSpeed = speed;
            shakeFallOff = fallOff;
        }

        enabled = true;
    }
}
