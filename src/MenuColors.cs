/*
 * On start, and on each Randomize call, sets the fog and effect camera background to one random
 * hue and the cubes material's emissive color to another, using the saturation and value fields.
 */
using UnityEngine;

public class MenuColors : MonoBehaviour
{
    public Material cubes;
    public Camera effectCamera;
    
    public float cubesSaturation = 1f;
    public float fogSaturation = 1f;
    
    public float cubesValue = 1f;
    public float fogValue = 1f;

    void Start() {
        Randomize ();
    }

    public void Randomize () {
        Color color = Color.HSVToRGB (Random.Range (0f, 1f), fogSaturation, fogValue);

        RenderSettings.fogColor = color;

        effectCamera.backgroundColor = color;
        cubes.SetColor ("_EmisColor", Color.HSVToRGB (Random.Range (0f, 1f), cubesSaturation, cubesValue));
    }
}
