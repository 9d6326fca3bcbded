/*
 * Edit panel for the grayscale part of the FilterCapsule that filterEditor is editing. It holds
 * start and end values for color (0–360), saturation (0–100) and intensity (0–100), plus an end
 * position (0–250). Edit must be called first: it takes the capsule, turns grayscale on, loads all
 * seven stored values into the sliders and fields, and shows the start panel. Every value has a
 * string overload for input fields, which parses, clamps and syncs the slider, and a float
 * overload for sliders, which rounds and syncs the field. Remove turns grayscale off and deletes
 * the capsule once none of the seven effect flags is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrayScaleEditor : MonoBehaviour
{
    public EditorFilterSettings filterEditor;
    /// <summary>
    /// Taken from filterEditor in Edit. Every setter writes straight into this shared capsule, so
    /// changes take effect without a separate save step.
    /// </summary>
    FilterCapsule editingFilter;
    public GameObject editorWindow;
    public GameObject optionA, optionB;
    public Text optionIndicator;
    public Image grayScaleIndicator;

    public Slider grayScaleColorSliderS, grayScaleSaturationSliderS, grayScaleIntensitySliderS;
    public Slider grayScaleColorSliderE, grayScaleSaturationSliderE, grayScaleIntensitySliderE;
    public InputField grayScaleColorFieldS, grayScaleSaturationFieldS, grayScaleIntensityFieldS;
    public InputField grayScaleColorFieldE, grayScaleSaturationFieldE, grayScaleIntensityFieldE, endPos;

    bool start = true;

    /// <summary>
    /// Also resets the label to "Start" so that it matches optionA, which becomes visible.
    /// </summary>
    public void Edit ()
    {
        editingFilter = filterEditor.editingFilter;
        editingFilter.useGrayScale = true;
        grayScaleIndicator.color = new Color(0.4f, 1, 0.4f);
        LoadFilterSettings();
        optionA.SetActive(true);
        optionB.SetActive(false);
        optionIndicator.text = "Start";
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
        editingFilter.useGrayScale = false;
        grayScaleIndicator.color = new Color(1, 0.4f, 0.4f);

        // Delete runs only if this was the last active effect on the capsule. Otherwise only
        // grayscale is turned off and the window closes.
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
        // End position is clamped to 0–250. For example, "999" is stored and shown as 250. Text
        // that is not a number makes int.Parse throw.
        int i = Mathf.Clamp(int.Parse(value), 0, 250);
        endPos.text = i.ToString("0");
        editingFilter.endGrayScale = i;
    }

    /// <summary>
    /// Copies the six start and end values into both the slider and the field of each pair, then
    /// the end position, so the controls show the capsule as stored.
    /// </summary>
    void LoadFilterSettings()
    {
        grayScaleColorSliderS.value = editingFilter.sGrayScaleColor;
        grayScaleColorFieldS.text = editingFilter.sGrayScaleColor.ToString();

        grayScaleIntensitySliderS.value = editingFilter.sGrayScaleIntensity;
        grayScaleIntensityFieldS.text = editingFilter.sGrayScaleIntensity.ToString();

        grayScaleSaturationSliderS.value = editingFilter.sGrayScaleSaturation;
        grayScaleSaturationFieldS.text = editingFilter.sGrayScaleSaturation.ToString();

        grayScaleColorSliderE.value = editingFilter.eGrayScaleColor;
        grayScaleColorFieldE.text = editingFilter.eGrayScaleColor.ToString();

        grayScaleIntensitySliderE.value = editingFilter.eGrayScaleIntensity;
        grayScaleIntensityFieldE.text = editingFilter.eGrayScaleIntensity.ToString();

        grayScaleSaturationSliderE.value = editingFilter.eGrayScaleSaturation;
        grayScaleSaturationFieldE.text = editingFilter.eGrayScaleSaturation.ToString();

        endPos.text = editingFilter.endGrayScale.ToString();
    }

    public void SetColorGS(string value)
    {
        // Color is clamped to 0–360, so "400" becomes 360. Text that is not a number makes
        // int.Parse throw before anything is written.
        int i = Mathf.Clamp(int.Parse(value), 0, 360);
        grayScaleColorSliderS.value = i;
        grayScaleColorFieldS.text = i.ToString();
        editingFilter.sGrayScaleColor = i;
    }
    /// <summary>
    /// Slider path: the value is rounded to an int before it is stored, so 179.6 becomes 180. The
    /// field shows the value formatted with no decimals.
    /// </summary>
    public void SetColorGS(float value)
    {
        grayScaleColorFieldS.text = value.ToString("0");
        editingFilter.sGrayScaleColor = Mathf.RoundToInt(value);
    }

    public void SetSaturationGS(string value)
    {
        // Saturation is clamped to 0–100. The slider is set first and the field is then rewritten
        // with the clamped number.
        int i = Mathf.Clamp(int.Parse(value), 0, 100);
        grayScaleSaturationSliderS.value = i;
        grayScaleSaturationFieldS.text = i.ToString();
        editingFilter.sGrayScaleSaturation = i;
    }

    public void SetSaturationGS(float value)
    {
        grayScaleSaturationFieldS.text = value.ToString("0");
        editingFilter.sGrayScaleSaturation = Mathf.RoundToInt(value);
    }

    /// <summary>
    /// Intensity follows the same 0–100 clamp and write order as saturation.
    /// </summary>
    public void SetIntensityGS(string value)
    {
        int i = Mathf.Clamp(int.Parse(value), 0, 100);
        grayScaleIntensitySliderS.value = i;
        grayScaleIntensityFieldS.text = i.ToString();
        editingFilter.sGrayScaleIntensity = i;
    }

    public void SetIntensityGS(float value)
    {
        grayScaleIntensityFieldS.text = value.ToString("0");
        editingFilter.sGrayScaleIntensity = Mathf.RoundToInt(value);
    }

    /// <summary>
    /// End color repeats the start color logic but targets the E controls and the eGrayScaleColor
    /// field.
    /// </summary>
    public void SetColorGE(string value)
    {
        int i = Mathf.Clamp(int.Parse(value), 0, 360);
        grayScaleColorSliderE.value = i;
        grayScaleColorFieldE.text = i.ToString();
        editingFilter.eGrayScaleColor = i;
    }
    public void SetColorGE(float value)
    {
        grayScaleColorFieldE.text = value.ToString("0");
        editingFilter.eGrayScaleColor = Mathf.RoundToInt(value);
    }

    /// <summary>
    /// End saturation is clamped to 0–100 and written to eGrayScaleSaturation.
    /// </summary>
    public void SetSaturationGE(string value)
    {
        int i = Mathf.Clamp(int.Parse(value), 0, 100);
        grayScaleSaturationSliderE.value = i;
        grayScaleSaturationFieldE.text = i.ToString();
        editingFilter.eGrayScaleSaturation = i;
    }

    public void SetSaturationGE(float value)
    {
        grayScaleSaturationFieldE.text = value.ToString("0");
        editingFilter.eGrayScaleSaturation = Mathf.RoundToInt(value);
    }

    /// <summary>
    /// End intensity is clamped to 0–100 and written to eGrayScaleIntensity.
    /// </summary>
    public void SetIntensityGE(string value)
    {
        int i = Mathf.Clamp(int.Parse(value), 0, 100);
        grayScaleIntensitySliderE.value = i;
        grayScaleIntensityFieldE.text = i.ToString();
        editingFilter.eGrayScaleIntensity = i;
    }

    public void SetIntensityGE(float value)
    {
        grayScaleIntensityFieldE.text = value.ToString("0");
        editingFilter.eGrayScaleIntensity = Mathf.RoundToInt(value);
    }
}
