/*
 * ShowPart activates the Part object, whatever text it receives.
 */
using UnityEngine;

public class ShowParticle : MonoBehaviour {

    public GameObject Part;

    public void ShowPart(string _text)
    {
        Part.SetActive(true);
    }
}
