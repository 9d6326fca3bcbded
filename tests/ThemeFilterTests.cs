/*
 * Level themes and screen filters are tested along a played level. Play saves a 60-row straight
 * level with the given theme and filter capsules, restarts, and starts it from the menu. To waits
 * until the ball should reach a row, at eight rows a second. Effects and Manager read what is
 * currently on screen, and Png builds picture files carrying only a size. Escape restarts must
 * bring back the level's starting theme and filter state.
 */
using System.IO;
using System.Linq;
using GlobalValues;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ThemeFilterTests
    {
        static Session Play(ThemeCapsule[] themes, FilterCapsule[] filters = null)
        {
            Session s = new Session();
            // An enemy sits in lane 2 of row 36.
            Levels.Save(Path.Combine(s.Levels, "level00000"), Levels.Header("Run"), Levels.Straight(60, (36, "1,1,1:1,1,1")), themes, filters);
            s.Restart();
            s.Run("click Run", "click PlayLevel", "wait 0.1");
            return s;
        }

        static void To(Session s, float row)
        {
            // The wait is the distance over speed 8, the header's default. For a ball at z 2, row
            // 16 waits 1.75 seconds.
            s.Run("wait " + ((row - MainValues.ball.position.z) / 8f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        // The screen effects line of show, whole.
        static string Effects(Session s)
        {
            // Throws if show prints no screen effects line.
            return s.Show().Replace("\r", "").Split('\n').First(line => line.StartsWith("screen effects: "));
        }

        static ThemeManager Manager { get { return Object.FindObjectOfType<ThemeManager>(); } }

        static byte[] Png(int size)
        {
            // Bytes 16 to 23 of a PNG hold width and height big-endian. Only the lowest byte of
            // each is set here, so sizes stay in 0 to 255.
            byte[] png = new byte[24];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
            png[19] = (byte)size;
            png[23] = (byte)size;
            return png;
        }

        [Fact]
        public void ThemesChangeAlongTheLevelWithTheirDesigns()
        {
            // Theme 0 holds from the start (Tile -1), and theme 1 takes over at row 15 with level
            // design 1 set to 2.
            ThemeCapsule[] themes =
            {
                new ThemeCapsule { Tile = -1, ThemeID = 0 },
                new ThemeCapsule { Tile = 15, ThemeID = 1, levelDesign = new[] { LevelDesign.New(1, 2) } },
            };
            using (Session s = Play(themes))
            {
                Assert.Contains("theme: Day [0:0 1:0 2:0 3:0]", s.Show());
                Assert.Equal(Manager.themes[0].fogColor, RenderSettings.fogColor);
                s.Run("tap");
                To(s, 16);
                // Past row 15 the night theme shows design 1 at value 2. "Round" is built and
                // "Plain" is gone.
                Assert.Contains("theme: Night [0:0 1:2 2:0 3:0]", s.Show());
                Assert.NotNull(GameObject.Find("Round"));
                Assert.Null(GameObject.Find("Plain"));

                // Restarting returns to the starting theme.
                s.Run("key Escape");
                Assert.Contains("theme: Day", s.Show());
            }
        }

        // A custom theme made in the editor of eight pictures is stored in the level file,
        // and the game, started anew, shows their textures.
        [Fact]
        public void CustomThemeFromEightPicturesIsStoredAndPlayed()
        {
            using (Session s = new Session())
            {
                s.Run("click New", "wait 0.1", "click PlaceTheme", "tap 640 360", "click ChooseTheme", "click NewCustomTheme");
                for (int i = 0; i < 8; i++)
                {
                    string file = Path.Combine(s.Data, i + ".png");
                    File.WriteAllBytes(file, Png(10 + i));
                    // One picture per material name, sized 10 to 17, so each texture can be told
                    // apart by its size.
                    s.Run("click Texture:" + Themes.MaterialNames[i], "pick " + file);
                }
                s.Run("click CloseTextures", "click ChooseTheme", "wait 0.1", "click Theme:Custom1", "click CloseTheme", "click SaveExit", "wait 0.1");
                s.Restart();
                s.Run("click Row(Clone)", "click PlayLevel", "wait 0.1");
                Assert.Contains("theme: custom", s.Show());
                // The first texture is 10 wide and the eighth is 10 + 7 = 17 high, matching the
                // pictures picked.
                Assert.Equal(10, Manager.themedMaterials[0].mainTexture.width);
                Assert.Equal(17, Manager.themedMaterials[7].mainTexture.height);
            }
        }

        [Fact]
        public void FiltersMoveFromStartToEndAndRestartReplaysThem()
        {
            // Three filters start at rows 1, 10 and 32. The middle one sets six effects plus
            // twist, and the last sets only scan lines.
            FilterCapsule first = new FilterCapsule { Tile = 1 };
            first.SetNegative(30, 0.5f, 0.5f);
            FilterCapsule filter = new FilterCapsule { Tile = 10, useTwist = true };
            filter.SetGrayScale(30, new Color(1, 0, 0, 0.2f), new Color(0, 0, 1, 1f));
            filter.SetChromaticAberration(30, new Vector2(0.01f, 0), new Vector2(0.03f, 0.02f));
            filter.SetNegative(20, 0, 1);
            filter.SetGlitch(30, 1, 3);
            filter.SetScanLines(30, 0.5f, 0.1f);
            filter.SetHueShifting(30, 0, 0.5f);
            FilterCapsule next = new FilterCapsule { Tile = 32 };
            next.SetScanLines(32, 0.4f, 0.4f);
            using (Session s = Play(new[] { new ThemeCapsule { Tile = -1 } }, new[] { first, filter, next }))
            {
                ScreenMaterial[] effects = Object.FindObjectOfType<FilterManager>().effects;
                // A filter behind the ball's start holds from the first frames.
                Assert.Equal("screen effects: negative 0.5", Effects(s));
                s.Run("tap", "wait 0.1");
                Assert.Equal("screen effects: negative 0.5", Effects(s));
                To(s, 10.5f);
                Assert.All(effects, e => Assert.True(e.enabled));
                // Just past row 10, grayscale is at its starting intensity 0.2 with its red
                // starting colour.
                Assert.Equal(0.2f, effects[0].screenMat.GetFloat("_Intensity"), 1);
                Assert.Equal(1f, effects[0].screenMat.GetColor("_Color").r, 1);
                Assert.Equal(0f, effects[0].screenMat.GetColor("_Color").b, 1);
                To(s, 15);
                // At row 15 negative is midway between 0 and 1.
                Assert.Equal(0.5f, effects[2].screenMat.GetFloat("_Intensity"), 1);
                To(s, 20);
                Assert.Equal(0.02f, effects[1].screenMat.GetFloat("_OffsetX"), 2);
                Assert.Equal(2f, effects[3].screenMat.GetFloat("_Intensity"), 1);
                Assert.Equal(0.3f, effects[4].screenMat.GetFloat("_Intensity"), 1);
                Assert.Equal(0.25f, effects[5].screenMat.GetFloat("_Shift"), 1);
                To(s, 24);
                // By row 24 negative has reached its end value, 1.
                Assert.Equal(1f, effects[2].screenMat.GetFloat("_Intensity"), 3);
                // Twist is listed because useTwist is set on this filter.
                Assert.Matches("screen effects: grayscale [0-9.]+, chromatic [0-9.]+ [0-9.]+, negative 1, glitch [0-9.]+, scan lines [0-9.]+, hue shift [0-9.]+, twist", s.Show());
                // The next filter holds the whole state from its row on.
                To(s, 33);
                // The row-32 filter replaces every effect, so only its scan lines remain.
                Assert.Equal("screen effects: scan lines 0.4", Effects(s));
                s.Run("key Escape");
                // Escape replays from the start, where the row-1 filter's negative 0.5 holds.
                Assert.Equal("screen effects: negative 0.5", Effects(s));
            }
        }
    }
}
