/*
 * Moves the editor camera along z with the vertical input axis, clamped to 0..8181, and switches
 * the ThemeManager to the theme the camera has most recently passed. Start restores the saved z
 * from GlobalValues and SavePos writes it back.
 */
using UnityEngine;

public class EditorCameraManager : MonoBehaviour
{
    public float speed = 5;
    public Editor1 editor;
    public ThemeManager tm;

    public UnityEngine.UI.Button Up;

    // Use this for initialization
    void Start()
    {
        Vector3 t = transform.position;
        t.z = GlobalValues.MainValues.lastEditorPos;
        transform.position = t;
        tm.ChangeTheme(0, false);
    }

    public void SavePos()
    {
        GlobalValues.MainValues.lastEditorPos = transform.position.z;
    }

    int shownTheme;
	// Update is called once per frame
	void Update () {
        Vector3 t = transform.position;
        t.z = Mathf.Clamp(t.z + Input.GetAxis("Vertical") * Time.deltaTime * speed * 10, 0, 8181);
        int themeID = 1;
        int sh = 0;
        int lastTile = -2;
        // Picks the theme with the highest Tile below z + 0.5, so tiles 0 and 100 at z 99.6 give
        // the one at 100; with no match, theme 1 is used.
        while (sh < editor.themes.Length)
        {
            if (editor.themes[sh].Tile < t.z + 0.5f && editor.themes[sh].Tile > lastTile)
            {
                lastTile = editor.themes[sh].Tile;
                themeID = editor.themes[sh].ThemeID;
            }
            sh++;
        }
        transform.position = t;

        if (shownTheme != themeID)
        {
            tm.ChangeTheme(themeID, false);
            shownTheme = themeID;
        }
    }
}
