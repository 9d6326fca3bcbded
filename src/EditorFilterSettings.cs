/*
 * Drives the filter-effect window for one filter capsule of the editor. EditFilter opens the
 * window and picks the capsule at a tile. Load colours one indicator per effect, and Close or
 * Delete hand interaction back to the editor. A capsule left with no effect enabled is removed on
 * Close, the same as pressing Delete.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorFilterSettings : MonoBehaviour
{
    public Editor1 editorCore;
    public LevelDesignEditor designEditor;

    public GameObject effectWindow;
    public GameObject deleteButton;
    public GameObject themeWindow;

    /// <summary>
    /// The filter being edited; EditorTwist reads it to toggle its twist flag.
    /// </summary>
    public FilterCapsule editingFilter;

    /// <summary>
    /// Tile of the capsule being edited, -1 until EditFilter runs; Delete passes it to
    /// ClearFilterInteraction.
    /// </summary>
    int editingCapsule = -1;

    [Header("GrayScale")] public Image grayScaleIndicator;
    [Header("Chromatic Aberration")] public Image chromaticIndicator;
    [Header("Negative")] public Image negativeIndicator;
    [Header("Scan Lines")] public Image linesIndicator;
    [Header("Mpeg Artifacts")] public Image glitchIndicator;
    [Header("Hue Shift")] public Image hueShiftIndicator;
    [Header("Twist")] public Image Twist;
    
    public void EditFilter(int y)
    {
        effectWindow.SetActive(true);
        editingCapsule = y;
        // Every filter whose Tile equals y is loaded in turn, so with duplicates the last one
        // stays in editingFilter; with none, the previous editingFilter is kept.
        for (int i = 0; i < editorCore.filters.Length; i++)
        {
            if (editorCore.filters[i].Tile == editingCapsule)
            {
                editingFilter = editorCore.filters[i];
                Load();
            }
        }
    }

    public void Close()
    {
        editorCore.cantInteract = false;

        // A capsule with all seven effects off is deleted instead of being kept.
        if (!editingFilter.useArtifacts && !editingFilter.useChromatic && !editingFilter.useGrayScale && !editingFilter.useHueShift && !editingFilter.useLines && !editingFilter.useNegative && !editingFilter.useTwist)
        {
            Delete();
        }
        effectWindow.SetActive(false);
    }

    public void Delete()
    {
        editorCore.cantInteract = false;
        editorCore.ClearFilterInteraction(editingCapsule);
        effectWindow.SetActive(false);
    }

    void Load()
    {
        // Green (0.4, 1, 0.4) marks an enabled effect and red (1, 0.4, 0.4) a disabled one; the
        // same pair is used for all seven indicators.
        if (editingFilter.useGrayScale)
        {
            grayScaleIndicator.color = new Color(0.4f, 1, 0.4f);
        }
        else
        {
            grayScaleIndicator.color = new Color(1, 0.4f, 0.4f);
        }

        if (editingFilter.useChromatic)
        {
            chromaticIndicator.color = new Color(0.4f, 1, 0.4f);
        }
        else
        {
            chromaticIndicator.color = new Color(1, 0.4f, 0.4f);
        }

        if (editingFilter.useNegative)
        {
            negativeIndicator.color = new Color(0.4f, 1, 0.4f);
        }
        else
        {
            negativeIndicator.color = new Color(1, 0.4f, 0.4f);
        }

        if (editingFilter.useLines)
        {
            linesIndicator.color = new Color(0.4f, 1, 0.4f);
        }
        else
        {
            linesIndicator.color = new Color(1, 0.4f, 0.4f);
        }

        if (editingFilter.useArtifacts)
        {
            glitchIndicator.color = new Color(0.4f, 1, 0.4f);
        }
        else
        {
            glitchIndicator.color = new Color(1, 0.4f, 0.4f);
        }

        if (editingFilter.useHueShift)
        {
            hueShiftIndicator.color = new Color(0.4f, 1, 0.4f);
        }
        else
        {
            hueShiftIndicator.color = new Color(1, 0.4f, 0.4f);
        }
        if (editingFilter.useTwist)
        {
            Twist.color = new Color(0.4f, 1, 0.4f);
        }
        else
        {
            Twist.color = new Color(1, 0.4f, 0.4f);
        }
    }
}
