/*
 * Trigger hides the rend object and emits i particles from part, 20 by default.
 */
using UnityEngine;

public class PickUpActivator : MonoBehaviour {

    public int i = 20;

    public GameObject rend;
    public ParticleSystem part;


    public void Trigger()
    {
        rend.SetActive(false);
        part.Emit(i);
    }
}
