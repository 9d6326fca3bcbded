using System.Collections.Generic;
using System.IO;
using GlobalValues;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ThemeFilterTests
    {
        static Session Play(ThemeCapsule[] themes, FilterCapsule[] filters = null, List<Theme> custom = null)
        {
            Session s = new Session();
            if (custom != null) EditorThemeSettings.Cs = custom;
            Levels.Save(Path.Combine(s.Levels, "level00000"), Levels.Header("Run"), Levels.Straight(60, (25, "1,1,1:1,1,1")), themes, filters);
            s.Restart();
            s.Run("click Run", "click PlayLevel", "wait 0.1");
            return s;
        }

        static void To(Session s, float row)
        {
            s.Run("wait " + ((row - MainValues.ball.position.z) / 8f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        static ThemeManager Manager { get { return Object.FindObjectOfType<ThemeManager>(); } }

        static byte[] Png(int size)
        {
            byte[] png = new byte[24];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
            png[19] = (byte)size;
            png[23] = (byte)size;
            return png;
        }

        [Fact]
        public void ThemesChangeAlongTheLevelWithTheirDesigns()
        {
            ThemeCapsule[] themes =
            {
                new ThemeCapsule { Tile = -1, ThemeID = 0 },
                new ThemeCapsule { Tile = 15, ThemeID = 1, levelDesign = new[] { LevelDesign.New(1, 2) } },
            };
            using (Session s = Play(themes))
            {
                Assert.Equal("Day", Themes.Current(Manager));
                Assert.Equal(Manager.themes[0].fogColor, RenderSettings.fogColor);
                s.Run("tap");
                To(s, 16);
                Assert.Equal("Night", Themes.Current(Manager));
                Assert.Equal(2, MainValues.levelStyle[1]);
                Assert.NotNull(GameObject.Find("Round"));
                Assert.Null(GameObject.Find("Plain"));

                s.Run("key Escape");
                Assert.Equal("Day", Themes.Current(Manager));
            }
        }

        [Fact]
        public void CustomThemeTexturesComeFromTheLevelFile()
        {
            Theme custom = new Theme { Texture = new List<byte[]>() };
            for (int i = 0; i < 8; i++) custom.Texture.Add(Png(10 + i));
            using (Session s = Play(new[] { new ThemeCapsule { Tile = -1, ThemeID = -1 } }, null, new List<Theme> { custom }))
            {
                Assert.Equal("custom", Themes.Current(Manager));
                Assert.Equal(10, Manager.themedMaterials[0].mainTexture.width);
                Assert.Equal(17, Manager.themedMaterials[7].mainTexture.height);
            }
        }

        [Fact]
        public void FiltersMoveFromStartToEndAndRestartSwitchesThemOff()
        {
            FilterCapsule filter = new FilterCapsule { Tile = 10, useTwist = true };
            filter.SetGrayScale(30, new Color(1, 0, 0, 0.2f), new Color(0, 0, 1, 1f));
            filter.SetChromaticAberration(30, new Vector2(0.01f, 0), new Vector2(0.03f, 0.02f));
            filter.SetNegative(20, 0, 1);
            filter.SetGlitch(30, 1, 3);
            filter.SetScanLines(30, 0.5f, 0.1f);
            filter.SetHueShifting(30, 0, 0.5f);
            using (Session s = Play(new[] { new ThemeCapsule { Tile = -1 } }, new[] { filter }))
            {
                ScreenMaterial[] effects = Object.FindObjectOfType<FilterManager>().effects;
                Assert.All(effects, e => Assert.False(e.enabled));
                s.Run("tap");
                To(s, 10.5f);
                Assert.All(effects, e => Assert.True(e.enabled));
                Assert.Equal(0.2f, effects[0].screenMat.GetFloat("_Intensity"), 1);
                Assert.Equal(1f, effects[0].screenMat.GetColor("_Color").r, 1);
                Assert.Equal(0f, effects[0].screenMat.GetColor("_Color").b, 1);
                To(s, 15);
                Assert.Equal(0.5f, effects[2].screenMat.GetFloat("_Intensity"), 1);
                To(s, 20);
                Assert.Equal(0.02f, effects[1].screenMat.GetFloat("_OffsetX"), 2);
                Assert.Equal(2f, effects[3].screenMat.GetFloat("_Intensity"), 1);
                Assert.Equal(0.3f, effects[4].screenMat.GetFloat("_Intensity"), 1);
                Assert.Equal(0.25f, effects[5].screenMat.GetFloat("_Shift"), 1);
                To(s, 24);
                Assert.Equal(1f, effects[2].screenMat.GetFloat("_Intensity"), 3);
                s.Run("wait 2", "key Escape");
                Assert.All(effects, e => Assert.False(e.enabled));
            }
        }
    }
}
