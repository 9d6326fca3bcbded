/*
 * Swaps a mover's visual: SetMaterial gives both parts one material, and Active plays the sound,
 * then hides part1 and shows part2.
 */
using UnityEngine;

public class MoverVisual : MonoBehaviour
{
    public GameObject part1;
    public GameObject part2;
    public AudioSource sound;

    public void SetMaterial (Material mat) {
        part1.GetComponent<MeshRenderer>().material = mat;
        part2.GetComponent<MeshRenderer>().material = mat;
    }
    public void Active () {
        sound.Play();
        part1.SetActive(false);
        part2.SetActive(true);
    }
}
