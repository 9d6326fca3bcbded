using UnityEngine;
using UnityEngine.UI;
using SimpleFileBrowser;

public class CustomObjManager : MonoBehaviour {

    public TurretEditor turretEditor;
    public ButtonEditor buttonEditor;
    public LaserBlockEditor laserBlockEditor;
    public DoorEditor doorEditor;
    public TvEditor tvEditor;
    public QxEditor qxEditor;

    /// <summary>
    /// Opens the editor of an object's settings: 0 turret, 1 button, 2 laser block, 3 door, 4 TV
    /// gate, 5 tilt. obj is the item placed in the editor (the turret shows its direction on it).
    /// </summary>
    public void EditObjData(int type, Editor1 editor, string args, int x, int y, Transform obj = null)
    {
        switch (type)
        {
            case 0:
                turretEditor.LoadData(editor, args, x, y, obj);
                break;
            case 1:
                buttonEditor.LoadData(editor, args, x, y);
                break;
            case 2:
                laserBlockEditor.LoadData(editor, args, x, y);
                break;
            case 3:
                doorEditor.LoadData(editor, args, x, y);
                break;
            case 4:
                tvEditor.LoadData(editor, args, x, y);
                break;
            case 5:
                qxEditor.LoadData(editor, args, x, y);
                break;
        }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
