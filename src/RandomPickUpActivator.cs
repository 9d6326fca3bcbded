/*
 * Trigger disables all three mesh renderers and emits 20 particles from each of the three systems;
 * the GameObjects themselves stay active.
 */
using UnityEngine;

public class RandomPickUpActivator : MonoBehaviour {

    public MeshRenderer rend1;
    public MeshRenderer rend2;
    public MeshRenderer rend3;
    public ParticleSystem part1;
    public ParticleSystem part2;
    public ParticleSystem part3;

    public void Trigger()
    {
        rend1.enabled = false;
        rend2.enabled = false;
        rend3.enabled = false;
        part1.Emit(20);
        part2.Emit(20);
        part3.Emit(20);

    }
}
