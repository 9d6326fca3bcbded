/*
 * Builds the menu scene's object tree in one pass and wires its buttons to the components it adds.
 * Build makes the error alert first, then the camera and background cubes, the title letters and
 * the front, back and settings panels. It then adds the controls help and the unlock panel. Levels
 * and Settings fill the back and settings panels, assigning the labels, icons and dialogs they
 * create to the fields of MenuLevelManager and MenuSettings. Show reads the colours back from the
 * first MenuColors and TitleManager found, and Hex formats them for the shell's screen dump.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Scene 0, the menu: the level list with its row template and dialogs, settings, title, menu
    /// animations, the password unlock panel and the error alert kept across scenes.
    /// </summary>
    public static class MenuScene
    {
        public static void Build()
        {
            // Made before anything else, as its own root outside the Menu canvas.
            ErrorAlert();

            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();
            GameObject cubes = new GameObject("Cubes");
            MenuColors colors = cubes.AddComponent<MenuColors>();
            // Show later reads this material's _EmisColor as the cube colour, and effectCamera's
            // background colour as the background.
            colors.cubes = new Material((Shader)null) { name = "Cubes" };
            colors.effectCamera = camera;
            // The background cubes fly in to their places and one swings.
            LeanControl lean = cubes.AddComponent<LeanControl>();
            // Three cubes: i = 0, 1, 2 gives x = -2, 0, 2, all at z = 4 under Cubes.
            lean.objs = new Transform[3];
            for (int i = 0; i < lean.objs.Length; i++)
            {
                lean.objs[i] = new GameObject("Cube" + (i + 1)).transform;
                // Passing false keeps the transform relative to the parent, so the localPosition
                // set next is the cube's place inside Cubes.
                lean.objs[i].SetParent(cubes.transform, false);
                lean.objs[i].localPosition = new Vector3(i * 2 - 2, 0, 4);
            }
            // An empty array, not null.
            lean.overrides = new PoseOverride[0];
            // Only the middle cube, Cube2, gets the wave.
            lean.objs[1].gameObject.AddComponent<RotationalWave>();

            // The holder is inactive, so the level row built under it stays dormant.
            Transform prefabs = Prefabs.Holder();
            // A null parent makes the canvas a root object, which is where Shell's Find and Show
            // start their walks.
            RectTransform canvas = Ui.Rect("Menu", null);

            RectTransform title = Ui.Panel("Title", canvas);
            TitleManager titleManager = title.gameObject.AddComponent<TitleManager>();
            // The curve runs from 5 at time 0 down to 0 at time 1.
            titleManager.fallOff = new AnimationCurve(new Keyframe(0, 5), new Keyframe(1, 0));
            // A fade from fully transparent white to opaque white.
            titleManager.fade = Ui.Fade(new Color(1, 1, 1, 0), Color.white);
            titleManager.titleMaterial = new Material((Shader)null) { name = "Title" };
            string word = "LANES";
            titleManager.letter = new RectTransform[word.Length];
            // One label per letter, so letter[0..4] holds Letter1 to Letter5 in the order L, A, N,
            // E, S.
            for (int i = 0; i < word.Length; i++)
            {
                Text letter = Ui.Label("Letter" + (i + 1), title, word[i].ToString());
                titleManager.letter[i] = (RectTransform)letter.transform;
            }

            MainMenu mainMenu = canvas.gameObject.AddComponent<MainMenu>();
            mainMenu.easing = Ui.Ease();
            RectTransform front = Ui.Panel("Front", canvas);
            RectTransform back = Ui.Panel("Back", canvas);
            mainMenu.frontPanorama = front;
            mainMenu.backPanorama = back;
            mainMenu.name = title;

            MenuManager menuManager = front.gameObject.AddComponent<MenuManager>();
            // Index 2 pairs with the back panel (Play opens it, BackToTitle closes it), and index
            // 1 pairs with settings (Options opens it, CloseSettings closes it).
            menuManager.playButton = (RectTransform)Ui.Button("Play", front, () => mainMenu.TriggerCoroutineOn(2)).transform;
            menuManager.optionButton = (RectTransform)Ui.Button("Options", front, () => mainMenu.TriggerCoroutineOn(1)).transform;
            // The quit slot holds a plain label, not a button, whose text points to the shell's
            // quit command.
            menuManager.quitButton = (RectTransform)Ui.Label("QuitHint", front, "type quit to leave").transform;

            Levels(back, prefabs);
            Ui.Button("BackToTitle", back, () => mainMenu.TriggerCoroutineOff(2));

            RectTransform settings = Ui.Panel("Settings", canvas);
            Settings(settings);
            Ui.Button("CloseSettings", settings, () => mainMenu.TriggerCoroutineOff(1));

            UIManager uiManager = canvas.gameObject.AddComponent<UIManager>();
            // Created with false, like the other panels that a button shows later.
            uiManager.Ctrl = Ui.Panel("Controls", canvas, false).gameObject;
            Ui.Label("ControlsHelp", uiManager.Ctrl.transform, "Drag to steer, tap to start, Escape restarts.");
            // HideControls sits inside the panel and calls RestoreSenUI, while ShowControls sits
            // on the canvas so it can be reached while the panel is hidden.
            Ui.Button("HideControls", uiManager.Ctrl.transform, uiManager.RestoreSenUI);
            Ui.Button("ShowControls", canvas, uiManager.RunSenUI);

            PassWord passWord = canvas.gameObject.AddComponent<PassWord>();
            passWord.passwordDialogMenu = Ui.Panel("UnlockPanel", canvas, false).gameObject;
            // The field hands its text to EnterPassword, and the Unlock button then calls Enter.
            Ui.Field("UnlockPassword", passWord.passwordDialogMenu.transform, passWord.EnterPassword);
            Ui.Button("Unlock", passWord.passwordDialogMenu.transform, passWord.Enter);
            Ui.Button("CloseUnlock", passWord.passwordDialogMenu.transform, () => passWord.passwordDialogMenu.SetActive(false));
            Ui.Button("OpenUnlock", canvas, () => passWord.passwordDialogMenu.SetActive(true));
        }

        static void Levels(RectTransform back, Transform prefabs)
        {
            MenuLevelManager manager = back.gameObject.AddComponent<MenuLevelManager>();
            manager.levelList = Ui.Panel("LevelList", back);

            // The row template is built under the inactive holder and handed to the manager as
            // Template at the end of the row setup.
            RectTransform row = Ui.Rect("Row", prefabs);
            MenuLevelDisplay display = row.gameObject.AddComponent<MenuLevelDisplay>();
            row.gameObject.AddComponent<Image>();
            // A click on the row calls this row's own MenuLevelDisplay.Select.
            row.gameObject.AddComponent<Button>().onClick.AddListener(display.Select);
            // The name and author start as "Unnamed" and "Unknown", and the gem and box counts
            // start empty.
            display.levelName = Ui.Label("LevelName", row, "Unnamed");
            display.authorName = Ui.Label("Author", row, "Unknown");
            display.gemCount = Ui.Label("Gems", row);
            display.boxCount = Ui.Label("Boxes", row);
            // The icons are stored as GameObjects, not as Image components.
            display.gem = Ui.Icon("GemIcon", row).gameObject;
            display.box = Ui.Icon("BoxIcon", row).gameObject;
            display.crown1 = Ui.Icon("Crown1", row).gameObject;
            display.crown2 = Ui.Icon("Crown2", row).gameObject;
            display.crown3 = Ui.Icon("Crown3", row).gameObject;
            manager.Template = row.gameObject;

            RectTransform dialog = Ui.Panel("LevelDialog", back, false);
            Text dialogName = Ui.Label("LevelTitle", dialog);
            // Play, edit and delete go through one ExecuteAction as 1, 2 and 3, while export calls
            // ShowExplorer(true), the counterpart of the Import button's ShowExplorer(false).
            Ui.Button("PlayLevel", dialog, () => manager.ExecuteAction(1));
            Ui.Button("EditLevel", dialog, () => manager.ExecuteAction(2));
            Ui.Button("DeleteLevel", dialog, () => manager.ExecuteAction(3));
            Ui.Button("ExportLevel", dialog, () => manager.ShowExplorer(true));
            Ui.Button("CloseDialog", dialog, () => dialog.gameObject.SetActive(false));
            manager.dialogMenu = dialog.gameObject;

            RectTransform delete = Ui.Panel("DeleteDialog", back, false);
            Text deleteName = Ui.Label("DeleteTitle", delete);
            Ui.Button("Yes", delete, () => manager.DeleteDialog(true));
            Ui.Button("No", delete, () => manager.DeleteDialog(false));
            manager.deleteDialogMenu = delete.gameObject;
            // The order matters: index 0 is the level dialog's title and index 1 is the delete
            // dialog's title.
            manager.names = new[] { dialogName, deleteName };

            RectTransform password = Ui.Panel("PasswordDialog", back, false);
            // The typed password goes to EnterPassword, and the EnterPassword button then calls
            // EditLevel.
            Ui.Field("Password", password, manager.EnterPassword);
            Ui.Button("EnterPassword", password, manager.EditLevel);
            Ui.Button("ClosePassword", password, () => password.gameObject.SetActive(false));
            manager.passwordDialogMenu = password.gameObject;

            Ui.Button("Import", back, () => manager.ShowExplorer(false));
            Ui.Button("ImportFanmade", back, manager.ShowExplorer2);
            Ui.Button("New", back, manager.NewFile);
        }

        static void Settings(RectTransform panel)
        {
            MenuSettings settings = panel.gameObject.AddComponent<MenuSettings>();
            settings.senseIndicator = Ui.Label("SensibilityLabel", panel);
            // The sensibility slider ranges from 0.5 to 5 and reports changes to SetSensibility.
            settings.sensibility = Ui.Slider("Sensibility", panel, 0.5f, 5f, settings.SetSensibility);
            InputField name = Ui.Field("PlayerName", panel, settings.SetName);
            settings.nameInput = name.gameObject;
            ShowParticle sparkle = panel.gameObject.AddComponent<ShowParticle>();
            sparkle.Part = Ui.Icon("NameSparkle", panel, false).gameObject;
            // ShowPart is added to the field's onEndEdit, so the shell's type command, which
            // invokes onEndEdit, also triggers the sparkle.
            name.onEndEdit.AddListener(sparkle.ShowPart);
            settings.playerName = Ui.Label("NameLabel", panel);
            // Two labels reading "Name", one for portrait and one for landscape.
            settings.names = new[] { Ui.Label("NamePortrait", panel, "Name").gameObject, Ui.Label("NameLandscape", panel, "Name").gameObject };
        }

        /// <summary>
        /// The colours MenuColors and TitleManager set: background, fog, the cubes and the title.
        /// </summary>
        public static void Show(StringBuilder screen)
        {
            MenuColors colors = Object.FindObjectOfType<MenuColors>();
            TitleManager title = Object.FindObjectOfType<TitleManager>();
            // Outside the menu, or before either component exists, nothing is appended.
            if (colors == null || title == null) return;
            screen.AppendLine("colours: background " + Hex(colors.effectCamera.backgroundColor) + ", fog " + Hex(RenderSettings.fogColor)
                + ", cubes " + Hex(colors.cubes.GetColor("_EmisColor")) + ", title " + Hex(title.titleMaterial.GetColor("_Color")));
        }

        static string Hex(Color c)
        {
            // Each channel is scaled to 0–255 and written as two hex digits, with alpha last. For
            // example, Color(1, 0.2, 0, 1) gives 255, 51, 0, 255, which is "#FF3300FF".
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", Mathf.RoundToInt(c.r * 255), Mathf.RoundToInt(c.g * 255), Mathf.RoundToInt(c.b * 255), Mathf.RoundToInt(c.a * 255));
        }

        // The alert for errors, kept across scenes by ErrorCatcher itself.
        static void ErrorAlert()
        {
            RectTransform root = Ui.Rect("ErrorCatcher", null);
            ErrorCatcher catcher = root.gameObject.AddComponent<ErrorCatcher>();
            RectTransform alert = Ui.Panel("Alert", root);
            // The catcher's button field takes the whole Alert panel.
            catcher.button = alert;
            catcher.tile = Ui.Label("AlertTitle", alert, "An Unexpected error has occurred.");
            catcher.textOutput = Ui.Label("AlertText", alert);
            // A fade from red to white.
            catcher.gradi = Ui.Fade(Color.red, Color.white);
            Ui.Button("Hide", alert, catcher.Hide);
            Ui.Button("SaveLog", alert, catcher.SaveLog);
        }
    }

    /// <summary>
    /// Templates live under an inactive holder, as prefabs: they run nothing until instantiated.
    /// </summary>
    public static class Prefabs
    {
        public static Transform Holder()
        {
            GameObject holder = new GameObject("Prefabs");
            // Children of an inactive object are inactive too, so anything parented here stays
            // dormant; each call makes a new holder.
            holder.SetActive(false);
            return holder.transform;
        }
    }
}
