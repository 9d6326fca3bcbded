/*
 * Builds the level editor scene in code and reports its state as text. Build creates the camera
 * with its theme, then the loader, then the Editor1 component, and links them to each other. It
 * then hands the canvas to the builders in this class, which create the selection menu, the
 * windows and the toolbar and store them on the editor. The static fields editor, view and look
 * keep what Build made, so the toolbar callbacks and Show can reach it later. Show returns nothing
 * until Build has run. EditorButtonNames renames and relabels the buttons the editor spawns, once
 * every frame.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GlobalValues;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Scene 2, the level editor: the level grid (Editor1, fed by LevelDecompiler), the selection
    /// menu built from the catalog with its multi-selection panel, the theme, filter, settings and
    /// object windows, and the view (camera, hold buttons, grid) with the theme it shows.
    /// </summary>
    public static partial class EditorScene
    {
        /// <summary>
        /// The index equals the Catalog.Block value, so Show, Tool and EditorButtonNames cast
        /// between the two freely.
        /// </summary>
        internal static readonly string[] BlockNames = { "Ground", "Enemy", "Item" };
        // The filter effects by type (FilterManager's 0 to 6).
        internal static readonly string[] Effects = { "grayscale", "chromatic", "negative", "glitch", "scan lines", "hue shift", "twist" };

        /// <summary>
        /// Set once by Build and read by Show, Tool and every toolbar or window callback.
        /// </summary>
        static Editor1 editor;
        static Transform view;
        static ThemeManager look;

        public static void Build()
        {
            // Markers, templates and the shared visual are parented under this holder, so they
            // stay out of the canvas.
            Transform prefabs = Prefabs.Holder();

            // Creation order is Start order: the camera, then the loader (it may hand a level to
            // Editor1 before Editor1.Start reads the settings), then Editor1.
            GameObject cameraObject = new GameObject("Main Camera");
            // The "MainCamera" tag is what lets Unity's Camera.main find this camera.
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.AddComponent<Camera>();
            view = cameraObject.transform;
            EditorCameraManager cameraManager = cameraObject.AddComponent<EditorCameraManager>();
            // The ThemeManager is kept in look so that Show can report which theme is currently
            // shown.
            look = Themes.Add(new GameObject("Theme"), camera, Themes.NewMaterials());
            cameraManager.tm = look;

            LevelDecompiler ld = new GameObject("LevelDecompiler").AddComponent<LevelDecompiler>();
            ld.editor = true;
            // The walkable grounds: the editor reads the list but only the game uses it.
            ld.ids = Catalog.Grounds();
            ld.fanmadeImporter = ld.gameObject.AddComponent<FanmadeImporter>();
            // Each TileIDSet maps an import id to a ground id, an enemy id and a collect flag.
            // Only the entry for 72 has collect set.
            ld.fanmadeImporter.tileIdMap = new[] { Tile(70, 4, 0, false), Tile(71, 1, 18, false), Tile(72, 1, 102, true) };

            editor = new GameObject("Level").AddComponent<Editor1>();
            // SettingsWindow later reads elements 1 and 4 of this split header and parses element
            // 4 as a float.
            editor.levelSettings = editor.levelHeader.Split(';');
            // A scene's array of capsules holds a default capsule, never null.
            editor.themes = new[] { new ThemeCapsule() };
            editor.ld = ld;
            // The loader and the editor keep references to each other, so neither works without
            // the other assigned.
            ld.core1 = editor;
            cameraManager.editor = editor;
            editor.themeIndicator = Marker("ThemeMarker", prefabs);
            editor.filterIndicator = Marker("FilterMarker", prefabs);
            editor.startPosIndicator = Marker("StartMarker", prefabs).gameObject;
            // The grid object starts active. Show reports its activeSelf as grid on or off, and
            // GridAlign receives it along with the camera.
            editor.Wangge = new GameObject("Wangge");
            GridAlign grid = cameraObject.AddComponent<GridAlign>();
            grid.mainCamera = view;
            grid.grid = editor.Wangge.transform;

            RectTransform canvas = Ui.Rect("Editor", null);
            editor.slots = SelectionMenu(canvas, prefabs);
            // ThemeWindows must run before SettingsWindow, because SettingsWindow copies
            // editor.themeEditor into its own ets field.
            editor.themeEditor = ThemeWindows(canvas, prefabs, ld);
            ld.ETS = editor.themeEditor;
            editor.filterEditor = FilterWindows(canvas);
            editor.settings = SettingsWindow(canvas, ld, cameraManager);
            editor.objManager = ObjectEditors(canvas);
            Toolbar(canvas, cameraManager);
        }

        static FanmadeImporter.TileIDSet Tile(int id, int ground, int enemy, bool collect)
        {
            return new FanmadeImporter.TileIDSet { id = id, ground = ground, enemy = enemy, collect = collect };
        }

        static Transform Marker(string name, Transform prefabs)
        {
            Transform marker = new GameObject(name).transform;
            marker.SetParent(prefabs, false);
            return marker;
        }

        static void Toolbar(RectTransform canvas, EditorCameraManager cameraManager)
        {
            // The toolbar's four save buttons pass modes 0 to 3 to SaveLevel.
            RectTransform bar = Ui.Panel("Toolbar", canvas);
            // Over the tool bar the pointer does not build.
            UIHoverEvent hover = bar.gameObject.AddComponent<UIHoverEvent>();
            hover.hovered = new UIHoverEvent.Hovered();
            // The listener receives true while the pointer is over the bar and turns editor
            // interaction off for that time.
            hover.hovered.AddListener(over => editor.Interactable(!over));
            Ui.Button("Save", bar, () => editor.SaveLevel(0));
            // Play and Preview store the camera position before saving. Save and SaveExit do not.
            Ui.Button("SavePlay", bar, () => { cameraManager.SavePos(); editor.SaveLevel(1); });
            Ui.Button("SaveExit", bar, () => editor.SaveLevel(2));
            Ui.Button("SavePreview", bar, () => { cameraManager.SavePos(); editor.SaveLevel(3); });
            Ui.Button("PlaceTheme", bar, () => editor.Select(1));
            Ui.Button("PlaceStart", bar, () => editor.Select(2));
            Ui.Button("PlaceFilter", bar, () => editor.Select(3));
            Ui.Button("Settings", bar, () => editor.settings.ShowWindow(true));
            MobileCameraScroll up = Scroll("ScrollUp", bar, 1);
            MobileCameraScroll down = Scroll("ScrollDown", bar, -1);
            // One field drives both scroll buttons. Its starting text "1" matches the speed of 1
            // that Scroll sets.
            Ui.Field("ScrollSpeed", bar, speed => { up.SetSpeed(speed); down.SetSpeed(speed); }, "1");
        }

        static MobileCameraScroll Scroll(string name, Transform bar, float direction)
        {
            // speed is the shared multiplier, and baseSpeed holds the direction, +1 for up and -1
            // for down.
            MobileCameraScroll scroll = Ui.Icon(name, bar).gameObject.AddComponent<MobileCameraScroll>();
            scroll.cameraPos = view;
            scroll.speed = 1;
            scroll.baseSpeed = direction;
            return scroll;
        }

        // The selection menu: one capsule for each catalog group of a block, in catalog order.
        static EditorSelectionMenu SelectionMenu(RectTransform canvas, Transform prefabs)
        {
            RectTransform panel = Ui.Rect("Selection", canvas);
            EditorSelectionMenu menu = panel.gameObject.AddComponent<EditorSelectionMenu>();
            menu.editorCore = editor;
            Transform visual = Marker("Visual", prefabs);
            menu.groundOptions = Options(Catalog.Block.Ground, visual);
            menu.enemyOptions = Options(Catalog.Block.Enemy, visual);
            menu.itemOptions = Options(Catalog.Block.Item, visual);
            menu.groundSetup = Slots("GroundBlock", panel);
            menu.enemySetup = Slots("EnemyBlock", panel);
            menu.itemSetup = Slots("ItemBlock", panel);
            // The option template is itself wrapped by Holder, so every option copied from it
            // already carries a ButtonHolder and an icon.
            menu.buttonTemplate = Holder(Ui.Button("Option", prefabs, null, "")).transform;

            RectTransform multi = Ui.Panel("MultiSelection", canvas, false);
            InternalSelection choices = multi.gameObject.AddComponent<InternalSelection>();
            menu.multiSelection = choices;
            choices.panel = multi.gameObject;
            choices.editorCore = editor;
            choices.content = Ui.Rect("Choices", multi);
            // The choice panel needs as many buttons as the largest group in any block. With the
            // current catalog that is the enemy obstacles group, with 34 options, so 34 choice
            // buttons are made.
            int most = 0;
            foreach (EditorSelectionMenu.ButtonCapsule options in new[] { menu.groundOptions, menu.enemyOptions, menu.itemOptions })
                foreach (EditorSelectionMenu.ButtonCapsule.Capsules capsule in options.capsules)
                    most = Mathf.Max(most, capsule.selections.Length);
            choices.buttons = new GameObject[most];
            for (int i = 0; i < most; i++)
                choices.buttons[i] = Holder(Ui.Button("Choice" + (i + 1), choices.content, null, "")).gameObject;

            EditorButtonNames names = panel.gameObject.AddComponent<EditorButtonNames>();
            names.menu = menu;
            names.choices = choices;
            return menu;
        }

        static EditorSelectionMenu.ButtonCapsule Options(Catalog.Block block, Transform visual)
        {
            // groups and capsules are parallel lists. A group's position is fixed by its first
            // entry, and IndexOf finds the list that later entries of the same group join.
            List<string> groups = new List<string>();
            List<List<EditorSelectionMenu.ButtonCapsule.Selection>> capsules = new List<List<EditorSelectionMenu.ButtonCapsule.Selection>>();
            foreach (Catalog.Entry e in Catalog.Entries)
            {
                if (e.Block != block) continue;
                if (!groups.Contains(e.Group))
                {
                    groups.Add(e.Group);
                    capsules.Add(new List<EditorSelectionMenu.ButtonCapsule.Selection>());
                }
                // The Sprite is only a carrier for the entry's name. EditorButtonNames reads
                // icon.name as the button label. All selections share one visual transform and get
                // a fresh Modifiers each.
                capsules[groups.IndexOf(e.Group)].Add(new EditorSelectionMenu.ButtonCapsule.Selection { ID = e.Id, args = e.Args, mod = new Modifiers(), visual = visual, icon = new Sprite { name = e.Name } });
            }
            // Capsule i holds group i, and a menu button with buttonID i + 1 points to it, because
            // EditorButtonNames treats buttonID 0 as erase.
            EditorSelectionMenu.ButtonCapsule result = new EditorSelectionMenu.ButtonCapsule { capsules = new EditorSelectionMenu.ButtonCapsule.Capsules[groups.Count] };
            for (int i = 0; i < groups.Count; i++)
                result.capsules[i] = new EditorSelectionMenu.ButtonCapsule.Capsules { selections = capsules[i].ToArray() };
            return result;
        }

        static EditorSelectionMenu.SlotSetup Slots(string name, Transform panel)
        {
            // Every block gets the same layout: 90 units of spacing each way and a vertical limit
            // of 6.
            return new EditorSelectionMenu.SlotSetup { block = Ui.Panel(name, panel), verticalSpace = 90, horizontalSpace = 90, verticalLimit = 6 };
        }

        // A selection button: its click goes to the holder, which knows where it sits.
        static ButtonHolder Holder(Button button)
        {
            ButtonHolder holder = button.gameObject.AddComponent<ButtonHolder>();
            holder.button = button;
            // For choice buttons, EditorButtonNames takes the label from this icon's sprite name.
            holder.optionalImage = Ui.Icon("Icon", button.transform);
            button.onClick.AddListener(holder.Click);
            return holder;
        }

        // A toggle button whose check mark ("on") shows while the setting is on.
        static GameObject Toggle(string name, Transform parent, UnityAction onClick, string label)
        {
            // Returns the check label, not the button, so the owner can show or hide the "on"
            // mark.
            return Ui.Label("Check", Ui.Button(name, parent, onClick, label).transform, "on").gameObject;
        }

        /// <summary>
        /// The editor's state beside its UI: view, tool, markers and the grid rows in view.
        /// </summary>
        public static void Show(StringBuilder screen)
        {
            // Nothing is written before Build has run or before the editor has level data.
            if (editor == null || editor.levelData == null) return;
            float z = view.position.z;
            int gems = 0, crowns = 0;
            // Gems count enemy ids 100 and 123, and crowns count 102. These are the catalog's gem
            // and crown item ids, stored in the enemy slot of a cell.
            foreach (dataCapsule cell in editor.levelData)
            {
                if (cell.enemyID == 100 || cell.enemyID == 123) gems++;
                if (cell.enemyID == 102) crowns++;
            }
            screen.AppendLine(Format("view: z {0:0.##}, theme shown {1}, grid {2}; gems {3} of 30, crowns {4} of 3", z, Themes.Current(look), editor.Wangge.activeSelf ? "on" : "off", gems, crowns));
            screen.AppendLine("tool: " + Tool() + (editor.cantInteract ? " (a window takes the taps)" : ""));
            Transform marker = null;
            // Only direct children of the editor are searched. If several markers match, the last
            // one wins.
            foreach (Transform child in editor.transform)
                if (child.name == "StartMarker(Clone)") marker = child;
            screen.AppendLine("start: " + (marker != null ? Format("marker row {0}", marker.position.z) : "none") + (MainValues.startPos > 0 ? Format(", level starts at {0}", MainValues.startPos) : ""));
            List<string> themes = new List<string>();
            foreach (ThemeCapsule t in editor.themes)
            {
                List<string> designs = new List<string>();
                foreach (LevelDesign d in t.levelDesign) designs.Add(d.type + ":" + d.style);
                // A negative ThemeID is printed as "custom" followed by its negation, so -2 prints
                // "custom2". Zero and above index Themes.Names.
                themes.Add(Format("row {0} {1} [{2}]", t.Tile, t.ThemeID >= 0 ? Themes.Names[t.ThemeID] : "custom" + -t.ThemeID, string.Join(" ", designs)));
            }
            screen.AppendLine("themes: " + string.Join("; ", themes));
            List<string> filters = new List<string>();
            foreach (FilterCapsule f in editor.filters)
            {
                bool[] on = { f.useGrayScale, f.useChromatic, f.useNegative, f.useArtifacts, f.useLines, f.useHueShift, f.useTwist };
                List<string> used = new List<string>();
                for (int i = 0; i < on.Length; i++)
                    if (on[i]) used.Add(Effects[i]);
                filters.Add("row " + f.Tile + " [" + string.Join(", ", used) + "]");
            }
            screen.AppendLine("filters: " + (filters.Count > 0 ? string.Join("; ", filters) : "none"));
            // Example: with z = 10.3, a cell in row 12, lane 2 is tapped at x = 642, y = 360 + 12
            // - 10.3 = 361.7.
            screen.AppendLine(Format("tap a cell at x = 640 + lane, y = 360 + row - {0:0.##}; cells: ground[:enemy[:settings]], lanes 0 to 4", z));
            int first = Mathf.RoundToInt(z);
            // At most 15 rows are listed, top first. With z = 10.3, first is 10 and rows 24 down
            // to 10 are printed. The top is capped at 8191, and the loop prints nothing once first
            // passes it.
            for (int row = Mathf.Min(first + 14, 8191); row >= first; row--)
            {
                string[] cells = new string[5];
                for (int lane = 0; lane < 5; lane++) cells[lane] = Cell(editor.levelData[lane, row]);
                screen.AppendLine(Format("row {0} (y {1:0.##}): {2}", row, 360 + row - z, string.Join(" ", cells)));
            }
        }

        static string Tool()
        {
            // canBuild 1 to 3 maps to blocks 0 to 2, and 4 to 6 maps to the three markers. For
            // example, canBuild 5 gives block 4, which prints "start marker".
            int block = editor.canBuild - 1;
            if (editor.canBuild == 0) return "none";
            if (block >= 3) return new[] { "theme marker", "start marker", "filter marker" }[block - 3];
            // placementIndex 0 is the erase tool for the current block.
            if (editor.placementIndex == 0) return "erase " + BlockNames[block];
            Catalog.Entry e = Catalog.Find((Catalog.Block)block, editor.placementIndex);
            // The catalog name is added only when Find knows the id, and args only when they
            // differ from "n".
            return "place " + BlockNames[block] + " " + editor.placementIndex + (e != null ? " " + e.Name : "") + (editor.placementArgs != "n" ? " (" + editor.placementArgs + ")" : "");
        }

        static string Cell(dataCapsule c)
        {
            // A cell without an enemy shows just its ground id.
            if (c.enemyID == 0) return c.ID.ToString();
            // "n", "Nan" and the empty string all count as no settings. For example, a turret on
            // ground 1 prints "1:64:nt_1_5".
            bool settings = c.enemyArgs != "n" && c.enemyArgs != "Nan" && c.enemyArgs != "";
            return c.ID + ":" + c.enemyID + (settings ? ":" + c.enemyArgs : "");
        }

        internal static string Format(string format, params object[] args)
        {
            // The invariant culture keeps a '.' decimal point in the text whatever the device
            // locale is.
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }

    /// <summary>
    /// Names the buttons the editor makes at run time, so that show lists them and click reaches
    /// them: "Block:group" in the selection menu (labelled with the first option, "+n" for more),
    /// the multi-selection choices labelled with their option, custom themes "Theme:CustomN".
    /// </summary>
    public class EditorButtonNames : MonoBehaviour
    {
        public EditorSelectionMenu menu;
        public InternalSelection choices;

        /// <summary>
        /// The buttons are renamed every frame after all Updates have run, so buttons the menu
        /// rebuilt in this frame already carry their names.
        /// </summary>
        void LateUpdate()
        {
            Transform[] blocks = { menu.groundSetup.block, menu.enemySetup.block, menu.itemSetup.block };
            EditorSelectionMenu.ButtonCapsule[] options = { menu.groundOptions, menu.enemyOptions, menu.itemOptions };
            for (int b = 0; b < 3; b++)
                foreach (ButtonHolder holder in blocks[b].GetComponentsInChildren<ButtonHolder>())
                {
                    // buttonID 0 marks the block's erase button.
                    if (holder.buttonID == 0)
                    {
                        holder.name = EditorScene.BlockNames[b] + ":erase";
                        continue;
                    }
                    // buttonID - 1 indexes the capsules Options built. The first option names the
                    // group, and the rest are counted: the obstacles capsule is labelled "Block
                    // +33".
                    EditorSelectionMenu.ButtonCapsule.Selection[] s = options[b].capsules[holder.buttonID - 1].selections;
                    holder.name = EditorScene.BlockNames[b] + ":" + Catalog.Find((Catalog.Block)b, s[0].ID).Group;
                    Label(holder, s[0].icon.name + (s.Length > 1 ? " +" + (s.Length - 1) : ""));
                }
            foreach (GameObject choice in choices.buttons)
                if (choice.activeInHierarchy) Label(choice.GetComponent<ButtonHolder>(), choice.GetComponent<ButtonHolder>().optionalImage.sprite.name);
            for (int i = 0; i < EditorThemeSettings.Buttons.Count; i++)
                if (EditorThemeSettings.Buttons[i] != null) EditorThemeSettings.Buttons[i].name = "Theme:Custom" + (i + 1);
        }

        static void Label(ButtonHolder holder, string text)
        {
            // Writes to the first Text found under the button, which Ui.Button's label is expected
            // to be.
            holder.GetComponentInChildren<Text>().text = text;
        }
    }
}
