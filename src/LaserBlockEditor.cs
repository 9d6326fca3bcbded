/*
 * Edits the three laser channels of one level cell in a panel and writes them back as the same
 * "group_XY/group_XY/group_XY" string that LaserBlock.SetUp reads. LoadData parses the cell's args
 * and opens the panel. EditDirection picks left (0), right (1) or front (2) and fills the
 * controls, the toggle methods and SetGroup change the picked channel, and SaveData stores the
 * string in editor.levelData and closes the panel. Until EditDirection runs, the toggles and
 * SetGroup only log a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaserBlockEditor : MonoBehaviour
{
    public GameObject panel;
    public GameObject groupPanel;
    public GameObject typeQM;
    public GameObject activeQM;
    public InputField groupEditor;
    public Text label;

    private bool stateA = true;
    private bool stateB = true;
    private bool stateC = true;

    private bool altTypeA;
    private bool altTypeB;
    private bool altTypeC;

    private int groupA, groupB, groupC;

    /// <summary>
    /// x and y address editor.levelData in SaveData and keep their initial values until LoadData
    /// sets them.
    /// </summary>
    private int x = -13, y = -13;

    private int editingZone = -13;

    private Editor1 editor;

    public void LoadData(Editor1 editor, string args, int x, int y)
    {
        this.editor = editor;
        this.x = x;
        this.y = y;

        string[] values = args.Split(new char[] {'/'});
        groupA = int.Parse(values[0].Split(new char[] {'_'})[0]);
        groupB = int.Parse(values[1].Split(new char[] {'_'})[0]);
        groupC = int.Parse(values[2].Split(new char[] {'_'})[0]);

        string[] data = new string[values.Length];
        for(int i = 0; i < values.Length; i++)
        {
            data[i] = values[i].Split(new char[] {'_'})[1];
        }
        
        // A channel is active when its first flag is 't', and alternate when its second flag is
        // not 'a'.
        stateA = data[0][0].Equals('t');
        altTypeA = !data[0][1].Equals('a');

        stateB = data[1][0].Equals('t');
        altTypeB = !data[1][1].Equals('a');

        stateC = data[2][0].Equals('t');
        altTypeC = !data[2][1].Equals('a');

        panel.SetActive(true);
    }

    public void EditDirection(int direction)
    {
        // Any other value leaves the controls as they were but still becomes editingZone, so later
        // toggles fall to their default case and log.
        switch(direction)
        {
            case 0:
                activeQM.SetActive(stateA);
                typeQM.SetActive(altTypeA);
                groupEditor.text = groupA.ToString();
                label.text = "Left Channel";
                break;
            case 1:
                activeQM.SetActive(stateB);
                typeQM.SetActive(altTypeB);
                groupEditor.text = groupB.ToString();
                label.text = "Right Channel";
                break;
            case 2:
                activeQM.SetActive(stateC);
                typeQM.SetActive(altTypeC);
                groupEditor.text = groupC.ToString();
                label.text = "Front Channel";
                break;
        }

        editingZone = direction;
        groupPanel.SetActive(true);
    }

    public void ToogleType()
    {
        switch(editingZone)
        {
            case 0:
                altTypeA = !altTypeA;
                typeQM.SetActive(altTypeA);
                break;
            case 1:
                altTypeB = !altTypeB;
                typeQM.SetActive(altTypeB);
                break;
            case 2:
                altTypeC = !altTypeC;
                typeQM.SetActive(altTypeC);
                break;
            default:
                Debug.Log("Out of Range Operation!");
                break;
        }
    }

    public void ToogleActive()
    {
        switch(editingZone)
        {
            case 0:
                stateA = !stateA;
                activeQM.SetActive(stateA);
                break;
            case 1:
                stateB = !stateB;
                activeQM.SetActive(stateB);
                break;
            case 2:
                stateC = !stateC;
                activeQM.SetActive(stateC);
                break;
            default:
                Debug.Log("Out of Range Operation!");
                break;
        }
    }

    public void SetGroup(string arg)
    {
        switch(editingZone)
        {
            case 0:
                // Text that does not parse keeps the previous group, and negative numbers become
                // 0: "7" gives 7, "-4" gives 0, and "x" leaves the group unchanged. The field is
                // rewritten so it shows the value actually kept.
                groupA = Mathf.Max(int.TryParse(arg, out int typedA) ? typedA : groupA, 0);
                groupEditor.text = groupA.ToString();
                break;
            case 1:
                groupB = Mathf.Max(int.TryParse(arg, out int typedB) ? typedB : groupB, 0);
                groupEditor.text = groupB.ToString();
                break;
            case 2:
                groupC = Mathf.Max(int.TryParse(arg, out int typedC) ? typedC : groupC, 0);
                groupEditor.text = groupC.ToString();
                break;
            default:
                Debug.Log("Out of Range Operation!");
                break;
        }
    }

    public void SaveData()
    {
        // Writes the format LoadData parses; left group 2 active standard, right group 0 inactive
        // alternate and front group 5 active alternate give "2_ta/0_fb/5_tb".
        editor.levelData[x, y].enemyArgs = 
        string.Format("{0}_{1}{2}/{3}_{4}{5}/{6}_{7}{8}",
        groupA, stateA ? "t" : "f", altTypeA ? "b" : "a",
        groupB, stateB ? "t" : "f", altTypeB ? "b" : "a",
        groupC, stateC ? "t" : "f", altTypeC ? "b" : "a");
        editor.cantInteract = false;

        panel.SetActive(false);
    }
}
