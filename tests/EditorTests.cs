/*
 * Drives the level editor end to end through a Session that runs text commands (click, tap, type,
 * slide, pick, hold, axis, wait), then checks the text dump from Show(), the level files on disk
 * or objects in the scene. Most tests start from New, which opens an empty level from the menu; a
 * few first write a level or a fanmade file and then open it through the menu. In the dump each
 * row lists lanes 0 to 4 left to right, and Tap turns a lane and row into the screen point of that
 * cell. Every Session is disposed by its using block, and the one test that switches the culture
 * restores it in a finally.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GlobalValues;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EditorTests
    {
        // A tap on a cell while the view is at row 0.
        static string Tap(int lane, int row) { return "tap " + (640 + lane) + " " + (360 + row); }

        // The menu's New opens an empty level in the editor; then the commands run.
        static Session New(params string[] commands)
        {
            Session s = new Session();
            // The wait comes before the given commands so that they act on the opened editor; the
            // Session is returned open, so the caller must dispose it.
            s.Run("click New", "wait 0.1");
            s.Run(commands);
            return s;
        }

        // Save and exit: a level keeps its tiles, markers and settings through the menu.
        [Fact]
        public void StoredLevelOpensWithItsTilesMarkersAndSettings()
        {
            // Lanes 0 and 1 of row 0 get ground and lane 1 also gems, a theme marker on row 5 is
            // set to Lava, a filter on row 8 gets a negative effect ending at 30, and name, speed,
            // password and portal are set before SaveExit returns to the menu.
            using (Session s = New("click Ground:ground", Tap(0, 0), Tap(1, 0), "click Item:gems", Tap(1, 0),
                "click PlaceTheme", Tap(2, 5), "click ChooseTheme", "click Theme:Lava", "click CloseTheme",
                "click PlaceFilter", Tap(2, 8), "click Negative", "type NegativeEndPos 30", "click CloseFilter",
                "click Settings", "type LevelName Bridge", "type LevelSpeed 9", "type LevelPassword pw", "click UsePortal",
                "click SaveExit", "wait 0.1"))
            {
                // The menu lists the stored level as a cloned row button labelled with the level's
                // name, which the next click uses.
                Assert.Contains("button Row(Clone) \"Bridge\"", s.Show());
                // Opening it for editing asks for the password set above.
                s.Run("click Bridge", "click EditLevel", "type Password pw", "click EnterPassword", "wait 0.1", "click Settings");
                string screen = s.Show();
                // Lane 0 reads 1, the ground, and lane 1 reads 1:100, ground with the gems on it;
                // lanes 2 to 4 stay 0.
                Assert.Contains("row 0 (y 360): 1 1:100 0 0 0", screen);
                // The base theme is listed first as row -1, ahead of the placed marker.
                Assert.Contains("themes: row -1 Day [0:0]; row 5 Lava [0:0]", screen);
                Assert.Contains("filters: row 8 [negative]", screen);
                Assert.Contains("field LevelName: \"Bridge\"", screen);
                // The speed comes back with three decimals, 9 as "9.000".
                Assert.Contains("field LevelSpeed: \"9.000\"", screen);
                Assert.Contains("button UsePortal \"Start portal\" \"on\"", screen);
                // Reopening the filter marker and its negative effect shows the end position kept
                // through the save.
                s.Run("click CloseSettings", "click PlaceFilter", Tap(2, 8), "click Negative");
                Assert.Contains("field NegativeEndPos: \"30\"", s.Show());
            }
        }

        // A fanmade text level opens with its ids mapped, built-in ones and the tileIdMap's.
        [Fact]
        public void FanmadeLevelOpensWithItsTilesMapped()
        {
            using (Session s = new Session())
            {
                string file = Path.Combine(s.Data, "fan.txt");
                // Two lines of ids: the assertions below find the first line on row 2 and the
                // second on row 1, lane by lane.
                File.WriteAllText(file, "name=x\ndata=1,1,86,1,1,\n70,71,72,800,0");
                s.Run("click ImportFanmade", "pick " + file, "wait 0.1");
                string screen = s.Show();
                // Id 86 comes back as 1:100 and the 1s stay 1.
                Assert.Contains("row 2 (y 362): 1 1 1:100 1 1", screen);
                // Ids 70, 71, 72 and 800 come back as 4, 1:18, 1:102 and 1:191, and 0 stays empty.
                Assert.Contains("row 1 (y 361): 4 1:18 1:102 1:191 0", screen);
                // Id 800 places one ground and one obstacle model on its cell.
                int models = 0;
                // The editor's models sit at x equal to the lane and z equal to the row, so (3, 0,
                // 1) is lane 3 of row 1, where id 800 lies.
                foreach (Transform model in Object.FindObjectOfType<Editor1>().transform)
                    if (model.position == new Vector3(3, 0, 1)) models++;
                Assert.Equal(2, models);
            }
        }

        // Ground, enemies and items placed and erased; a second click on a capsule opens its choices.
        [Fact]
        public void PlacesAndErasesFromTheSelectionMenu()
        {
            // The second click on Enemy:obstacles opens its choices so that Wall can be picked;
            // crowns are then tapped on lane 1 and on lane 3, which has no ground.
            using (Session s = New("click Ground:ground", Tap(0, 0), Tap(1, 0), Tap(2, 0),
                "click Enemy:obstacles", "click Enemy:obstacles", "click Wall", Tap(0, 0),
                "click Item:crown", Tap(1, 0), Tap(3, 0)))
            {
                // Lane 0 holds the wall as 1:2 and lane 1 the crown as 1:102, while lane 3 stays
                // 0: an item is not placed where there is no ground.
                Assert.Contains("row 0 (y 360): 1:2 1:102 1 0 0", s.Show());
                // Erasing the enemy and the item leaves their ground, 1; ground erase then clears
                // lane 2, and lane 0, whose wall is already gone.
                s.Run("click Enemy:erase", Tap(0, 0), "click Item:erase", Tap(1, 0), "click Ground:erase", Tap(2, 0), Tap(0, 0));
                Assert.Contains("row 0 (y 360): 0 1 0 0 0", s.Show());
            }
        }

        [Fact]
        public void GemsStopAtThirtyAndCrownsAtThree()
        {
            List<string> commands = new List<string> { "click Ground:ground" };
            // Forty taps fill rows 0 to 7 with ground, lane i % 5 of row i / 5; for example i = 37
            // is lane 2 of row 7.
            for (int i = 0; i < 40; i++) commands.Add(Tap(i % 5, i / 5));
            commands.Add("click Item:gems");
            // 35 gem taps reach every cell of rows 0 to 6, five more than the 30 that are kept.
            for (int i = 0; i < 35; i++) commands.Add(Tap(i % 5, i / 5));
            commands.Add("click Item:crown");
            // Five crown taps on row 7, which has ground, against a limit of three.
            for (int lane = 0; lane < 5; lane++) commands.Add(Tap(lane, 7));
            using (Session s = New(commands.ToArray()))
                Assert.Contains("gems 30 of 30, crowns 3 of 3", s.Show());
        }

        // A theme marker gets a built-in theme and a design option, is opened again and deleted.
        [Fact]
        public void ThemeMarkerIsSetAndDeleted()
        {
            // DesignType1 and then Round blocks set one design option, which the dump shows as 1:2
            // beside the default 0:0.
            using (Session s = New("click PlaceTheme", Tap(0, 5), "click ChooseTheme", "click Theme:Ice", "click DesignType1", "click Round blocks", "click CloseTheme"))
            {
                Assert.Contains("themes: row -1 Day [0:0]; row 5 Ice [0:0 1:2]", s.Show());
                // A tap on the marker's cell reopens it, and DeleteTheme removes it.
                s.Run(Tap(0, 5), "click DeleteTheme");
                Assert.DoesNotContain("Ice", s.Show());
            }
        }

        // The effect editors set their values (clamped), removing the last effect deletes the filter.
        [Fact]
        public void FilterEffectsAreEditedAndTheLastRemovedDeletesTheFilter()
        {
            // The start field gets 400 and the end 999, both beyond their ranges; the effects are
            // added in the order gray, glitch, hue, negative, scan lines, twist.
            using (Session s = New("click PlaceFilter", Tap(0, 4),
                "click GrayScale", "type GrayColorStartField 400", "type GrayEndPos 999", "click GraySwitch", "slide GrayIntensityEnd 70", "click GrayDone",
                "click Glitch", "click GlitchDone", "click HueShift", "click HueDone", "click Negative", "click NegativeDone",
                "click ScanLines", "click LinesDone", "click Twist", "click CloseFilter"))
            {
                // The dump lists the effects in a fixed order, not in the order they were added.
                Assert.Contains("filters: row 4 [grayscale, negative, glitch, scan lines, hue shift, twist]", s.Show());
                s.Run(Tap(0, 4), "click GrayScale", "click GraySwitch");
                string screen = s.Show();
                // The typed 999 was clamped to 250, while the slider keeps its 70.
                Assert.Contains("field GrayEndPos: \"250\"", screen);
                Assert.Contains("slider GrayIntensityEnd: 70", screen);
                // GraySwitch flips which of the gray fields are on show; after one more click the
                // start field is seen, its 400 clamped to 360.
                s.Run("click GraySwitch");
                Assert.Contains("field GrayColorStartField: \"360\"", s.Show());
                // Clicking Twist again takes it off; after each Remove the marker is tapped again
                // before the next effect is opened.
                s.Run("click Twist", "click GrayRemove", Tap(0, 4), "click Glitch", "click GlitchRemove", Tap(0, 4), "click HueShift", "click HueRemove",
                    Tap(0, 4), "click Negative", "click NegativeRemove", Tap(0, 4), "click ScanLines");
                Assert.Contains("filters: row 4 [scan lines]", s.Show());
                // Removing scan lines, the last effect, deletes the whole filter marker.
                s.Run("click LinesRemove");
                Assert.Contains("filters: none", s.Show());
            }
        }

        // The start marker is set and moved; a second tap on it removes it.
        [Fact]
        public void StartMarkerIsMovedAndASecondTapRemovesIt()
        {
            // The second tap, on another row, moves the marker rather than adding a second one.
            using (Session s = New("click PlaceStart", Tap(0, 10), Tap(0, 12)))
            {
                // A marker on row 12 starts the level two rows earlier, at row 10.
                Assert.Contains("start: marker row 12, level starts at 10", s.Show());
                s.Run(Tap(0, 12));
                Assert.Contains("start: none", s.Show());
            }
        }

        // A second tap on an object opens its editor with its settings; the changed ones go to the cell.
        [Fact]
        public void ObjectEditorsSaveTheirSettingsToTheCell()
        {
            // Ground fills row 0 and lane 0 of row 1; each enemy is placed with one tap and its
            // editor opened with a second tap on the same cell.
            using (Session s = New("click Ground:ground", Tap(0, 0), Tap(1, 0), Tap(2, 0), Tap(3, 0), Tap(4, 0), Tap(0, 1),
                "click Enemy:turret", Tap(0, 0), Tap(0, 0)))
            {
                string screen = s.Show();
                // A fresh turret shows group 1 and range 5.
                Assert.Contains("field TurretGroup: \"1\"", screen);
                Assert.Contains("field TurretRange: \"5\"", screen);
                // Out-of-range input is changed when saved: the turret's range 50 is stored as 30
                // and the door's group 0 as 1, as the expected row 0 shows.
                s.Run("type TurretGroup 4", "click TurretActive", "type TurretRange 50", "click TurretSave",
                    "click Enemy:button", Tap(1, 0), Tap(1, 0), "click PlateVisual", "type PlateGroup 3", "click PlateSave",
                    "click Enemy:laser", Tap(2, 0), Tap(2, 0), "click LaserRight", "click LaserType", "type LaserGroup 2", "click LaserSave",
                    "click Enemy:door", Tap(3, 0), Tap(3, 0), "click DoorActive", "type DoorGroup 0", "click DoorSave",
                    "click Enemy:tv", Tap(4, 0), Tap(4, 0), "type TvGroup 5", "click TvSave",
                    "click Enemy:tilt", Tap(0, 1), Tap(0, 1), "type TiltDegrees 45", "click TiltSave");
                screen = s.Show();
                // The tilt stores its degrees right after its id, 1:242:45.
                Assert.Contains("row 1 (y 361): 1:242:45 0 0 0 0", screen);
                // Lane by lane: turret 1:64 with group 4 and range 30, plate 1:65 with group 3,
                // laser 1:66 whose middle part has group 2, door 1:67, and TV 1:224 with group 5.
                Assert.Contains("row 0 (y 360): 1:64:nf_4_30 1:65:bt_3 1:66:1_ta/2_tb/1_ta 1:67:1_f 1:224:5_t", screen);
            }
        }

        // A stored door, TV gate and tilt open their windows with the stored values.
        [Fact]
        public void ObjectEditorsShowTheStoredValues()
        {
            using (Session s = new Session())
            {
                // The cells are written in their stored form, with an n segment, so that the
                // editor must read back door group 4, TV group 7 and tilt 45.
                Levels.Save(Path.Combine(s.Levels, "level00000"), Levels.Header("Run"), Levels.Straight(10, (0, "1:67:n:4_f,1:224:n:7_f,1:242:n:45,1,1")));
                // Restart follows the write and comes before the menu is used, as in every test
                // here that writes a level with Levels.Save.
                s.Restart();
                s.Run("click Run", "click EditLevel", "wait 0.1", "click Enemy:door", Tap(0, 0), Tap(0, 0));
                string screen = s.Show();
                Assert.Contains("field DoorGroup: \"4\"", screen);
                // The line ends right after the label, so the door shows as off; removing \r makes
                // the check hold for either line ending.
                Assert.Contains("button DoorActive \"Active\"\n", screen.Replace("\r", ""));
                s.Run("click DoorActive");
                Assert.Contains("button DoorActive \"Active\" \"on\"", s.Show());
                s.Run("click DoorSave", "click Enemy:tv", Tap(1, 0), Tap(1, 0));
                screen = s.Show();
                Assert.Contains("field TvGroup: \"7\"", screen);
                Assert.Contains("button TvActive \"Active\"\n", screen.Replace("\r", ""));
                s.Run("click TvSave", "click Enemy:tilt", Tap(2, 0), Tap(2, 0));
                Assert.Contains("field TiltDegrees: \"45\"", s.Show());
            }
        }

        // Under a comma-decimal culture: the level's speed, a turret's range and a
        // filter's fractional end are read and written with a decimal point.
        [Fact]
        public void CommaDecimalCultureKeepsPointDecimals()
        {
            // Kept so that the finally block can put the thread's culture back whatever happens in
            // between.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                using (Session s = new Session())
                {
                    FilterCapsule filter = new FilterCapsule { Tile = 4 };
                    filter.SetGrayScale(12.5f, Color.red, Color.red);
                    filter.SetNegative(12.5f, 0.5f, 1);
                    // Written before the culture switch, so the file holds point decimals: speed
                    // 9.000, turret range 5 and filter ends at 12.5.
                    Levels.Save(Path.Combine(s.Levels, "level00000"), Levels.Header("Run", speed: "9.000"), Levels.Straight(10, (0, "1:64:n:nt_1_5,1,1,1,1")), filters: new[] { filter });
                    // In de-DE the point separates thousands, so "9.000" parsed by the current
                    // culture would give 9000 instead of 9.
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    // The restart comes after the switch, so all reading and writing below runs
                    // under de-DE.
                    s.Restart();
                    s.Run("click Run", "click EditLevel", "wait 0.1", "click Settings");
                    // The newline right after 9 rules out a longer value such as 9000.
                    Assert.Contains("slider SpeedSlider: 9\n", s.Show().Replace("\r", ""));
                    // 5.5 is typed with a point and must come back as 5.5 after a save and a
                    // reopen.
                    s.Run("click CloseSettings", "click Enemy:turret", Tap(0, 0), Tap(0, 0), "type TurretRange 5.5", "click TurretSave",
                        "click SaveExit", "wait 0.1", "click Run", "click EditLevel", "wait 0.1");
                    string screen = s.Show();
                    Assert.Contains("row 0 (y 360): 1:64:nt_1_5.5 1", screen);
                    // The filter with fractional ends still loads with both its effects.
                    Assert.Contains("filters: row 4 [grayscale, negative]", screen);
                }
            }
            finally
            {
                // Restores the culture even when an assertion fails, so later code on this thread
                // parses as before.
                CultureInfo.CurrentCulture = culture;
            }
        }

        // The speed stays within 6 to 12.5, the toggles show their state, the music goes into the file.
        [Fact]
        public void LevelSettingsClampTheSpeedAndStoreTheMusic()
        {
            // 20 is above the range, so the field shows 12.500.
            using (Session s = New("click Settings", "type LevelSpeed 20"))
            {
                string screen = s.Show();
                Assert.Contains("field LevelSpeed: \"12.500\"", screen);
                // The grid starts off; UseWangge below turns it on.
                Assert.Contains("grid off", screen);
                string music = Path.Combine(s.Data, "song.mp3");
                File.WriteAllText(music, "music-bytes");
                // 3 is below the range; then the three toggles, the music from the picked file and
                // Save follow.
                s.Run("type LevelSpeed 3", "click UseWudi", "click UseShadow", "click UseWangge", "click LoadMusic", "pick " + music, "click Save");
                screen = s.Show();
                Assert.Contains("field LevelSpeed: \"6.000\"", screen);
                Assert.Contains("slider SpeedSlider: 6", screen);
                Assert.Contains("button UseWudi \"Invincible\" \"on\"", screen);
                Assert.Contains("button UseShadow \"Shadow\" \"on\"", screen);
                Assert.Contains("button UseWangge \"Grid\" \"on\"", screen);
                Assert.Contains("grid on", screen);
                // The music file's bytes end up inside the level file itself, named level00000 for
                // this first level.
                Assert.Contains("music-bytes", Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(s.Levels, "level00000"))));
            }
        }

        // Save writes the level and stays; save and play opens the game with it.
        [Fact]
        public void SaveStaysAndSaveAndPlayOpensTheGame()
        {
            using (Session s = New("click Save"))
            {
                // Save writes level00000 and leaves the editor open as scene 2.
                Assert.True(File.Exists(Path.Combine(s.Levels, "level00000")));
                Assert.Equal(2, Player.SceneIndex);
                s.Run("click SavePlay");
                // SavePlay moves to scene 1, the game, with preview off.
                Assert.Equal(1, Player.SceneIndex);
                Assert.False(MainValues.preview);
            }
        }

        // Save and preview runs the level without collisions and the ball not drawn; back
        // in the editor, the settings' play button plays it with them.
        [Fact]
        public void PreviewRunsWithoutCollisionsAndPlayAfterItWithThem()
        {
            using (Session s = new Session())
            {
                // An obstacle on row 10 and a hole on row 12, both in lane 2, end a normal run.
                Levels.Save(Path.Combine(s.Levels, "level00000"), Levels.Header("Run"), Levels.Straight(30, (10, "1,1,1:1,1,1"), (12, "1,1,0,1,1")));
                s.Restart();
                // The preview passes both and wins within 6 s, with the ball not drawn.
                s.Run("click Run", "click EditLevel", "wait 0.1", "click SavePreview", "wait 0.1", "tap", "wait 6");
                Assert.True(MainValues.win);
                Assert.Contains("not drawn", s.Show());
                // After Quit back to the editor, PlaySaved runs the level normally, so the
                // obstacle on row 10 ends the run there.
                s.Run("click Quit", "wait 0.1", "click Settings", "click PlaySaved", "wait 0.1", "tap", "wait 3");
                Assert.True(MainValues.loose);
                Assert.InRange(MainValues.ball.position.z, 9.5f, 10.5f);
            }
        }

        // The view moves by the axis and the hold buttons, not below row 0, showing the theme there.
        [Fact]
        public void ViewMovesAndShowsTheThemeAtItsPosition()
        {
            // Night is the base theme and Desert starts at row 20; holding ScrollUp moves the view
            // to z 10, still short of row 20.
            using (Session s = New("click Settings", "click BaseTheme", "click ChooseTheme", "click Theme:Night", "click CloseTheme", "click CloseSettings",
                "click PlaceTheme", Tap(0, 20), "click ChooseTheme", "click Theme:Desert", "click CloseTheme", "hold ScrollUp 1"))
            {
                Assert.Contains("view: z 10, theme shown Night", s.Show());
                // The axis moves the view further up, past row 20, so Desert is shown.
                s.Run("axis Vertical 1", "wait 0.2", "axis Vertical 0");
                Assert.Contains("theme shown Desert", s.Show());
                // A longer hold down stops at z 0, not below, where Night is shown again.
                s.Run("hold ScrollDown 5");
                Assert.Contains("view: z 0, theme shown Night", s.Show());
            }
        }
    }
}
