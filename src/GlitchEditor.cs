/*
 * Edit panel for the artifacts part of the FilterCapsule that filterEditor is editing. Edit must
 * run first: it takes the capsule reference that all setters write to, turns the effect on and
 * loads the stored values into the controls. Each value has two setters. The string overload, fed
 * by an input field, parses and clamps the text and then updates the slider. The float overload,
 * fed by the slider, rounds the value and updates the field. Switch toggles between the start and
 * end option panels. Remove turns the effect off and deletes the whole capsule once it has no
 * effects left.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlitchEditor : MonoBehaviour
{
    public EditorFilterSettings filterEditor;
    /// <summary>
    /// Stays null until Edit is called, so any setter called before Edit throws
    /// NullReferenceException.
    /// </summary>
    FilterCapsule editingFilter;
    public GameObject editorWindow; 
    public GameObject optionA, optionB;
    public Text optionIndicator;
    public Image glitchIndicator;

    public Slider intensitySliderS, intensitySliderE;
    public InputField intensityFieldS, intensityFieldE, endPos;

    bool start = true;

    public void Edit ()
    {
        editingFilter = filterEditor.editingFilter;
        // Opening the panel already turns the effect on, even if no value is then changed.
        editingFilter.useArtifacts = true;
        glitchIndicator.color = new Color(0.4f, 1, 0.4f);
        LoadFilterSettings();
        optionA.SetActive(true);
        optionB.SetActive(false);
        start = true;
    }

    /// <summary>
    /// Flips between the start-value panel (optionA) and the end-value panel (optionB), and the
    /// label names the panel now shown.
    /// </summary>
    public void Switch()
    {
        if(start == true)
        {
            optionA.SetActive(false);
            optionB.SetActive(true);
            optionIndicator.text = "End";
            start = false;
        }
        else
        {
            optionA.SetActive(true);
            optionB.SetActive(false);
            optionIndicator.text = "Start";
            start = true;
        }
    }

    public void Remove()
    {
        editingFilter.useArtifacts = false;
        glitchIndicator.color = new Color(1, 0.4f, 0.4f);

        // The capsule is deleted only when all seven effect flags are false, so it survives while
        // any other effect still uses it.
        if(editingFilter.useArtifacts == false && editingFilter.useChromatic == false && editingFilter.useGrayScale == false
            && editingFilter.useHueShift == false && editingFilter.useLines == false && editingFilter.useNegative == false 
            && editingFilter.useTwist == false)
        {
            filterEditor.Delete();
        }

        editorWindow.SetActive(false);
    }

    public void SetEndPos(string value)
    {
        // int.Parse throws FormatException on empty or non-numeric text. Clamping makes "300"
        // become 250 and "-5" become 0, and the field is rewritten with the clamped value.
        int i = Mathf.Clamp(int.Parse(value), 0, 250);
        endPos.text = i.ToString("0");
        editingFilter.endArtifacts = i;
    }

    void LoadFilterSettings()
    {
        intensitySliderS.value = editingFilter.sArtifactsIntensity;
        intensitySliderE.value = editingFilter.eArtifactsIntensity;

        intensityFieldS.text = editingFilter.sArtifactsIntensity.ToString();
        intensityFieldE.text = editingFilter.eArtifactsIntensity.ToString();

        endPos.text = editingFilter.endArtifacts.ToString();
    }

    public void SetIntensityGS(string value)
    {
        // Start intensity is clamped to 0–100, then the slider, the field and the capsule are all
        // set to that one value.
        int i = Mathf.Clamp(int.Parse(value), 0, 100);
        intensitySliderS.value = i;
        intensityFieldS.text = i.ToString();
        editingFilter.sArtifactsIntensity = i;
    }
    /// <summary>
    /// Slider path: the value is rounded to an int, so 42.6 is stored as 43.
    /// </summary>
    public void SetIntensityGS(float value)
    {
        intensityFieldS.text = value.ToString("0");
        editingFilter.sArtifactsIntensity = Mathf.RoundToInt(value);
    }

    public void SetIntensityGE(string value)
    {
        int i = Mathf.Clamp(int.Parse(value), 0, 100);
        intensitySliderE.value = i;
        intensityFieldE.text = i.ToString();
        editingFilter.eArtifactsIntensity = i;
    }
    public void SetIntensityGE(float value)
    {
        intensityFieldE.text = value.ToString("0");
        editingFilter.eArtifactsIntensity = Mathf.RoundToInt(value);
    }
}
