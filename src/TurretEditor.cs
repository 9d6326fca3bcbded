/*
 * Editor panel for a turret cell. LoadData parses the "dt_group_offset" args, mirrors the preview
 * object for inverse and shows the panel. The toggles and inputs edit the values, and SaveData
 * writes them back in the same layout, clears cantInteract and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretEditor : MonoBehaviour
{
    public GameObject panel;
    public GameObject inverseQM;
    public GameObject activeQM;
    public InputField groupEditor;
    public InputField offsetEditor;
    private Editor1 editor;

    private int x = -13, y = -13;
    private Transform obj;

    private float offSet;
    private int group;
    private bool inverse;
    private bool active;

    public void LoadData(Editor1 editor, string args, int x, int y, Transform obj)
    {
        this.x = x;
        this.y = y;
        this.editor = editor;
        this.obj = obj;

        string[] st = args.Split('_');

        group = int.Parse(st[1]);
        

        inverse = (st[0][0].Equals('i'));
        this.obj.localScale = new Vector3((inverse) ? -1 : 1, 1, 1);
        active = (st[0][1].Equals('t'));
        offSet = float.Parse(st[2], GlobalValues.MainValues.GetCI());
        offsetEditor.text = st[2];
        groupEditor.text = st[1];

        inverseQM.SetActive(inverse);
        activeQM.SetActive(active);
        panel.SetActive(true);
    }

    public void ToogleActiveState()
    {
        active = !active;
        activeQM.SetActive(active);
    }

    public void ToogleInverseState()
    {
        inverse = !inverse;
        obj.localScale = new Vector3((inverse) ? -1 : 1, 1, 1);
        inverseQM.SetActive(inverse);
    }

    public void SetGroup(string arg)
    {
        // Negative entries become 0; group 0 is accepted here.
        group =  Mathf.Max(int.Parse(arg), 0);
        groupEditor.text = group.ToString();
    }

    public void SetTriggerRange(string arg)
    {
        // The offset is clamped to 0-30 and the text is rewritten, so entering "45" shows 30.
        offSet = Mathf.Clamp(float.Parse(arg, GlobalValues.MainValues.GetCI()), 0, 30);
        offsetEditor.text = offSet.ToString(GlobalValues.MainValues.GetCI());
    }

    public void SaveData()
    {
        // Inverse, inactive, group 3 and offset 2.5 save as "if_3_2.5".
        editor.levelData[x, y].enemyArgs = string.Format("{0}{1}_{2}_{3}",
            (inverse)? "i" : "n", (active)? "t" : "f", group, offSet.ToString(GlobalValues.MainValues.GetCI()));
        editor.cantInteract = false;
        panel.SetActive(false);
    }
}
