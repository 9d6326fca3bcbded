/*
 * Drives the player from text commands. The constructor sets the data folder, registers the three
 * scene builders by index, loads the menu and runs a frame. Execute splits a line into a command
 * word and its remainder and dispatches it. Most handlers act on UI located by Find or on Player
 * input, then advance frames through Frames so results are visible to the next command. Handler
 * exceptions are logged through Send rather than stopping the shell. Show prints the visible UI
 * tree of the active scene, then any open file dialog and the scene's own extra lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The player's part: registers the scenes, loads the menu and runs the typed commands.
    /// </summary>
    public class Shell
    {
        /// <summary>
        /// Indexes match the RegisterScene numbers, and Show uses them to name the scene.
        /// </summary>
        public static readonly string[] SceneNames = { "menu", "game", "editor" };

        public bool Quit { get; private set; }

        public Shell(string dataFolder)
        {
            Player.SetDataPath(dataFolder);
            Player.RegisterScene(0, MenuScene.Build);
            Player.RegisterScene(1, GameScene.Build);
            Player.RegisterScene(2, EditorScene.Build);
            Player.Load(0);
            // As in Frames, the freshly loaded menu gets a frame before the first command runs.
            Player.RunFrame();
        }

        /// <summary>
        /// Runs one command line and returns what it prints.
        /// </summary>
        public string Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank or all-space line prints nothing and runs no frame.
            if (words.Length == 0) return "";
            // rest is everything after the command word, trimmed, or empty when only the command
            // was typed.
            string rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                // The command word is matched case-sensitively, so "Click" falls through to the
                // unknown-command message.
                switch (words[0])
                {
                    case "show": return Show();
                    case "click": return Click(rest);
                    case "type": return Type(rest);
                    case "slide": return Slide(rest);
                    case "hold": return Hold(rest);
                    case "tap": return Tap(rest);
                    case "drag": return Drag(rest);
                    case "key": return Key(rest);
                    case "axis": return Axis(rest);
                    case "wait": return Wait(Number(rest));
                    case "pick": return FileBrowser.Pick(rest) ? Frames(1) : "no such file or folder for this dialog: " + rest;
                    case "cancel":
                        FileBrowser.Cancel();
                        return Frames(1);
                    case "quit":
                        Quit = true;
                        return "";
                    default: return "unknown command: " + words[0] + " (show, click, type, slide, hold, tap, drag, key, axis, wait, pick, cancel, quit)";
                }
            }
            catch (FormatException)
            {
                return "bad arguments: " + line;
            }
        }

        /// <summary>
        /// Invariant culture makes "0.5" mean one half whatever the machine's locale.
        /// </summary>
        static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

        // Runs frames; a scene loaded meanwhile gets one more, so that its objects have started.
        static string Frames(int count)
        {
            int scene = Player.SceneIndex;
            for (int i = 0; i < count; i++) Player.RunFrame();
            // For example, a click that loads the game scene runs its one frame, sees the index
            // change, and runs a second.
            if (Player.SceneIndex != scene) Player.RunFrame();
            return "";
        }

        // A UI event's handler that throws is reported, as the engine's event system does.
        static void Send(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                // The failure is logged and the command still goes on to run its frames.
                Debug.LogException(e);
            }
        }

        static string Wait(float seconds)
        {
            // Seconds are turned into frames by dividing by the fixed frame time and rounding,
            // with at least one frame. With a step of 0.02, wait 1 runs 50 frames and wait 0 runs
            // 1.
            return Frames(Math.Max(1, (int)Math.Round(seconds / Time.fixedFrameTime)));
        }

        // Active UI in screen order: first the one named so, then one whose label reads so.
        static T Find<T>(string name) where T : Component
        {
            List<T> all = new List<T>();
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                all.AddRange(root.GetComponentsInChildren<T>());
            // There are three passes, and each one must fail before the next is tried: an exact
            // name anywhere beats an earlier label match, and a case-insensitive name comes last.
            // Within a pass, the order is roots first, then depth-first.
            foreach (T c in all)
                if (c.name == name) return c;
            foreach (T c in all)
                foreach (Text t in c.GetComponentsInChildren<Text>())
                    if (t.text == name) return c;
            foreach (T c in all)
                if (string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }

        static string Click(string name)
        {
            Button button = Find<Button>(name);
            // A missing or disabled button returns a message without running a frame.
            if (button == null || !button.interactable) return "no button " + name;
            Send(button.onClick.Invoke);
            return Frames(1);
        }

        static string Type(string rest)
        {
            // Only the first space splits, so "type PlayerName Ann Lee" sets the text "Ann Lee",
            // and "type PlayerName" sets an empty text.
            string[] parts = rest.Split(new[] { ' ' }, 2);
            InputField field = Find<InputField>(parts[0]);
            if (field == null) return "no field " + parts[0];
            string text = parts.Length > 1 ? parts[1] : "";
            Send(() =>
            {
                field.text = text;
                // Setting the text and then invoking onEndEdit with it mimics finishing an edit,
                // so listeners such as SetName run.
                field.onEndEdit.Invoke(text);
            });
            return Frames(1);
        }

        static string Slide(string rest)
        {
            string[] parts = rest.Split(' ');
            Slider slider = Find<Slider>(parts[0]);
            if (slider == null) return "no slider " + parts[0];
            // The second word must be a number, as in "slide Sensibility 2.5".
            float value = Number(parts[1]);
            Send(() => slider.value = value);
            return Frames(1);
        }

        static string Hold(string rest)
        {
            string[] parts = rest.Split(' ');
            Transform target = Find<Transform>(parts[0]);
            if (target == null) return "no object " + parts[0];
            PointerEventData data = new PointerEventData();
            float seconds = Number(parts[1]);
            // Every pointer-down handler on the target gets the same event data, then Wait runs
            // the held frames, and every pointer-up handler follows. The output of Wait is
            // discarded.
            foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) Send(() => h.OnPointerDown(data));
            Wait(seconds);
            foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) Send(() => h.OnPointerUp(data));
            return Frames(1);
        }

        static string Tap(string rest)
        {
            // With no arguments the tap lands at the screen centre, and otherwise at the given
            // pixel x and y.
            Vector3 point = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            if (rest.Length > 0)
            {
                string[] parts = rest.Split(' ');
                point = new Vector3(Number(parts[0]), Number(parts[1]), 0);
            }
            Player.SetMouse(true, point);
            // The button is held for exactly one frame, released, and then one more frame runs.
            Player.RunFrame();
            Player.SetMouse(false);
            return Frames(1);
        }

        static string Drag(string rest)
        {
            // Mouse X is set only for the single frame in which the button is held, then reset to
            // 0.
            Player.SetAxis("Mouse X", Number(rest));
            Player.SetMouse(true);
            Player.RunFrame();
            Player.SetAxis("Mouse X", 0);
            Player.SetMouse(false);
            return Frames(1);
        }

        static string Key(string rest)
        {
            KeyCode key;
            // Parsing ignores case, so "escape" and "Escape" both name KeyCode.Escape; an unknown
            // name runs no frame.
            if (!Enum.TryParse(rest, true, out key)) return "no key " + rest;
            Player.PressKey(key);
            return Frames(1);
        }

        static string Axis(string rest)
        {
            string[] parts = rest.Split(' ');
            // Unlike Drag, the axis value is left in place after the frame.
            Player.SetAxis(parts[0], Number(parts[1]));
            return Frames(1);
        }

        public static string Show()
        {
            StringBuilder screen = new StringBuilder();
            int scene = Player.SceneIndex;
            // An index outside the known names, such as -1, is printed as a number.
            screen.AppendLine("scene: " + (scene >= 0 && scene < SceneNames.Length ? SceneNames[scene] : scene.ToString()));
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                ShowUi(root.transform, 0, screen);
            if (FileBrowser.IsOpen)
                screen.AppendLine(string.Format("dialog \"{0}\" ({1}), filter: {2}", FileBrowser.Title, FileBrowser.IsSaveDialog ? "save" : "load", FileBrowser.FilterText));
            if (scene == 0) MenuScene.Show(screen);
            if (scene == 1) GameScene.Show(screen);
            if (scene == 2) EditorScene.Show(screen);
            // TrimEnd drops the newline left by the last AppendLine.
            return screen.ToString().TrimEnd();
        }

        static void ShowUi(Transform t, int depth, StringBuilder screen)
        {
            // A hidden object ends the walk there, so none of its children are printed.
            if (!t.gameObject.activeSelf) return;
            // An animated panel (the game's result) is out of view while its start clip holds it.
            Animator clip = t.GetComponent<Animator>();
            if (clip != null && clip.stateName == "UI_Start") return;
            string indent = new string(' ', depth * 2);
            // Objects without a RectTransform, such as the cubes, print nothing, but their
            // children are still walked at the same depth.
            if (t is RectTransform rect)
            {
                Button button = t.GetComponent<Button>();
                InputField field = t.GetComponent<InputField>();
                Slider slider = t.GetComponent<Slider>();
                Text text = t.GetComponent<Text>();
                // Rounded to tenths; adding 0 turns a negative zero into 0.
                Vector2 p = new Vector2((float)Math.Round(rect.anchoredPosition.x, 1) + 0f, (float)Math.Round(rect.anchoredPosition.y, 1) + 0f);
                // A zero position is omitted, and otherwise one decimal is kept: (12.34, -5)
                // prints " at (12.3, -5)".
                string at = p == Vector2.zero ? "" : string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#})", p.x, p.y);
                if (button != null)
                {
                    StringBuilder labels = new StringBuilder();
                    foreach (Text label in t.GetComponentsInChildren<Text>())
                        if (label.text.Length > 0) labels.Append(" \"").Append(OneLine(label.text)).Append('"');
                    List<string> icons = new List<string>();
                    foreach (Image icon in t.GetComponentsInChildren<Image>())
                        if (icon.transform != t && icon.transform.childCount == 0) icons.Add(icon.name);
                    screen.AppendLine(indent + "button " + t.name + labels + (button.interactable ? "" : " (disabled)") + at + (icons.Count > 0 ? " [" + string.Join(" ", icons) + "]" : ""));
                    // A button, field, slider or text ends the walk at that object, and that is
                    // the precedence order when one object has several of them.
                    return;
                }
                if (field != null)
                {
                    screen.AppendLine(indent + "field " + t.name + ": \"" + field.text + "\"");
                    return;
                }
                if (slider != null)
                {
                    screen.AppendLine(indent + "slider " + t.name + ": " + slider.value.ToString("0.###", CultureInfo.InvariantCulture));
                    return;
                }
                if (text != null)
                {
                    screen.AppendLine(indent + "text " + t.name + ": \"" + OneLine(text.text) + "\"" + at);
                    return;
                }
                if (t.GetComponent<Image>() != null)
                {
                    // An Image with no children is listed as an image; one with children becomes a
                    // panel, and its children are indented one level deeper.
                    if (t.childCount == 0)
                    {
                        screen.AppendLine(indent + "image " + t.name);
                        return;
                    }
                    screen.AppendLine(indent + "panel " + t.name + at);
                    depth++;
                }
            }
            foreach (Transform child in t) ShowUi(child, depth, screen);
        }

        static string OneLine(string text)
        {
            string line = text.Replace("\r", "").Replace("\n", " | ");
            // Line breaks become " | ", and anything past 160 characters is cut and marked with
            // "...".
            return line.Length > 160 ? line.Substring(0, 160) + "..." : line;
        }
    }
}
