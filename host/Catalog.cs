/*
 * Builds, once in the static constructor, a flat list of level entries. Each entry is tagged as
 * ground, enemy or item and carries a group, a default args string, a collision code and footprint
 * cells. The Ground, Enemy and Item helpers all go through Add, which appends in call order, so
 * the list order is the order in which groups and options appear to any code that walks Entries.
 * Lookups are linear scans. Find matches on block and id together because an id can repeat across
 * blocks: 1 and 2 are both grounds and enemies. Grounds collects the ground ids in list order.
 */
using System.Collections.Generic;

namespace Host
{
    /// <summary>
    /// The level content in one place: every ground, enemy and item the editor offers (its capsules
    /// and default args) and the game spawns (its collision codes and footprints).
    /// </summary>
    public static class Catalog
    {
        /// <summary>
        /// The values 0, 1 and 2 are cast to and from array indexes (BlockNames, the three option
        /// capsules), so the order of this enum has to stay as it is.
        /// </summary>
        public enum Block { Ground, Enemy, Item }

        public class Entry
        {
            /// <summary>
            /// Unique only within one Block: ground 35 and enemy 35 are separate entries.
            /// </summary>
            public int Id;
            public string Name;
            public Block Block;
            // Entries of one group share a capsule: a second click on it opens the multi-selection.
            public string Group;
            /// <summary>
            /// "n" means no settings. The editor's text view and tool line hide args equal to "n",
            /// and only the entries that set Args on the returned Entry differ from it.
            /// </summary>
            public string Args = "n";
            // The collision code GameEvents checks (0: none, or the object writes its own cells).
            public int Code;
            // Footprint cells: x offset, z offset, height layer (0 ground, 1 low air, 2 high air).
            public int[][] Cells = { new[] { 0, 0, 0 } };
        }

        /// <summary>
        /// Filled only by the static constructor. The reference is readonly but the list itself can
        /// still be changed.
        /// </summary>
        public static readonly List<Entry> Entries = new List<Entry>();

        static Catalog()
        {
            Ground(1, "Ground", "ground");
            Ground(4, "Stone ground", "ground");
            Ground(52, "Plain ground", "ground");
            Ground(2, "Jump pad", "jump", 2);
            Ground(46, "Small jump", "jump", 25);
            Ground(41, "Random jump ground", "jump", 255);
            Ground(3, "Fragile tile", "fragile", 3);
            // Ids 9 to 11 become "Fragile group 1" to "Fragile group 3" (id - 8), and all three
            // share code 4.
            for (int id = 9; id <= 11; id++) Ground(id, "Fragile group " + (id - 8), "fragile", 4);
            for (int id = 12; id <= 14; id++) Ground(id, "Mover " + (id - 11), "mover");
            for (int id = 15; id <= 17; id++) Ground(id, "Auto mover " + (id - 14), "mover");
            Ground(5, "Sliding right", "sliding");
            Ground(6, "Sliding left", "sliding");
            Ground(39, "Slider left", "sliding");
            Ground(40, "Slider right", "sliding");
            Ground(7, "Leaning in", "leaning");
            Ground(8, "Leaning out", "leaning");
            string[] moves = { "from behind", "from ahead", "from the right", "from the left", "from behind left", "from ahead left", "from ahead right", "from behind right", "swinging right", "swinging left" };
            for (int id = 18; id <= 27; id++) Ground(id, "Moving tile " + moves[id - 18], "moving");
            Ground(28, "Road up", "road");
            Ground(30, "Road down", "road");
            // Only the single extend tile gets a preset args string; the four extend shapes below
            // keep the default "n".
            Ground(29, "Extend tile", "extend").Args = "e/-2.1_-1.2/0.3/1.2_2.1";
            for (int id = 47; id <= 50; id++) Ground(id, "Extend shape " + (id - 46), "extend");
            Entry random = Ground(56, "Random path (centre lane)", "random", 251);
            // Area(-2, 2, 0, 4, 0) gives 5 lanes times 5 rows, so 25 ground-layer cells, with x
            // from -2 to 2 and z from 0 to 4.
            random.Cells = Area(-2, 2, 0, 4, 0);
            // The counter is read, then incremented, so the ids yielded by AnimatedGrounds are
            // numbered 1 to 28 in yield order.
            int animated = 1;
            foreach (int id in AnimatedGrounds()) Ground(id, "Animated ground " + animated++, "animated");

            Enemy(1, "Block", "obstacles", 5);
            // One x,z position stacked through all three height layers, 0, 1 and 2.
            Enemy(2, "Wall", "obstacles", 5).Cells = new[] { new[] { 0, 0, 0 }, new[] { 0, 0, 1 }, new[] { 0, 0, 2 } };
            int obstacle = 1;
            // 32 ids, named "Obstacle 1" to "Obstacle 32". Together with Block and Wall they give
            // the obstacles group 34 options.
            foreach (int id in new[] { 8, 15, 16, 18, 35, 36, 40, 41, 43, 45, 46, 49, 50, 51, 152, 167, 168, 169, 170, 171, 190, 191, 192, 193, 194, 195, 196, 197, 198, 199, 200, 201 })
                Enemy(id, "Obstacle " + obstacle++, "obstacles", 5);
            Enemy(64, "Turret", "turret", 0).Args = "nt_1_5";
            Enemy(65, "Button", "button", 12).Args = "at_1";
            Enemy(238, "Button (other look)", "button", 12).Args = "bt_1";
            Enemy(66, "Laser block", "laser", 0).Args = "1_ta/1_ta/1_ta";
            Enemy(67, "Door", "door", 0).Args = "1_t";
            Enemy(224, "TV gate", "tv", 0).Args = "1_t";
            Enemy(242, "Tilt", "tilt", 26).Args = "30";
            string[] directions = { "left", "ahead", "right", "back" };
            // Ids 104 to 107 pair with codes 8 to 11 in the order of directions: left is 104 with
            // code 8, back is 107 with code 11. The auto versions, 108 to 111, have code 0.
            for (int i = 0; i < 4; i++) Enemy(104 + i, "Mover arrow " + directions[i], "arrows", 8 + i);
            for (int i = 0; i < 4; i++) Enemy(108 + i, "Auto mover arrow " + directions[i], "auto arrows", 0);
            // Each adapter's collision code equals its id.
            Enemy(158, "Adapter 3 right", "adapters", 158);
            Enemy(159, "Adapter 3 left", "adapters", 159);
            Enemy(160, "Adapter 2 right", "adapters", 160);
            Enemy(161, "Adapter 2 left", "adapters", 161);
            Enemy(246, "Gemstone", "decor", 0);
            Enemy(263, "Magnet", "decor", 0);
            // Area(-1, 1, 0, 0, 0) gives three cells side by side in one row.
            Enemy(247, "Random block", "random block", 250).Cells = Area(-1, 1, 0, 0, 0);

            Item(100, "Gem", "gems", 20);
            Item(123, "Gem (other look)", "gems", 20);
            Item(102, "Crown", "crown", 4);
            Item(122, "Box", "box", 7);
            Item(125, "Jump activator", "jump activator", 22);
            Item(101, "Super jump", "super jump", 2);
            Item(103, "Fly", "fly", 254);
            Item(121, "Invisibility", "invisibility", 21);
            Item(124, "Reviver", "reviver", 199);
        }

        // Animated grounds (AnimationGround), in the order of TileGenerator's groundObjs.
        public static IEnumerable<int> AnimatedGrounds()
        {
            // The ranges skip the ids other grounds already use: 39 to 41, 46 to 50, 52 and 56.
            // This is an iterator, so every call runs the sequence again from the start.
            for (int id = 31; id <= 38; id++) yield return id;
            for (int id = 42; id <= 45; id++) yield return id;
            yield return 51;
            for (int id = 53; id <= 55; id++) yield return id;
            for (int id = 57; id <= 68; id++) yield return id;
        }

        /// <summary>
        /// An inclusive rectangle, listed x-major (all z for x0 first). It is empty when x0 &gt; x1
        /// or z0 &gt; z1.
        /// </summary>
        static int[][] Area(int x0, int x1, int z0, int z1, int layer)
        {
            List<int[]> cells = new List<int[]>();
            for (int x = x0; x <= x1; x++)
                for (int z = z0; z <= z1; z++)
                    cells.Add(new[] { x, z, layer });
            return cells.ToArray();
        }

        static Entry Add(int id, string name, Block block, string group, int code)
        {
            // Add does no duplicate check, so a repeated block and id pair would stay hidden
            // behind the first one in Find.
            Entry e = new Entry { Id = id, Name = name, Block = block, Group = group, Code = code };
            Entries.Add(e);
            return e;
        }

        /// <summary>
        /// The code defaults to 0 for grounds only. Enemy and Item calls must always pass one.
        /// </summary>
        static Entry Ground(int id, string name, string group, int code = 0) { return Add(id, name, Block.Ground, group, code); }
        static Entry Enemy(int id, string name, string group, int code) { return Add(id, name, Block.Enemy, group, code); }
        static Entry Item(int id, string name, string group, int code) { return Add(id, name, Block.Item, group, code); }

        // The ground ids: LevelDecompiler's walkable grounds.
        public static int[] Grounds()
        {
            // A new array is built on every call.
            List<int> ids = new List<int>();
            foreach (Entry e in Entries)
                if (e.Block == Block.Ground) ids.Add(e.Id);
            return ids.ToArray();
        }

        public static Entry Find(Block block, int id)
        {
            foreach (Entry e in Entries)
                if (e.Block == block && e.Id == id) return e;
            // Callers get null when no entry has both this block and this id.
            return null;
        }
    }
}
