/*
 * Runs the level list screen. Start makes sure the levels folder exists, renumbers its files and
 * adds a row for each valid one. Clicking a row stores that level as currentSettings, and later
 * dialog actions read it: play, edit (password checked), delete, or export. Importing copies a
 * file into the folder and adds its row. Play, edit and new-level actions write the level path
 * into GlobalValues before loading a scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleFileBrowser;

public class MenuLevelManager : MonoBehaviour
{
    [System.Serializable]
    public class LevelCapsule {
        public string levelName = "null";
        public string authorName = "null";
        public string path = "null";
        public string password;

        public string music = "null";
        public string musicAuthor = "null";

        public byte gemCount;
        public byte boxCount;
        public byte crownCount;
        
        public GameObject barIndicator;
    }

    private string password = "sampleText";
    private LevelCapsule currentSettings;
    public GameObject Template;
    public GameObject dialogMenu;
    public GameObject deleteDialogMenu;
    public GameObject passwordDialogMenu;
    public RectTransform levelList;

    public int selectOption = 1;
    public Text[] names;

    void Start () {
        GlobalValues.MainValues.preview = false;
        GlobalValues.MainValues.startPos = 0;
        GlobalValues.MainValues.editor = false;

        // The folder must exist before GetAllLevels, because Directory.GetFiles throws on a
        // missing directory.
        if (!FileBrowserHelpers.DirectoryExists (Application.persistentDataPath + "/levels")) {
            FileBrowserHelpers.CreateFolderInDirectory (Application.persistentDataPath, "levels");
        }

        RestoreSettings ();
        GetAllLevels ();
    }

    void RestoreSettings() {
        GlobalValues.MainValues.editor = false;
        GlobalValues.MainValues.preview = false;
        GlobalValues.MainValues.lastEditorPos = 0;
    }

    /// <summary>
    /// Only the capsule is used, and every text in names shows its level name.
    /// </summary>
    public void SelectLevel (string path, LevelCapsule capsule, MenuLevelDisplay mld) {
        currentSettings = capsule;
        dialogMenu.SetActive (true);

        for (int i = 0; i < names.Length; i++) {
            names[i].text = currentSettings.levelName;
        }
    }

    void GetAllLevels () {
        string[] toRename = Directory.GetFiles (Application.persistentDataPath + "/levels");
        // Files already named levelNNNNN come first, in number order, then the others in name
        // order, so no file is renamed to a name that a file not yet renamed still holds.
        Array.Sort (toRename.Select (f => (System.Text.RegularExpressions.Regex.IsMatch (Path.GetFileName (f), "^level[0-9]{5}$") ? "0" : "1") + f).ToArray (), toRename, StringComparer.Ordinal);
        for (int i = 0; i < toRename.Length; i++) {
            // Renames every file in that order, zero-padded to five digits: i = 42 gives
            // "level00042". From index 100000 the pad count is negative and the string constructor
            // throws.
            toRename [i] = FileBrowserHelpers.RenameFile (toRename[i], "level" + new string ('0', 5 - Convert.ToString (i).Length) + Convert.ToString (i));
        }
        string[] levels = Directory.GetFiles(Application.persistentDataPath + "/levels");

        foreach(string file in levels) {
            AddCapsule (file);
        }
    }

    void AddCapsule (string file) {
        // A file of 8 bytes or less can't hold the header and length, so it is deleted at once.
        if (new FileInfo (file).Length > 8) {
            bool delete = false;
            using (FileStream stream = new FileStream(file, FileMode.Open)) {
                using (BinaryReader reader = new BinaryReader(stream)) {
                    // A 7-byte identifier and one unread byte come first. A file whose identifier
                    // doesn't match levelIdentifier is deleted, but only after both using blocks
                    // close, so the file is not open when it is deleted.
                    byte[] identifier = reader.ReadBytes(7);
                    reader.ReadBytes(1);
                    
                    if (GlobalValues.MainValues.levelIdentifier.SequenceEqual (identifier)) {
                        LevelCapsule data = new LevelCapsule();

                        // The body is an Int32 byte count, then that many bytes, which are run
                        // through Decompress and then Decrypt. The result is a semicolon-separated
                        // list read by index: 1 name, 2 author, 3 password, 6 gems, 7 crowns, 9
                        // and 10 music and music author.
                        String txtRead = GZip.Decrypt (GZip.Decompress (reader.ReadBytes (reader.ReadInt32 ()))); //all the data in the file
                        String[] values = txtRead.Split (';');
                        if (values.Length < 8) {
                            return;
                        }

                        if (values[1].Length > 0) {
                            data.levelName = values[1];
                        }

                        data.path = file;
                        data.authorName = values[2];

                        if (values[3].Length > 0 && values[3] != null && values[3] != "null") {
                            data.password = values[3];
                        }

                        // Music fields are read only when the file has at least 11 fields.
                        if (values.Length > 10) {
                            if (values[9].Length > 0) {
                                data.music = values[9];
                            }

                            if (values[10].Length > 0) {
                                data.musicAuthor = values[10];
                            }
                        }

                        // A file with fewer than 8 fields, or counts that are not numbers from 0 to
                        // 255, is neither listed nor deleted; the later files are still listed.
                        if (!byte.TryParse (values[6], out data.gemCount) || !byte.TryParse (values [7], out data.crownCount)) {
                            return;
                        }

                        MenuLevelDisplay capsule = Instantiate (Template, levelList.transform).GetComponent<MenuLevelDisplay> ();
                        capsule.SetData (data, this);
                        // The list grows 80 units per button, plus a 3-unit margin: 3 buttons give
                        // 83 + 2 × 80 = 243.
                        int buttonCount = levelList.GetComponentsInChildren<Button> ().Length;
                        levelList.sizeDelta = new Vector2 (levelList.sizeDelta.x, 83 + (buttonCount - 1) * 80);
                    }
                    else {
                        delete = true;
                    }
                    
                    reader.Close ();
                }
                stream.Close ();
            }

            if (delete) {
                FileBrowserHelpers.DeleteFile (file);
            }
        }
        else {
            FileBrowserHelpers.DeleteFile (file);
        }
    }

    /// <summary>
    /// 1 loads scene 1 with the selected path. 2 loads scene 2 at once if the level has no
    /// password, and otherwise opens the password dialog, which leads on to EditLevel. 3 opens the
    /// delete confirmation.
    /// </summary>
    public void ExecuteAction (int actionType) {
        switch (actionType) {
            case 1:
                GlobalValues.MainValues.levelPath = currentSettings.path;
                SceneManager.LoadScene (1);
                break;
                
            case 2:
                if (currentSettings.password != null) {
                    passwordDialogMenu.SetActive (true);
                }
                else {
                    GlobalValues.MainValues.levelPath = currentSettings.path;
                    SceneManager.LoadScene (2);
                }
                break;

            case 3:
                deleteDialogMenu.SetActive (true);
                break;

            default:
                break;
        }
    }

    public void EnterPassword (string input) {
        // Stores each edit of the password field, so EditLevel compares against the latest text.
        password = input;
    }

    public void EditLevel() {
        // Nothing happens on a mismatch, so the dialog stays open.
        if (password == currentSettings.password) {
            GlobalValues.MainValues.levelPath = currentSettings.path;
            SceneManager.LoadScene (2);
        }
    }

    public void DeleteDialog (bool confirmed) {
        if (confirmed) {
            FileBrowserHelpers.DeleteFile (currentSettings.path);
            Destroy (currentSettings.barIndicator);
            // Undoes the 80 units that AddCapsule added for this row.
            levelList.sizeDelta = new Vector2 (levelList.sizeDelta.x, levelList.sizeDelta.y - 80);
            deleteDialogMenu.SetActive (false);
            dialogMenu.SetActive (false);
        }
        else {
            deleteDialogMenu.SetActive (false);
        }
    }

    public void ShowExplorer (bool export) {
        FileBrowser.SetFilters (false, new FileBrowser.Filter ("Level", ".rsr"));
        StartCoroutine (ManageLevel (export));
    }

    public void ShowExplorer2 () {
        FileBrowser.SetFilters (false, new FileBrowser.Filter ("Level", ".txt"));
        StartCoroutine (ManageLevel2 ());
    }

    public void NewFile () {
        GlobalValues.MainValues.levelPath = "new";
        SceneManager.LoadScene (2);
    }

    /// <summary>
    /// Exporting copies the file at currentSettings.path, so a level must be selected first.
    /// </summary>
    IEnumerator ManageLevel (bool export) {
        if (export) {
            yield return FileBrowser.WaitForSaveDialog(FileBrowser.PickMode.Files, false, null, null, "Export Level", "Save");
        }
        else {
            yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Add New Level", "Add");
        }

        if (FileBrowser.Success) {
            //exporting
            if (export) {
                FileBrowserHelpers.CopyFile (currentSettings.path, FileBrowser.Result[0]);
            }
            //importing
            else { 
                // An import is copied under a new name in the levels folder, then read by
                // AddCapsule. A file that fails the header check is deleted there.
                string next = GlobalValues.Methods.NextAvaliableFile ();
                FileBrowserHelpers.CopyFile (FileBrowser.Result[0], next);
                AddCapsule (next);
            }
        }
    }

    /// <summary>
    /// Passes the chosen text file to scene 2 through the "new_fanmade" path, with levelType 1 and
    /// fanmadePath.
    /// </summary>
    IEnumerator ManageLevel2 () {
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Choose Fanmade Level", "Add");

        if (FileBrowser.Success) {
            GlobalValues.MainValues.levelPath = "new_fanmade";
            GlobalValues.MainValues.levelType = 1;
            GlobalValues.MainValues.fanmadePath = FileBrowser.Result[0];

            SceneManager.LoadScene (2);
        }
    }
}
