/*
 * Panel for editing one integer argument of a level cell. LoadData records the editor and the cell
 * coordinates, parses the value and shows the panel. SetData reparses edits. SaveData writes the
 * number back as that cell's enemyArgs text, clears the editor's cantInteract flag and hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class QxEditor : MonoBehaviour {

    public GameObject panel;

    public InputField degEditor;

    int deg;

    Editor1 editor;

    int x = -13;
    int y = -13;

    bool state = true;

    void Start()
    {
        
    }

    public void LoadData(Editor1 editor, string args, int x, int y)
    {
        this.editor = editor;

        this.x = x;
        this.y = y;

        Debug.Log(args);
        deg = int.Parse(args);
        degEditor.text = args;

        panel.SetActive(true);
    }

    public void SetData(string args)
    {
        Debug.Log(args);
        deg = int.Parse(args);

        degEditor.text = deg.ToString();
    }

    public void SaveData()
    {
        editor.levelData[x, y].enemyArgs = string.Format("{0}", deg);
        editor.cantInteract = false;
        panel.SetActive(false);
    }
}
