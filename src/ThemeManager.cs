using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies the level's themes: a built-in theme's colours on the themed materials, the fog and the
/// camera's background, or a custom theme's textures; then the theme's design options.
/// </summary>
public class ThemeManager : MonoBehaviour
{
    [System.Serializable]
    public class ThemeLook
    {
        public string name;
        // One colour for each themed material.
        public Color[] colors;
        public Color fogColor;
        public Color backgroundColor;
    }

    public ThemeLook[] themes;
    public Material[] themedMaterials;
    public Camera view;

    public void CompleteChange(ThemeCapsule theme)
    {
        ChangeTheme(theme.ThemeID, true);
        foreach (LevelDesign design in theme.levelDesign)
        {
            GlobalValues.MainValues.levelStyle[design.type] = design.style;
        }
        EnemyDesign.events?.Invoke();
    }

    /// <summary>
    /// Shows theme themeID: built-in when 0 or more, else custom theme -themeID - 1, whose textures
    /// go on the themed materials in order. useFog: whether the fog takes the theme's colour (the
    /// editor's view from above has none).
    /// </summary>
    public void ChangeTheme(int themeID, bool useFog)
    {
        if (themeID < 0)
        {
            List<Texture> textures = GlobalValues.MainValues.TexturePool[-themeID - 1];
            for (int i = 0; i < themedMaterials.Length && i < textures.Count; i++)
            {
                themedMaterials[i].mainTexture = textures[i];
            }
            return;
        }
        ThemeLook look = themes[themeID];
        for (int i = 0; i < themedMaterials.Length && i < look.colors.Length; i++)
        {
            themedMaterials[i].color = look.colors[i];
            themedMaterials[i].mainTexture = null;
        }
        RenderSettings.fog = useFog;
        if (useFog)
        {
            RenderSettings.fogColor = look.fogColor;
        }
        view.backgroundColor = look.backgroundColor;
    }
}
