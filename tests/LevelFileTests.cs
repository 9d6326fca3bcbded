using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LevelFileTests
    {
        // A level saved by LevelDecompiler reads back in the editor with the same header, themes,
        // filters and rows.
        [Fact]
        public void SavedLevelReadsBackTheSame()
        {
            string header = Levels.Header("Round trip", "pw", 1, 1, "9.500", portal: true);
            string[] rows = Levels.Straight(12, (3, "1,1,1:100,1,1"), (5, "4,2,1:64:n:it_2_7.5,0,3"), (7, "29:0:e/-2.1/0.3/1.2:n,1,1:102,1,1"));
            ThemeCapsule[] themes = { new ThemeCapsule { Tile = -1, ThemeID = 2 }, new ThemeCapsule { Tile = 6, ThemeID = 1, levelDesign = new[] { LevelDesign.New(1, 2), LevelDesign.New(3, 1) } } };
            FilterCapsule filter = new FilterCapsule { Tile = 4, useTwist = true };
            filter.SetNegative(9, 0.25f, 0.75f);
            filter.SetHueShifting(11, 0, 0.5f);
            using (Session s = new Session())
            {
                Levels.Save(Path.Combine(s.Levels, "level00000"), header, rows, themes, new[] { filter });
                s.Restart();
                s.Run("click Round trip", "click EditLevel", "type Password pw", "click EnterPassword", "wait 0.1");
                Editor1 editor = Object.FindObjectOfType<Editor1>();

                string[] expected = header.Split(';');
                expected[5] = "12";
                Assert.Equal(expected, editor.levelSettings);
                Assert.Equal(2, editor.themes.Length);
                Assert.Equal(2, editor.themes[0].ThemeID);
                Assert.Equal(6, editor.themes[1].Tile);
                Assert.Equal(2, editor.themes[1].levelDesign[0].style);
                Assert.Equal(3, editor.themes[1].levelDesign[1].type);
                FilterCapsule read = Assert.Single(editor.filters);
                Assert.Equal(4, read.Tile);
                Assert.True(read.useTwist && read.useNegative && read.useHueShift && !read.useGrayScale);
                Assert.Equal(9f, read.endNegative + read.Tile);
                Assert.Equal(75, read.eNegativeIntensity);
                Assert.Equal(180, read.eHueShift);
                for (int z = 0; z < rows.Length; z++)
                {
                    string[] cells = rows[z].Split(',');
                    for (int x = 0; x < 5; x++)
                    {
                        string[] parts = cells[x].Split(':');
                        Assert.Equal(int.Parse(parts[0]), editor.levelData[x, z].ID);
                        Assert.Equal(parts.Length > 1 ? int.Parse(parts[1]) : 0, editor.levelData[x, z].enemyID);
                        if (parts.Length > 3 && parts[3] != "n") Assert.Equal(parts[3], editor.levelData[x, z].enemyArgs);
                        if (parts.Length > 2) Assert.Equal(parts[2], editor.levelData[x, z].Args);
                    }
                }
            }
        }
    }
}
