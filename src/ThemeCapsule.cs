using System;
using UnityEngine;

/// <summary>
/// A theme marker of a level: from Tile on, the theme ThemeID (a built-in theme, or custom theme
/// -ThemeID - 1 when negative) and its design options apply.
/// </summary>
[Serializable]
public class ThemeCapsule
{
    public int Tile;
    public int ThemeID;
    // Never null: the level file writes at least one design per theme.
    public LevelDesign[] levelDesign = { LevelDesign.New(0, 0) };
    public Transform indicator;
    public bool useFilter;
    public Color filterColor;

    /// <summary>
    /// Copies the designs too; the indicator is shared.
    /// </summary>
    public ThemeCapsule Copy()
    {
        LevelDesign[] designs = new LevelDesign[levelDesign.Length];
        for (int i = 0; i < designs.Length; i++)
            designs[i] = levelDesign[i].Copy();
        return new ThemeCapsule
        {
            Tile = Tile,
            ThemeID = ThemeID,
            levelDesign = designs,
            indicator = indicator,
            useFilter = useFilter,
            filterColor = filterColor
        };
    }
}
