/*
 * Passes each rendered camera image through screenMat, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenMaterial : MonoBehaviour {

    public Material screenMat;

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        Graphics.Blit(src, dst, screenMat);
    }
}
