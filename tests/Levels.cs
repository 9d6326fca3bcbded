using System.IO;
using GlobalValues;
using SimpleFileBrowser;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Writes level files with the project's own save code (LevelDecompiler.CompileData).
    /// Rows are written as the editor keeps them: five cells "ground" or "ground:enemy" or
    /// "ground:enemy:args:enemyArgs".
    /// </summary>
    public static class Levels
    {
        public static string Header(string name, string password = "null", int gems = 0, int crowns = 0, string speed = "8.000", bool portal = false, bool invincible = false, bool shadow = true)
        {
            // Twelve fields with a trailing empty one, so Header("Alpha", gems: 2, crowns: 1)
            // gives "true;Alpha;false;null;8.000;0;2;1;false;false;false;". Field 5 is "0" here
            // and is replaced by the row count in Save.
            return string.Join(";", shadow ? "true" : "false", name, "false", password, speed, "0", gems, crowns, portal ? "true" : "false", invincible ? "true" : "false", "false", "");
        }

        // music: a file picked in LevelDecompiler.LoadMusic's dialog.
        public static void Save(string path, string header, string[] rows, ThemeCapsule[] themes = null, FilterCapsule[] filters = null, string music = null)
        {
            GameObject go = new GameObject("LevelWriter");
            LevelDecompiler writer = go.AddComponent<LevelDecompiler>();
            if (music != null)
            {
                // The music is chosen the way a user would: open the writer's load dialog, pick
                // the file, then run one frame so the pick can be handled.
                writer.LoadMusic();
                FileBrowser.Pick(music);
                Player.RunFrame();
            }
            string[] fields = header.Split(';');
            // The row count in the header always matches the rows given, whatever the header
            // string held.
            fields[5] = rows.Length.ToString();
            writer.SetHeader(fields);
            // Indexed [lane, row], so every row string must have at least five comma-separated
            // cells.
            dataCapsule[,] cells = new dataCapsule[5, rows.Length];
            for (int z = 0; z < rows.Length; z++)
            {
                string[] row = rows[z].Split(',');
                for (int x = 0; x < 5; x++)
                {
                    string[] parts = row[x].Split(':');
                    // Absent args default to "n". An absent enemy leaves enemyID at its default,
                    // so "1:100" gives ID 1, enemyID 100, Args "n".
                    cells[x, z] = new dataCapsule { ID = int.Parse(parts[0]), Args = "n", enemyArgs = "n" };
                    if (parts.Length > 1) cells[x, z].enemyID = int.Parse(parts[1]);
                    if (parts.Length > 2) cells[x, z].Args = parts[2];
                    if (parts.Length > 3) cells[x, z].enemyArgs = parts[3];
                }
            }
            string previous = MainValues.levelPath;
            MainValues.levelPath = path;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // With no themes given, the level gets a single theme with Tile -1 and no filters.
            writer.CompileData(cells, themes ?? new[] { new ThemeCapsule { Tile = -1 } }, filters ?? new FilterCapsule[0], rows.Length);
            MainValues.levelPath = previous;
            Object.DestroyImmediate(go);
        }

        // A straight level of plain ground; the given rows replace the plain ones.
        public static string[] Straight(int length, params (int row, string cells)[] changes)
        {
            string[] rows = new string[length];
            for (int z = 0; z < length; z++) rows[z] = "1,1,1,1,1";
            // Changes apply in order, so a later change to the same row wins.
            foreach ((int row, string cells) in changes) rows[row] = cells;
            return rows;
        }
    }
}
