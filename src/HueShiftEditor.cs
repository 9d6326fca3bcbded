/*
 * Edit panel for the hue shift part of the FilterCapsule that filterEditor is editing, with a
 * start shift, an end shift (both 0–360) and an end position (0–250). Edit must run first: it
 * takes the capsule, turns hue shift on and loads the stored values. String setters come from
 * input fields: they parse, clamp and sync the slider. Float setters come from sliders: they round
 * and sync the field. Remove turns hue shift off and deletes the capsule when no effect flag
 * remains.
 */
using UnityEngine;
using UnityEngine.UI;

public class HueShiftEditor : MonoBehaviour
{
    public EditorFilterSettings filterEditor;
    /// <summary>
    /// Null until Edit is called, and all setters write into it.
    /// </summary>
    FilterCapsule editingFilter;
    public GameObject editorWindow;
    public GameObject optionA, optionB;
    public Text optionIndicator;
    public Image hueShiftIndicator;

    public Slider shiftSliderS, shiftSliderE;
    public InputField shiftFieldS, shiftFieldE, endPos;

    bool start = true;

    public void Edit()
    {
        editingFilter = filterEditor.editingFilter;
        editingFilter.useHueShift = true;
        hueShiftIndicator.color = new Color(0.4f, 1, 0.4f);
        LoadFilterSettings();
        optionA.SetActive(true);
        optionB.SetActive(false);
        start = true;
    }

    public void Switch()
    {
        if (start == true)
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
        editingFilter.useHueShift = false;
        hueShiftIndicator.color = new Color(1, 0.4f, 0.4f);

        // The capsule is deleted only when none of the seven effects remains enabled.
        if (editingFilter.useArtifacts == false && editingFilter.useChromatic == false && editingFilter.useGrayScale == false
            && editingFilter.useHueShift == false && editingFilter.useLines == false && editingFilter.useNegative == false
            && editingFilter.useTwist == false)
        {
            filterEditor.Delete();
        }

        editorWindow.SetActive(false);
    }

    public void SetEndPos(string value)
    {
        // End position is clamped to 0–250, and text that is not a number makes int.Parse throw.
        int i = Mathf.Clamp(int.Parse(value), 0, 250);
        endPos.text = i.ToString("0");
        editingFilter.endHueShift = i;
    }

    void LoadFilterSettings()
    {
        shiftSliderS.value = editingFilter.sHueShift;
        shiftSliderE.value = editingFilter.eHueShift;

        shiftFieldS.text = editingFilter.sHueShift.ToString();
        shiftFieldE.text = editingFilter.eHueShift.ToString();

        endPos.text = editingFilter.endHueShift.ToString();
    }

    public void SetShiftGS(string value)
    {
        // Shift is clamped to 0–360. For example, "-20" is stored as 0 and "500" as 360.
        int i = Mathf.Clamp(int.Parse(value), 0, 360);
        shiftSliderS.value = i;
        shiftFieldS.text = i.ToString();
        editingFilter.sHueShift = i;
    }
    /// <summary>
    /// Slider path: 90.4 is stored as 90 and shown as "90".
    /// </summary>
    public void SetShiftGS(float value)
    {
        shiftFieldS.text = value.ToString("0");
        editingFilter.sHueShift = Mathf.RoundToInt(value);
    }

    public void SetShiftGE(string value)
    {
        int i = Mathf.Clamp(int.Parse(value), 0, 360);
        shiftSliderE.value = i;
        shiftFieldE.text = i.ToString();
        editingFilter.eHueShift = i;
    }
    public void SetShiftGE(float value)
    {
        shiftFieldE.text = value.ToString("0");
        editingFilter.eHueShift = Mathf.RoundToInt(value);
    }
}
