/*
 * Slides menu panels in and out with coroutines driven by the easing curve. UI events call
 * TriggerCoroutineOn or TriggerCoroutineOff with a type number: 1 runs the settings slide and 2
 * runs the play transition, forward or in reverse. Each run advances progress by frame time, so it
 * lasts about one second, and writes anchored positions every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    private void TriggerCoroutine(int type, bool off = false) {
        switch (type) {
            case 1:
                StartCoroutine (SettingsMenu (off));
            break;
            case 2:
                StartCoroutine (Play (off));
            break;
        }
    }

    private IEnumerator SettingsMenu(bool off) {
        float progress = off ? 1 : 0;
        // A forward run stops when progress reaches 1, and a reverse run stops when it reaches 0.
        // The clamp below lands progress exactly on that bound, which ends the loop.
        while (progress < (off ? 2 : 1) && progress > (off ? 0 : -1)){
            progress = Mathf.Clamp (progress + Time.deltaTime * (off ? -1 : 1), 0, 1);
            
            Vector3 pos = frontPanorama.anchoredPosition;
            pos.y = Mathf.Lerp(0, 720, easing.Evaluate(progress));
            frontPanorama.anchoredPosition = pos;
            yield return null;
        }
    }

    private IEnumerator Play(bool off) {
        float progress = off ? 1 : 0;
        Vector3[] pos = {frontPanorama.anchoredPosition, backPanorama.anchoredPosition, name.anchoredPosition};

        while (progress < (off ? 2f : 1f) && progress > (off ? 0 : -1)){
            progress = Mathf.Clamp (progress + Time.deltaTime * (off ? -1 : 1), 0f, 1f);
            // The moves overlap: the front panel moves in the first half, the back panel from 0.25
            // to 0.75, and name in the last half. At progress 0.25 the front is halfway and name
            // has not moved.
            pos[0].y = Mathf.Lerp (0f, -720f, easing.Evaluate (Mathf.InverseLerp (0f, 0.5f, progress)));
            pos[1].y = Mathf.Lerp (0f, 360f, easing.Evaluate (Mathf.InverseLerp (0.25f, 0.75f, progress)));
            pos[2].y = Mathf.Lerp (0f, 256f, easing.Evaluate (Mathf.InverseLerp (0.5f, 1f, progress)));
            
            frontPanorama.anchoredPosition = pos[0];
            backPanorama.anchoredPosition = pos[1];
            name.anchoredPosition = pos[2];
            yield return null;
        }
    }
    
    public void TriggerCoroutineOn (int type) {
        TriggerCoroutine (type);
    }

    public void TriggerCoroutineOff (int type) {
        TriggerCoroutine (type, true);
    }

    public AnimationCurve easing;
    [Space]
    public RectTransform frontPanorama;
    public RectTransform backPanorama;
    public RectTransform name;
}
