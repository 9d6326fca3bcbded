/*
 * When Activate runs, the tile plays its sound, switches to activeMaterial and starts Fall. Fall
 * sets the local y from curves[9], sampled from 0 to 1.25 over about one second of frame time, and
 * then destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FragileTile : MonoBehaviour
{
    public Material activeMaterial;
    public AudioSource sound;
    public MeshRenderer render;
    public GameStats Gs;

    public void Activate()
    {
        StartCoroutine(Fall());
        sound.Play();
        render.material = activeMaterial;
    }
    IEnumerator Fall()
    {
        Vector3 pos = transform.localPosition;
        var progress = 0.0f;
        while(progress < 1)
        {
            progress = Mathf.Clamp(progress + Time.deltaTime, 0, 1);
            pos.y = GlobalValues.MainValues.curves[9].Evaluate(progress * 1.25f);
            transform.localPosition = pos;
            yield return null;
        }
        Destroy(gameObject);
    }
}
