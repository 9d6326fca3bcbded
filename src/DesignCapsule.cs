/*
 * Holds a serializable design entry, plus a button that applies one design style to a theme in the
 * editor. SetInfo must run first to store the design, style and theme index. Select then writes
 * that style into the theme's level design entries of that type, and appends a new entry when none
 * exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DesignCapsule
{
    public int[] allowedThemes;
    public byte DesignID;
    public string capsuleName;
}

public class DesignSelectorButtonManager : MonoBehaviour
{
    public Editor1 editorCore;
    public Text optionName;
    private short design;
    private byte style;
    private int themeCapsule;

    public void Select()
    {
        bool found = false;
        // There is no break, so every entry with the matching type gets the style.
        for (int i = 0; i < editorCore.themes[themeCapsule].levelDesign.Length; i++)
        {
            if (editorCore.themes[themeCapsule].levelDesign[i].type == design)
            {
                found = true;
                editorCore.themes[themeCapsule].levelDesign[i].style = style;
            }
        }
        Debug.Log($"found: {found}");
        if (!found)
        {
            editorCore.themes[themeCapsule].levelDesign = GlobalValues.Methods.Append(editorCore.themes[themeCapsule].levelDesign, LevelDesign.New(design, style));
        }
    }

    public void SetInfo(short design, byte style, int themeID, string name)
    {
        this.design = design;
        this.style = style;
        themeCapsule = themeID;
        optionName.text = name;
    }
}
