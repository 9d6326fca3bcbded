/*
 * Creates a material from shader on the first read of _Material and destroys it in OnDisable, so
 * the next read after re-enabling builds a fresh one.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
public class ScreenPostEffectBase : MonoBehaviour {

    public Shader shader;
    private Material _material;

    public Material _Material
    {
        get
        {
            // A null result is not cached, so an unsupported or missing shader is checked again on
            // every read.
            if (_material == null)
            {
                _material = GenerateMaterial(shader);
            }
            return _material;
        }
    }

    protected Material GenerateMaterial(Shader shader)
    {
        if (!SystemInfo.supportsImageEffects)
        {
            return null;
        }

        if (shader == null)
        {
            return null;
        }

        if (shader.isSupported == false)
        {
            return null;
        }

        Material m = new Material(shader);
        // DontSave keeps the material from being saved with the scene, so OnDisable has to free it
        // explicitly.
        m.hideFlags = HideFlags.DontSave;

        if (m)
        {
            return m;
        }

        return null;
    }

    void OnDisable()
    {
        if (_material)
        {
            DestroyImmediate(_material);
        }
    }
}
