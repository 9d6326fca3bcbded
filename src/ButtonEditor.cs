/*
 * Edits the settings of one button plate in the level editor. LoadData parses the cell's args
 * string, sets the toggles and opens the panel, and the toggles and SetGroup then change the
 * values. SaveData writes them back as a string into the same cell of editor.levelData and closes
 * the panel. LoadData must run first, since it stores the editor and the cell that SaveData writes
 * to.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonEditor : MonoBehaviour
{
    public GameObject panel;
    public GameObject visualQM;
    public GameObject activeQM;
    public InputField groupEditor;
    private int group;
    private bool altVisual;
    private bool state = true;

    private Editor1 editor;

    private int x = -13, y = -13;

    public void LoadData(Editor1 editor, string args, int x, int y)
    {
        this.editor = editor;
        this.x = x;
        this.y = y;
        string[] st = args.Split('_');
        // Same format as ButtonPlate.SetUp, e.g. "at_3": a/b visual, t/f state, then the group.
        altVisual = !st[0][0].Equals('a');
        state = st[0][1].Equals('t');
        group = int.Parse(st[1]);
        groupEditor.text = st[1];

        visualQM.SetActive(altVisual);
        activeQM.SetActive(state);
        panel.SetActive(true);
    }

    public void ToogleVisual()
    {
        altVisual = !altVisual;
        visualQM.SetActive(altVisual);
    }

    public void ToogleActive()
    {
        state = !state;
        activeQM.SetActive(state);
    }

    public void SetGroup(string args)
    {
        // Groups start at 1; a ButtonPlate only broadcasts ids above 0.
        group = Mathf.Max(int.Parse(args), 1);
        groupEditor.text = group.ToString();
    }

    public void SaveData()
    {
        // Visual b, active, group 3 gives "bt_3".
        editor.levelData[x, y].enemyArgs = string.Format("{0}{1}_{2}", (altVisual) ? "b" : "a", (state) ? "t" : "f", group);
        editor.cantInteract = false;
        panel.SetActive(false);
    }
}
