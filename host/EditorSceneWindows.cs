/*
 * Builds the editor's windows for Build. Each builder creates its panels, most of them hidden
 * until opened. It adds the managing component to one of them, fills that component's fields with
 * the new UI, routes buttons, sliders and fields to its methods, and returns it for the editor to
 * store. Loop indexes are copied into a local before a lambda uses them, so each button keeps its
 * own value. The effect editors share no base type, so EffectUi links them by method and field
 * name through reflection.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The editor's windows: theme marker (built-in themes, design options, custom themes from
    /// eight textures), filter marker with each effect's editor, level settings, object settings.
    /// </summary>
    public static partial class EditorScene
    {
        static EditorThemeSettings ThemeWindows(RectTransform canvas, Transform prefabs, LevelDecompiler ld)
        {
            // Three panels work together here: the theme window, the theme list, and the texture
            // window for custom themes.
            RectTransform window = Ui.Panel("ThemeWindow", canvas, false);
            EditorThemeSettings ets = window.gameObject.AddComponent<EditorThemeSettings>();
            ets.editorCore = editor;
            ets.effectWindow = window.gameObject;
            ets.themeIndicator = Ui.Icon("ThemeIcon", window);
            ets.themes = new EditorThemeSettings.ThemeOptions[Themes.Names.Length];
            for (int i = 0; i < ets.themes.Length; i++)
                ets.themes[i] = new EditorThemeSettings.ThemeOptions { name = Themes.Names[i], indicator = new Sprite { name = Themes.Names[i] } };
            Ui.Button("ChooseTheme", window, ets.SetTheme);

            LevelDesignEditor designs = window.gameObject.AddComponent<LevelDesignEditor>();
            ets.designEditor = designs;
            // One DesignSettings per design type. Every option is allowed in every theme, and
            // DesignID counts from 1, so no option uses 0.
            designs.settings = new DesignSettings[Themes.DesignNames.Length];
            int[] allThemes = new int[Themes.Names.Length];
            for (int i = 0; i < allThemes.Length; i++) allThemes[i] = i;
            for (int type = 0; type < designs.settings.Length; type++)
            {
                string[] names = Themes.DesignNames[type];
                designs.settings[type] = new DesignSettings { options = new DesignCapsule[names.Length] };
                for (int i = 0; i < names.Length; i++)
                    designs.settings[type].options[i] = new DesignCapsule { allowedThemes = allThemes, DesignID = (byte)(i + 1), capsuleName = names[i] };
                // option copies type so each design type button selects its own type. The button
                // label joins the option names with "/".
                int option = type;
                Ui.Button("DesignType" + type, window, () => designs.SelectOpion(option), string.Join("/", names));
            }
            designs.optionList = Ui.Rect("DesignOptions", window).gameObject;
            // The template lives under the prefabs holder and already has its selector wired to
            // click, so copies of it inherit both.
            Button reference = Ui.Button("DesignOption", prefabs, null, "");
            DesignSelectorButtonManager selector = reference.gameObject.AddComponent<DesignSelectorButtonManager>();
            selector.editorCore = editor;
            selector.optionName = reference.GetComponentInChildren<Text>(true);
            reference.onClick.AddListener(selector.Select);
            designs.buttonReference = reference.gameObject;

            // Hue runs from 0 to 6, saturation and intensity from 0 to 1, and intensity starts at
            // 1.
            Ui.Slider("TintHue", window, 0, 6, ets.SetColor);
            Ui.Slider("TintSaturation", window, 0, 1, ets.SetSaturation);
            Ui.Slider("TintIntensity", window, 0, 1, ets.SetIntensity).value = 1;
            Ui.Button("ApplyTint", window, ets.evaluateGrayScale);
            ets.deleteButton = Ui.Button("DeleteTheme", window, ets.Delete).gameObject;
            Ui.Button("CloseTheme", window, ets.Close);

            RectTransform list = Ui.Panel("ThemeList", canvas, false);
            ets.themeWindow = list.gameObject;
            for (int i = 0; i < Themes.Names.Length; i++)
            {
                int theme = i;
                Ui.Button("Theme:" + Themes.Names[i], list, () => ets.ChangeTheme(theme));
            }
            ets.CustomThemeButton = Ui.Button("NewCustomTheme", list, ets.setEditWindow).gameObject;
            ets.Content = Ui.Rect("CustomThemes", list);
            // Base is the template for custom theme buttons placed in Content, each with a Preview
            // icon.
            Button custom = Ui.Button("CustomTheme", prefabs, null);
            Ui.Icon("Preview", custom.transform);
            ets.Base = custom.gameObject;

            RectTransform textures = Ui.Panel("TextureWindow", canvas, false);
            ets.EditWindow = textures.gameObject;
            // One button per material name. Clicking one passes its slot index to ld.LoadTexture,
            // and Images keeps the preview icons in the same order.
            ets.Images = new Image[Themes.MaterialNames.Length];
            for (int i = 0; i < ets.Images.Length; i++)
            {
                int slot = i;
                ets.Images[i] = Ui.Icon("Preview", Ui.Button("Texture:" + Themes.MaterialNames[i], textures, () => ld.LoadTexture(slot)).transform);
            }
            Ui.Button("CloseTextures", textures, ets.closeEdit);
            return ets;
        }

        static EditorFilterSettings FilterWindows(RectTransform canvas)
        {
            RectTransform window = Ui.Panel("FilterWindow", canvas, false);
            GameObject host = window.gameObject;
            // All effect editors are added to this same host object, beside EditorFilterSettings.
            EditorFilterSettings filters = host.AddComponent<EditorFilterSettings>();
            filters.editorCore = editor;
            filters.effectWindow = host;

            GrayScaleEditor gray = host.AddComponent<GrayScaleEditor>();
            EffectUi g = new EffectUi("Gray", window, gray, filters);
            // The chained assignment gives the filter settings and the effect editor the same
            // indicator image.
            filters.grayScaleIndicator = gray.grayScaleIndicator = g.Open(window, "GrayScale", gray.Edit);
            // Colour ranges are 0 to 360 and the others 0 to 100. Each value gets a field and a
            // slider, both sent to the same setter name, once for string input and once for float
            // input.
            gray.grayScaleColorSliderS = g.Value("GrayColorStart", false, 360, gray.SetColorGS, gray.SetColorGS, out gray.grayScaleColorFieldS);
            gray.grayScaleSaturationSliderS = g.Value("GraySaturationStart", false, 100, gray.SetSaturationGS, gray.SetSaturationGS, out gray.grayScaleSaturationFieldS);
            gray.grayScaleIntensitySliderS = g.Value("GrayIntensityStart", false, 100, gray.SetIntensityGS, gray.SetIntensityGS, out gray.grayScaleIntensityFieldS);
            gray.grayScaleColorSliderE = g.Value("GrayColorEnd", true, 360, gray.SetColorGE, gray.SetColorGE, out gray.grayScaleColorFieldE);
            gray.grayScaleSaturationSliderE = g.Value("GraySaturationEnd", true, 100, gray.SetSaturationGE, gray.SetSaturationGE, out gray.grayScaleSaturationFieldE);
            gray.grayScaleIntensitySliderE = g.Value("GrayIntensityEnd", true, 100, gray.SetIntensityGE, gray.SetIntensityGE, out gray.grayScaleIntensityFieldE);

            // Chromatic has only its indicator icon, with no editor window or button.
            filters.chromaticIndicator = Ui.Icon("Chromatic", window);

            NegativeEditor negative = host.AddComponent<NegativeEditor>();
            EffectUi n = new EffectUi("Negative", window, negative, filters);
            filters.negativeIndicator = negative.negativeIndicator = n.Open(window, "Negative", negative.Edit);
            negative.intensitySliderS = n.Value("NegativeStart", false, 100, negative.SetIntensityGS, negative.SetIntensityGS, out negative.intensityFieldS);
            negative.intensitySliderE = n.Value("NegativeEnd", true, 100, negative.SetIntensityGE, negative.SetIntensityGE, out negative.intensityFieldE);

            ScanLinesEditor lines = host.AddComponent<ScanLinesEditor>();
            EffectUi l = new EffectUi("Lines", window, lines, filters);
            filters.linesIndicator = lines.scanLinesIndicator = l.Open(window, "ScanLines", lines.Edit);
            lines.intensitySliderS = l.Value("LinesStart", false, 100, lines.SetIntensityGS, lines.SetIntensityGS, out lines.intensityFieldS);
            lines.intensitySliderE = l.Value("LinesEnd", true, 100, lines.SetIntensityGE, lines.SetIntensityGE, out lines.intensityFieldE);

            GlitchEditor glitch = host.AddComponent<GlitchEditor>();
            EffectUi a = new EffectUi("Glitch", window, glitch, filters);
            filters.glitchIndicator = glitch.glitchIndicator = a.Open(window, "Glitch", glitch.Edit);
            glitch.intensitySliderS = a.Value("GlitchStart", false, 100, glitch.SetIntensityGS, glitch.SetIntensityGS, out glitch.intensityFieldS);
            glitch.intensitySliderE = a.Value("GlitchEnd", true, 100, glitch.SetIntensityGE, glitch.SetIntensityGE, out glitch.intensityFieldE);

            HueShiftEditor hue = host.AddComponent<HueShiftEditor>();
            EffectUi h = new EffectUi("Hue", window, hue, filters);
            filters.hueShiftIndicator = hue.hueShiftIndicator = h.Open(window, "HueShift", hue.Edit);
            hue.shiftSliderS = h.Value("HueStart", false, 360, hue.SetShiftGS, hue.SetShiftGS, out hue.shiftFieldS);
            hue.shiftSliderE = h.Value("HueEnd", true, 360, hue.SetShiftGE, hue.SetShiftGE, out hue.shiftFieldE);

            EditorTwist twist = host.AddComponent<EditorTwist>();
            twist.filterEditor = filters;
            // Twist has no EffectUi window. Its one button's Image is the indicator the filter
            // settings use.
            filters.Twist = twist.Twist = Ui.Button("Twist", window, twist.Edit).GetComponent<Image>();

            filters.deleteButton = Ui.Button("DeleteFilter", window, filters.Delete).gameObject;
            Ui.Button("CloseFilter", window, filters.Close);
            return filters;
        }

        /// <summary>
        /// One effect's editor window: a start page and an end page (Switch flips them, the page
        /// label names the one shown), the end position, Remove and Done.
        /// </summary>
        class EffectUi
        {
            public readonly GameObject window, start, end;
            public readonly Text page;
            public readonly InputField endPos;

            // The effect editors hold these parts and methods under the same names but share no
            // base class: they are joined by name.
            public EffectUi(string prefix, Transform parent, MonoBehaviour effect, EditorFilterSettings filters)
            {
                RectTransform panel = Ui.Panel(prefix + "Editor", parent, false);
                window = panel.gameObject;
                page = Ui.Label(prefix + "Page", panel, "Start");
                start = Ui.Panel(prefix + "StartValues", panel).gameObject;
                // The window opens on the start page. The end page starts hidden and the page
                // label reads "Start".
                end = Ui.Panel(prefix + "EndValues", panel, false).gameObject;
                // CreateDelegate binds by method name and throws when the effect has no matching
                // method, so a missing method stops Build here.
                Ui.Button(prefix + "Switch", panel, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), effect, "Switch"));
                endPos = Ui.Field(prefix + "EndPos", panel, (UnityAction<string>)Delegate.CreateDelegate(typeof(UnityAction<string>), effect, "SetEndPos"));
                Ui.Button(prefix + "Remove", panel, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), effect, "Remove"));
                Ui.Button(prefix + "Done", panel, () => window.SetActive(false));
                // Pairs of a field name and the value to put in it. Type.GetField only finds
                // public fields, so each name must be a public field of the effect's type.
                object[] parts = { "filterEditor", filters, "editorWindow", window, "optionA", start, "optionB", end, "optionIndicator", page, "endPos", endPos };
                for (int i = 0; i < parts.Length; i += 2)
                    effect.GetType().GetField((string)parts[i]).SetValue(effect, parts[i + 1]);
            }

            // The filter window's button for this effect: it opens this window; its image is the
            // effect's on/off indicator.
            public Image Open(Transform filterWindow, string name, UnityAction edit)
            {
                // Showing the window comes before edit, so edit runs with the window already
                // active.
                return Ui.Button(name, filterWindow, () => { window.SetActive(true); edit(); }).GetComponent<Image>();
            }

            public Slider Value(string name, bool atEnd, float max, UnityAction<float> slide, UnityAction<string> type, out InputField field)
            {
                // atEnd picks the end page. The field is created before the slider on the same
                // page.
                Transform values = (atEnd ? end : start).transform;
                field = Ui.Field(name + "Field", values, type);
                return Ui.Slider(name, values, 0, max, slide);
            }
        }

        static LevelSettingsManager SettingsWindow(RectTransform canvas, LevelDecompiler ld, EditorCameraManager cameraManager)
        {
            RectTransform window = Ui.Panel("SettingsWindow", canvas, false);
            LevelSettingsManager settings = window.gameObject.AddComponent<LevelSettingsManager>();
            settings.editor = editor;
            settings.ets = editor.themeEditor;
            settings.mainWindow = window.gameObject;
            string[] header = editor.levelSettings;
            // Element 1 of the header fills the name field and element 4 fills the speed field.
            settings.levelName = Ui.Field("LevelName", window, settings.SetName, header[1]);
            settings.levelSpeed = Ui.Field("LevelSpeed", window, settings.SetLevelSpeed, header[4]);
            settings.speedSlider = Ui.Slider("SpeedSlider", window, 6, 12.5f, null);
            // The slider value is set before the listener is added, so loading the header speed
            // does not call SetLevelSpeed. A non-numeric element 4 makes float.Parse throw.
            settings.speedSlider.value = float.Parse(header[4], CultureInfo.InvariantCulture);
            settings.speedSlider.onValueChanged.AddListener(settings.SetLevelSpeed);
            Ui.Field("LevelPassword", window, settings.SetPassword);
            // The portal check mark is shared by the editor and the settings manager.
            editor.checkMark = settings.portalCheckmark = Toggle("UsePortal", window, editor.UsePortal, "Start portal");
            editor.checkMark2 = Toggle("UseWudi", window, editor.UseWudi, "Invincible");
            editor.checkMark4 = Toggle("UseShadow", window, editor.UseShadow, "Shadow");
            editor.checkMark3 = Toggle("UseWangge", window, editor.UseWangge, "Grid");
            Ui.Button("LoadMusic", window, ld.LoadMusic);
            Ui.Button("BaseTheme", window, settings.SetTheme);
            Ui.Field("StartPosition", window, editor.SetStartPos);
            // Like the toolbar's play buttons, this stores the camera position before starting the
            // game.
            Ui.Button("PlaySaved", window, () => { cameraManager.SavePos(); settings.LoadGame(); });
            Ui.Button("CloseSettings", window, () => settings.ShowWindow(false));
            return settings;
        }

        static CustomObjManager ObjectEditors(RectTransform canvas)
        {
            RectTransform objects = Ui.Rect("Objects", canvas);
            GameObject host = objects.gameObject;
            // One host object carries every object editor component, and each editor gets its own
            // hidden panel. panel is reused for each editor in turn.
            CustomObjManager manager = host.AddComponent<CustomObjManager>();

            TurretEditor turret = manager.turretEditor = host.AddComponent<TurretEditor>();
            Transform panel = Ui.Panel("TurretEditor", objects, false);
            turret.panel = panel.gameObject;
            // The returned check objects are stored in the editors' QM fields.
            turret.inverseQM = Toggle("TurretInverse", panel, turret.ToogleInverseState, "Inverse");
            turret.activeQM = Toggle("TurretActive", panel, turret.ToogleActiveState, "Active");
            turret.groupEditor = Ui.Field("TurretGroup", panel, turret.SetGroup);
            turret.offsetEditor = Ui.Field("TurretRange", panel, turret.SetTriggerRange);
            Ui.Button("TurretSave", panel, turret.SaveData);

            ButtonEditor plate = manager.buttonEditor = host.AddComponent<ButtonEditor>();
            panel = Ui.Panel("PlateEditor", objects, false);
            plate.panel = panel.gameObject;
            plate.visualQM = Toggle("PlateVisual", panel, plate.ToogleVisual, "Other look");
            plate.activeQM = Toggle("PlateActive", panel, plate.ToogleActive, "Active");
            plate.groupEditor = Ui.Field("PlateGroup", panel, plate.SetGroup);
            Ui.Button("PlateSave", panel, plate.SaveData);

            LaserBlockEditor laser = manager.laserBlockEditor = host.AddComponent<LaserBlockEditor>();
            panel = Ui.Panel("LaserEditor", objects, false);
            laser.panel = panel.gameObject;
            string[] sides = { "LaserLeft", "LaserRight", "LaserFront" };
            for (int i = 0; i < sides.Length; i++)
            {
                int side = i;
                // side copies i, so the three buttons pass 0, 1 and 2 in the order of sides.
                Ui.Button(sides[i], panel, () => laser.EditDirection(side));
            }
            // The channel subpanel starts hidden and holds the label, toggles and group field. The
            // Save button sits on the main laser panel instead.
            RectTransform channel = Ui.Panel("LaserChannel", panel, false);
            laser.groupPanel = channel.gameObject;
            laser.label = Ui.Label("LaserChannelName", channel);
            laser.typeQM = Toggle("LaserType", channel, laser.ToogleType, "Other type");
            laser.activeQM = Toggle("LaserActive", channel, laser.ToogleActive, "Active");
            laser.groupEditor = Ui.Field("LaserGroup", channel, laser.SetGroup);
            Ui.Button("LaserSave", panel, laser.SaveData);

            DoorEditor door = manager.doorEditor = host.AddComponent<DoorEditor>();
            panel = Ui.Panel("DoorEditor", objects, false);
            door.panel = panel.gameObject;
            door.activeQM = Toggle("DoorActive", panel, door.ToogleActive, "Active");
            door.groupEditor = Ui.Field("DoorGroup", panel, door.SetGroup);
            Ui.Button("DoorSave", panel, door.SaveData);

            TvEditor tv = manager.tvEditor = host.AddComponent<TvEditor>();
            panel = Ui.Panel("TvEditor", objects, false);
            tv.panel = panel.gameObject;
            tv.activeQM = Toggle("TvActive", panel, tv.ToogleActive, "Active");
            tv.groupEditor = Ui.Field("TvGroup", panel, tv.SetGroup);
            Ui.Button("TvSave", panel, tv.SaveData);

            QxEditor tilt = manager.qxEditor = host.AddComponent<QxEditor>();
            panel = Ui.Panel("TiltEditor", objects, false);
            tilt.panel = panel.gameObject;
            tilt.degEditor = Ui.Field("TiltDegrees", panel, tilt.SetData);
            // The tilt editor has only the degrees field and Save, with no toggles.
            Ui.Button("TiltSave", panel, tilt.SaveData);
            return manager;
        }
    }
}
