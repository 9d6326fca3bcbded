/*
 * Editor panel for a TV gate cell. LoadData parses the cell's "group_state" args and shows the
 * panel, and the toggle and group input edit the values. SaveData then writes them back to
 * editor.levelData at the stored cell, clears cantInteract and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TvEditor : MonoBehaviour
{
    public GameObject panel;
    public GameObject activeQM;
    public InputField groupEditor;
    private int group;
    private bool state = true;

    private Editor1 editor;

    private int x = -13, y = -13;

    public void LoadData(Editor1 editor, string args, int x, int y)
    {
        this.editor = editor;
        this.x = x;
        this.y = y;
        string[] st = args.Split('_');
        group = int.Parse(st[0]);
        state = (st[1].Equals("t"));
        groupEditor.text = st[0];
        activeQM.SetActive(state);

        panel.SetActive(true);
    }

    public void ToogleActive()
    {
        state = !state;
        activeQM.SetActive(state);
    }

    public void SetGroup(string args)
    {
        Debug.Log(args);
        // Groups start at 1; a ButtonPlate only broadcasts ids above 0.
        group = Mathf.Max(int.Parse(args), 1);
        groupEditor.text = group.ToString();
    }

    public void SaveData()
    {
        // Uses the same "group_t/f" layout that LoadData and TvGate.SetUp parse, so group 2
        // inactive saves "2_f".
        editor.levelData[x, y].enemyArgs = string.Format("{0}_{1}", group, (state)?"t" : "f");
        editor.cantInteract = false;
        panel.SetActive(false);
    }
}
