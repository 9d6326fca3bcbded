/*
 * Edits the scan-lines effect of the filter selected in filterEditor. Edit binds that
 * FilterCapsule, switches the effect on and fills the two intensity sliders, their input fields
 * and the end field from it. Switch alternates between the Start and End option panels. Each
 * setter writes its clamped or rounded result directly into the bound filter, which is why Edit
 * has to be called first. Remove clears the effect and, when none of the seven effect flags is
 * still set, deletes the filter through filterEditor before closing the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScanLinesEditor : MonoBehaviour {

    /// <summary>
    /// Tracks which option panel is visible: true for optionA labelled Start, false for optionB
    /// labelled End.
    /// </summary>
    private bool start = true;

    public EditorFilterSettings filterEditor;

    public GameObject editorWindow;

    public GameObject optionA;
    public GameObject optionB;

    public Text optionIndicator;

    public Image scanLinesIndicator;

    public Slider intensitySliderS;

    public Slider intensitySliderE;

    public InputField intensityFieldS;

    public InputField intensityFieldE;

    public InputField endPos;

    private FilterCapsule editingFilter;

    public void Edit()
    {
        editingFilter = filterEditor.editingFilter;

        editingFilter.useLines = true;

        // Green shows the effect as enabled; Remove turns the indicator red again.
        scanLinesIndicator.color = new Color(0.4f, 1f, 0.4f);

        LoadFilterSettings();

        optionA.SetActive(true);
        optionB.SetActive(false);

        optionIndicator.text = "Start";

        // Edit always reopens on the Start panel, so the next Switch shows End.
        start = true;
    }

    public void Switch()
    {
        if (start){
            optionA.SetActive(false);
            optionB.SetActive(true);

            optionIndicator.text = "End";

            start = false;
        }
        else {
            optionA.SetActive(true);
            optionB.SetActive(false);

            optionIndicator.text = "Start";

            start = true;
        }
    }

    public void Remove()
    {
        editingFilter.useLines = false;

        scanLinesIndicator.color = new Color(1f, 0.4f, 0.4f);

        // useLines was just set false, so only the other six flags decide; if all of them are off,
        // the empty filter entry is deleted.
        if (!editingFilter.useArtifacts && !editingFilter.useChromatic && !editingFilter.useGrayScale &&
            !editingFilter.useHueShift && !editingFilter.useLines && !editingFilter.useNegative && !editingFilter.useTwist) {
            filterEditor.Delete();
        }

        editorWindow.SetActive(false);
    }

    public void SetEndPos(string value)
    {
        // Text that is not an integer keeps the stored end. Numbers are clamped to 0..250, so
        // "300" stores 250.
        int x = Mathf.Clamp(int.TryParse(value, out int typed) ? typed : Mathf.RoundToInt(editingFilter.endLines), 0, 250);

        endPos.text = x.ToString("0");

        editingFilter.endLines = x;
    }

    void LoadFilterSettings()
    {
        intensitySliderS.value = editingFilter.sScanLinesIntensity;
        intensitySliderE.value = editingFilter.eScanLinesIntensity;

        intensityFieldS.text = editingFilter.sScanLinesIntensity.ToString();
        intensityFieldE.text = editingFilter.eScanLinesIntensity.ToString();

        // Fills the controls from the filter without going through the setters, so nothing is
        // clamped on load.
        endPos.text = editingFilter.endLines.ToString();
    }

    public void SetIntensityGS(string value)
    {
        // Field input is clamped to 0..100 and mirrored into the slider; "150" shows and stores
        // 100.
        int x = Mathf.Clamp(int.Parse(value), 0, 100);

        intensitySliderS.value = x;
        intensityFieldS.text = x.ToString();

        editingFilter.sScanLinesIntensity = x;
    }

    /// <summary>
    /// Called by the slider, so only the text and the stored value need updating; 57.4 shows "57"
    /// and stores 57.
    /// </summary>
    public void SetIntensityGS(float value)
    {
        intensityFieldS.text = value.ToString("0");

        editingFilter.sScanLinesIntensity = Mathf.RoundToInt(value);
    }

    public void SetIntensityGE(string value)
    {
        // Same clamping as the start intensity, applied to the end value and its own slider and
        // field.
        int x = Mathf.Clamp(int.Parse(value), 0, 100);

        intensitySliderE.value = x;
        intensityFieldE.text = x.ToString();

        editingFilter.eScanLinesIntensity = x;
    }

    /// <summary>
    /// End-slider callback; the value is rounded to a whole number before it is stored.
    /// </summary>
    public void SetIntensityGE(float value)
    {
        intensityFieldE.text = value.ToString("0");

        editingFilter.eScanLinesIntensity = Mathf.RoundToInt(value);
    }
}
