/*
 * Main-menu behaviour is tested through a Session's shell, with the same user steps a player would
 * take. Checks cover the level list, handing a level to play or edit, the password dialog,
 * deleting, export and import, and settings kept across restarts. They also cover the title and
 * button animations, colours, and error alerts. Most tests start from Stored(), which writes three
 * levels and restarts so the menu reads the folder anew. Assertions read the text printed by
 * "show", the log file, and state in MainValues and Player.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GlobalValues;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        // Three stored levels: Alpha, Beta and Gamma (password "secret"); the menu is restarted to
        // list them.
        static Session Stored()
        {
            Session s = new Session();
            // Only Alpha has gems (2), a crown (1) and an enemy cell on row 3. Gamma alone has a
            // password and a file name outside the levelNNNNN pattern.
            Levels.Save(Path.Combine(s.Levels, "level00000"), Levels.Header("Alpha", gems: 2, crowns: 1), Levels.Straight(10, (3, "1,1,1:100,1,1")));
            Levels.Save(Path.Combine(s.Levels, "level00001"), Levels.Header("Beta"), Levels.Straight(10));
            Levels.Save(Path.Combine(s.Levels, "zz-import.rsr"), Levels.Header("Gamma", "secret"), Levels.Straight(10));
            s.Restart();
            return s;
        }

        // Stored() levels get these names in the menu's renaming: the files in name order.
        static string PathOf(string levelName, Session s)
        {
            // The name's index in the list gives the file number, e.g. Beta gives
            // ".../level00001". Separators become forward slashes so the result compares equal to
            // MainValues.levelPath.
            return Path.Combine(s.Levels, "level0000" + System.Array.IndexOf(new[] { "Alpha", "Beta", "Gamma" }, levelName)).Replace('\\', '/');
        }

        [Fact]
        public void ListsValidLevelsAndDropsInvalidFiles()
        {
            using (Session s = Stored())
            {
                // These two files are not levels; the file count below expects them removed.
                File.WriteAllText(Path.Combine(s.Levels, "notes.txt"), "not a level file at all");
                File.WriteAllBytes(Path.Combine(s.Levels, "tiny"), new byte[] { 1, 2, 3 });
                // A level whose name sorts before the stored ones, and one whose gem count is no
                // number (the semicolons in its name shift the fields): it is kept, not listed.
                Levels.Save(Path.Combine(s.Levels, "Delta.rsr"), Levels.Header("Delta"), Levels.Straight(10));
                // Splitting this header puts the name in fields 1 to 3. The field read as gems (6)
                // then holds "8.000", since Save overwrites only field 5.
                Levels.Save(Path.Combine(s.Levels, "odd"), Levels.Header("Odd;name;here"), Levels.Straight(10));
                s.Restart();
                string screen = s.Show().Replace("\r", "");
                // Alpha's row shows its gem count ": 2" and ends with the icon list for its crown.
                Assert.Matches("button Row\\(Clone\\) \"Alpha\" \"false\" \": 2\"[^\\n]* \\[GemIcon Crown1\\]\n", screen);
                // Beta's row carries no bracketed icon list because it has neither gems nor
                // crowns.
                Assert.Matches("button Row\\(Clone\\) \"Beta\" \"false\"[^\\[\\n]*\n", screen);
                Assert.Contains("\"Gamma\"", screen);
                Assert.Contains("\"Delta\"", screen);
                // Five level files remain (Alpha, Beta, Gamma, Delta, Odd), all renamed to
                // levelNNNNN, while the two non-level files are gone.
                string[] files = Directory.GetFiles(s.Levels).Select(Path.GetFileName).OrderBy(f => f).ToArray();
                Assert.Equal(5, files.Length);
                Assert.All(files, f => Assert.Matches("^level0000[0-6]$", f));
                s.Run("click SaveLog");
                // Reading the invalid files must not have logged any exception.
                Assert.DoesNotContain("Exception", File.ReadAllText(Path.Combine(s.Data, "LastLog.txt")));
            }
        }

        [Fact]
        public void PlayAndEditHandTheLevelToTheirScenes()
        {
            using (Session s = Stored())
            {
                string beta = PathOf("Beta", s);
                // Play loads scene 1 with the selected level's path; after a short wait its name
                // shows in the LevelName text.
                s.Run("click Beta", "click PlayLevel");
                Assert.Equal(1, Player.SceneIndex);
                Assert.Equal(beta, MainValues.levelPath);
                s.Run("wait 0.1");
                Assert.Equal("Beta", GameObject.Find("LevelName").GetComponent<UnityEngine.UI.Text>().text);

                s.Restart();
                // Edit loads scene 2 with the same path.
                s.Run("click Beta", "click EditLevel");
                Assert.Equal(2, Player.SceneIndex);
                Assert.Equal(beta, MainValues.levelPath);
            }
        }

        [Fact]
        public void PasswordGuardsEditing()
        {
            using (Session s = Stored())
            {
                s.Run("click Gamma", "click EditLevel");
                Assert.Contains("panel PasswordDialog", s.Show());
                // An empty entry, then a wrong one, both keep the menu scene; only "secret" opens
                // the editor.
                s.Run("click EnterPassword");
                s.Run("type Password wrong", "click EnterPassword");
                Assert.Equal(0, Player.SceneIndex);
                s.Run("type Password secret", "click EnterPassword");
                Assert.Equal(2, Player.SceneIndex);
                Assert.Equal(PathOf("Gamma", s), MainValues.levelPath);
            }
        }

        [Fact]
        public void DeleteAsksFirst()
        {
            using (Session s = Stored())
            {
                string alpha = PathOf("Alpha", s);
                // Answering No keeps the file and closes the dialog.
                s.Run("click Alpha", "click DeleteLevel", "click No");
                Assert.True(File.Exists(alpha));
                Assert.DoesNotContain("panel DeleteDialog", s.Show());
                // Alpha is still selected, so Yes deletes its file and removes its row.
                s.Run("click DeleteLevel", "click Yes");
                Assert.False(File.Exists(alpha));
                Assert.DoesNotContain("\"Alpha\"", s.Show());
            }
        }

        [Fact]
        public void ExportAndImportGoThroughTheFileDialog()
        {
            using (Session s = Stored())
            {
                string export = Path.Combine(s.Data, "exported.rsr");
                s.Run("click Alpha", "click ExportLevel");
                Assert.Contains("dialog \"Export Level\" (save), filter: Level (.rsr)", s.Show());
                s.Run("pick " + export);
                // Export writes an exact byte copy of the stored file.
                Assert.Equal(File.ReadAllBytes(PathOf("Alpha", s)), File.ReadAllBytes(export));

                // Importing the exported copy restores Alpha as a third file.
                s.Run("click DeleteLevel", "click Yes", "click Import");
                Assert.Contains("dialog \"Add New Level\" (load)", s.Show());
                s.Run("pick " + export);
                Assert.Contains("\"Alpha\"", s.Show());
                Assert.Equal(3, Directory.GetFiles(s.Levels).Length);

                string junk = Path.Combine(s.Data, "junk.rsr");
                File.WriteAllText(junk, "this is no level file");
                // A file without level content is refused and adds nothing.
                s.Run("click Import", "pick " + junk);
                Assert.Equal(3, Directory.GetFiles(s.Levels).Length);
            }
        }

        [Fact]
        public void SettingsAreKeptAcrossRuns()
        {
            using (Session s = new Session())
            {
                // A fresh data folder starts with sensitivity 1.
                Assert.Contains("slider Sensibility: 1", s.Show());
                s.Run("slide Sensibility 2.5", "type PlayerName Ada");
                s.Restart();
                string screen = s.Show();
                Assert.Contains("slider Sensibility: 2.5", screen);
                Assert.Contains("text NameLabel: \"Ada\"", screen);

                // The test expects 0.5 not to survive a restart; the menu shows 1 again.
                s.Run("slide Sensibility 0.5");
                s.Restart();
                Assert.Contains("slider Sensibility: 1", s.Show());
            }
        }

        // Where show puts a text or button: " at (x, y)", or the origin.
        static Vector2 At(string screen, string name)
        {
            // The name goes into the pattern unescaped, and \b stops "Letter1" from matching
            // "Letter10". Coordinates parse with the invariant culture so "." is the decimal point
            // in any locale. No match gives (0, 0).
            Match m = Regex.Match(screen, "(text|button) " + name + "\\b[^\\n]*? at \\((-?[0-9.]+), (-?[0-9.]+)\\)");
            return m.Success ? new Vector2(float.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture)) : Vector2.zero;
        }

        static float Jitter(string screen)
        {
            float most = 0;
            // The largest absolute coordinate over Letter1 to Letter5; letters at (1.5, -3) and
            // (0.2, 2) give 3.
            for (int i = 1; i <= 5; i++) most = Mathf.Max(most, Mathf.Max(Mathf.Abs(At(screen, "Letter" + i).x), Mathf.Abs(At(screen, "Letter" + i).y)));
            return most;
        }

        // Random colours (fog and background alike), the title fading in and its letters
        // jittering after a second, the buttons dropping in after a second, the slides.
        [Fact]
        public void MenuAnimatesAndColours()
        {
            using (Session s = new Session())
            {
                // Background and fog share one random colour, and the title starts as transparent
                // white.
                Match colours = Regex.Match(s.Show(), "colours: background (#\\w+), fog (#\\w+), cubes #\\w+, title (#\\w+)");
                Assert.Equal(colours.Groups[1].Value, colours.Groups[2].Value);
                Assert.Equal("#FFFFFF00", colours.Groups[3].Value);
                s.Run("wait 0.5");
                string screen = s.Show();
                // At 0.5 s the buttons have not moved and the letters are still. By 1.1 s Play is
                // on its way, and by 1.5 s it sits near 400 to 440 while the letters jitter.
                Assert.InRange(At(screen, "Play").x, -10, 10);
                Assert.InRange(Jitter(screen), 0, 1);
                s.Run("wait 0.6");
                Assert.InRange(At(s.Show(), "Play").x, 20, 400);
                s.Run("wait 0.4");
                screen = s.Show();
                Assert.InRange(At(screen, "Play").x, 400, 440);
                Assert.InRange(Jitter(screen), 2, 10);
                s.Run("wait 1");
                // By 2.5 s the title has faded in fully.
                Assert.Contains("title #FFFFFFFF", s.Show());

                s.Run("click Options", "wait 1.2");
                // Options slides the front panel up by 720, while Play slides it down by 720 and
                // brings the back panel to 360.
                Assert.Contains("panel Front at (0, 720)", s.Show());
                s.Run("click CloseSettings", "wait 1.2");
                s.Run("click Play", "wait 1.2");
                Assert.Contains("panel Front at (0, -720)", s.Show());
                Assert.Contains("panel Back at (0, 360)", s.Show());

                // A wrong unlock password leaves the menu scene loaded.
                s.Run("click OpenUnlock", "type UnlockPassword guess", "click Unlock");
                Assert.Equal(0, Player.SceneIndex);

                s.Restart();
                // A restart picks new random colours, so the earlier colour line no longer
                // appears.
                Assert.DoesNotContain(colours.Value, s.Show());
            }
        }

        [Fact]
        public void ErrorsShowInTheAlertAndSaveToTheLog()
        {
            using (Session s = new Session())
            {
                // A level file with the identifier and a payload that is no gzip data.
                string broken = Path.Combine(s.Data, "broken.rsr");
                // The level identifier followed by bytes that fail gzip decoding.
                File.WriteAllBytes(broken, MainValues.levelIdentifier.Concat(new byte[] { 0, 4, 0, 0, 0, 1, 2, 3, 4 }).ToArray());
                s.Run("click Import", "pick " + broken);
                // The alert text starts with the exception's type name.
                Assert.Contains("text AlertText: \"InvalidDataException", s.Show());
                s.Run("click SaveLog");
                Assert.Contains("InvalidDataException", File.ReadAllText(Path.Combine(s.Data, "LastLog.txt")));
                s.Run("click Hide");
                // Hide closes the alert panel.
                Assert.DoesNotContain("panel Alert", s.Show());
            }
        }
    }
}
