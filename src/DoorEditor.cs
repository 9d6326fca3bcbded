/*
 * Editor panel for one door cell. LoadData parses "group_state" args, fills the UI and opens the
 * panel. SetGroup and ToogleActive edit the values. SaveData writes them back to the cell's
 * enemyArgs in the same format and unlocks editor interaction.
 */
using UnityEngine;

public class DoorEditor : MonoBehaviour
{
    public GameObject panel;
    public GameObject activeQM;
    public UnityEngine.UI.InputField groupEditor;

    private bool state = true;
    private int group;
    private int x = -13;
    private int y = -13;

    private Editor1 editor;

    public void LoadData(Editor1 editor, string args, int x, int y)
    {
        this.editor = editor;
        this.x = x;
        this.y = y;

        string[] data = args.Split('_');

        group = int.Parse(data[0]);
        state = data[1].Equals("t");
        groupEditor.text = data[0];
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
        // Non-numeric input keeps the previous group, and results below 1 become 1, so "0" gives
        // 1.
        group = Mathf.Max(int.TryParse(args, out int typed) ? typed : group, 1);
        groupEditor.text = group.ToString();
    }

    public void SaveData()
    {
        editor.levelData[x, y].enemyArgs = $"{group}_{(state ? "t" : "f")}";
        editor.cantInteract = false;
        panel.SetActive(false);
    }
}
