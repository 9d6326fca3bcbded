/*
 * Plays stored levels through the menu, as a player does, and checks the outcome through
 * MainValues' win and loose flags, the ball's position, HUD texts and the Show() dump. Play writes
 * a level named Run whose rows come from Levels.Straight, a row index per string of five lane
 * codes, then restarts the session and opens the level. A tap starts the ball, and time is moved
 * on with wait or To, which turns a target row into seconds at 8 rows a second. The ball's x is
 * its lane minus 2, so lane 2 is x 0 and lane 4 is x 2, and its z is its row.
 */
using System.IO;
using GlobalValues;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        // Stores the level "Run" and opens it from the menu, as a player does; the ball waits at
        // row 2 for the tap that starts it, rolling 8 rows a second.
        public static Session Play(string[] rows, string header = null)
        {
            Session s = new Session();
            // The level is always stored as level00000, and Restart comes after the write, before
            // the menu is used.
            Levels.Save(Path.Combine(s.Levels, "level00000"), header ?? Levels.Header("Run"), rows);
            s.Restart();
            s.Run("click Run", "click PlayLevel", "wait 0.1");
            return s;
        }

        /// <summary>
        /// The ball's world position: x is lane minus 2, z is the row.
        /// </summary>
        static Vector3 Ball { get { return MainValues.ball.position; } }

        // Runs until the ball's row, from a started level.
        static void To(Session s, float row)
        {
            // The wait is the rows still to go divided by 8 rows a second, formatted in the
            // invariant culture so the command always has a point; from z 2 to row 29.5 it is 27.5
            // / 8 = 3.4375 s. It needs the ball already rolling after a tap.
            s.Run("wait " + ((row - Ball.z) / 8f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        static string Text(string name)
        {
            return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
        }

        [Fact]
        public void WinningShowsAllAndWhatWasTaken()
        {
            // Four items in lane 2, on the ball's path, at rows 5, 8, 10 and 12; the header counts
            // 2 gems and 1 crown.
            string[] rows = Levels.Straight(30, (5, "1,1,1:100,1,1"), (8, "1,1,1:102,1,1"), (10, "1,1,1:122,1,1"), (12, "1,1,1:123,1,1"));
            using (Session s = Play(rows, Levels.Header("Run", gems: 2, crowns: 1)))
            {
                s.Run("tap");
                // At row 29.5 the run is already won, but the result screen only appears after the
                // further wait.
                To(s, 29.5f);
                Assert.True(MainValues.win);
                Assert.DoesNotContain("result:", s.Show());
                s.Run("wait 6");
                string screen = s.Show();
                Assert.Contains("result: win", screen);
                Assert.Contains("text FinalPercent: \"100%\"", screen);
                Assert.Contains("text GemsTaken: \"2\"", screen);
                Assert.Contains("text BoxesTaken: \"1\"", screen);
                Assert.Contains("image CrownTaken1", screen);
            }
        }

        [Fact]
        public void HolesAndObstaclesLoseUnlessInvincible()
        {
            // Lane 2 of row 12 is empty, the lane the ball rolls on.
            string[] hole = Levels.Straight(30, (12, "1,1,0,1,1"));
            using (Session s = Play(hole))
            {
                s.Run("tap", "wait 3");
                Assert.True(MainValues.loose);
                // The fall is caught between 11.5 and 12, before the hole's middle.
                Assert.InRange(Ball.z, 11.5f, 12f);
                Assert.Contains("result: lose", s.Show());
                string percent = Text("FinalPercent");
                Assert.Contains(percent.TrimEnd('%'), new[] { "37", "38" });
            }
            // An obstacle in lane 2 of row 10 stops the ball within half a row of it.
            using (Session s = Play(Levels.Straight(30, (10, "1,1,1:1,1,1"))))
            {
                s.Run("tap", "wait 3");
                Assert.True(MainValues.loose);
                Assert.InRange(Ball.z, 9.5f, 10.5f);
            }
            // With invincible set in the header, the same hole is crossed and the level won.
            using (Session s = Play(hole, Levels.Header("Run", invincible: true)))
            {
                s.Run("tap", "wait 6");
                Assert.False(MainValues.loose);
                Assert.True(MainValues.win);
            }
        }

        [Fact]
        public void DraggingSteersBySensibility()
        {
            using (Session s = Play(Levels.Straight(30)))
            {
                // Sensibility is set in the menu and the level reopened; a drag of 0.5 at
                // sensibility 3 moves the ball to x 1.5.
                s.Run("click Quit", "slide Sensibility 3", "click Run", "click PlayLevel", "tap", "drag 0.5");
                Assert.Equal(1.5f, Ball.x, 3);
                // A further drag of 5 stops at x 2, lane 4, the outer lane.
                s.Run("drag 5");
                Assert.Equal(2f, Ball.x, 3);
            }
        }

        [Fact]
        public void RestartPutsEverythingBack()
        {
            // A gem on row 5 and a hole on row 12, both in lane 2, and a header counting one gem.
            using (Session s = Play(Levels.Straight(30, (5, "1,1,1:100,1,1"), (12, "1,1,0,1,1")), Levels.Header("Run", gems: 1)))
            {
                // Escape after the fall clears loose and puts the ball back on its start, (0, 0.5,
                // 2).
                s.Run("tap", "wait 3", "key Escape");
                Assert.False(MainValues.loose);
                Assert.Equal(new Vector3(0, 0.5f, 2), Ball);
                // 0.6 s carries the ball 4.8 rows, to about row 6.8 and past the gem; the drag
                // then takes it off lane 2 before the hole.
                s.Run("tap", "wait 0.6", "drag 1", "wait 9");
                Assert.True(MainValues.win);
                Assert.Contains("text GemsTaken: \"1\"", s.Show());

                // Return after the win replays: scene 1 again, ball back on its start; Quit then
                // goes to the menu, scene 0.
                s.Run("key Return", "wait 0.1");
                Assert.Equal(1, Player.SceneIndex);
                Assert.Equal(new Vector3(0, 0.5f, 2), Ball);
                s.Run("click Quit");
                Assert.Equal(0, Player.SceneIndex);
            }
            using (Session s = Play(Levels.Straight(30)))
            {
                // Played from the editor's SavePlay, Quit goes back to the editor, scene 2.
                s.Run("click Quit", "click Run", "click EditLevel", "wait 0.1", "click SavePlay", "wait 0.1", "click Quit");
                Assert.Equal(2, Player.SceneIndex);
            }
        }

        [Fact]
        public void PickupsAndSpecials()
        {
            // Lane 2 items at rows 5, 20, 60, 70, 100 and 110 and a tilt of 30 on row 90, between
            // lane 2 holes at rows 7, 10, 13, 62 and 113 and tileless rows 25, 40 and 50; the run
            // must get past all of them without losing.
            string[] rows = Levels.Straight(140,
                (5, "1,1,1:101,1,1"), (7, "1,1,0,1,1"), (10, "1,1,0,1,1"), (13, "1,1,0,1,1"),
                (20, "1,1,1:103,1,1"), (25, "0,0,0,0,0"), (40, "0,0,0,0,0"), (50, "0,0,0,0,0"),
                (60, "1,1,1:125,1,1"), (62, "1,1,0,1,1"),
                (70, "1,1,1:121,1,1"),
                (90, "1,1,1:242:n:30,1,1"),
                (100, "1,1,1:124,1,1"),
                (110, "1,1,1:160,1,1"), (113, "1,1,0,1,1"));
            using (Session s = Play(rows))
            {
                s.Run("tap");
                To(s, 30);
                Assert.True(Ball.y > 1.5f, "flying");
                To(s, 79);
                // By row 79 the ball's renderer is scaled to 0 on x.
                Assert.Equal(0f, GameObject.Find("BallRenderer").transform.localScale.x, 3);
                To(s, 105);
                // By row 105 the camera rolls about z, compared to one decimal, and the Reviver
                // clone has emitted particles.
                Assert.NotEqual(0f, Camera.main.transform.rotation.eulerAngles.z, 1);
                Assert.True(GameObject.Find("Reviver(Clone)").GetComponentInChildren<ParticleSystem>().emitted > 0);
                To(s, 115);
                // At row 115 the ball sits at x 2, lane 4, and has not lost.
                Assert.Equal(2f, Ball.x, 3);
                Assert.False(MainValues.loose);
            }
        }

        [Fact]
        public void GroundsOfEveryKindCarryTheBall()
        {
            // Rows 10, 20 and 30 hold ids 2, 46 and 3 in lane 2, with holes after the first two.
            string[] rows = Levels.Straight(200, (10, "1,1,2,1,1"), (11, "1,1,0,1,1"), (12, "1,1,0,1,1"),
                (20, "1,1,46,1,1"), (21, "1,1,0,1,1"), (30, "1,1,3,1,1"));
            int row = 40;
            // From row 40 each listed id takes lane 2 of every fifth row, 28 ids up to row 175;
            // index 17, id 31, lands on row 125.
            foreach (int id in new[] { 5, 6, 7, 8, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 39, 40, 42, 47, 48, 49, 50, 52, 57, 66 })
            {
                rows[row] = "1,1," + id + ",1,1";
                row += 5;
            }
            using (Session s = Play(rows))
            {
                s.Run("tap");
                To(s, 39);
                // By row 39 no FragileTile clone is left in the scene.
                Assert.Null(GameObject.Find("FragileTile(Clone)"));
                // The animated ground of row 125 plays its clip as the ball comes within 10 rows.
                To(s, 120);
                // Picks the AnimationGround on row 125 by its z and reads its Animator.
                Animator ground = System.Array.Find(Object.FindObjectsOfType<Welcome.AnimationGround>(), a => a.transform.position.z == 125).controller;
                Assert.Equal("Take 001", ground.stateName);
                // At row 120 the clip is halfway, normalizedTime 0.5 to one decimal.
                Assert.Equal(0.5f, ground.normalizedTime, 1);
                // 12 more seconds carry the ball 96 rows, from 120 to past row 200, the level's
                // end.
                s.Run("wait 12");
                Assert.False(MainValues.loose);
                Assert.True(MainValues.win);
            }
        }

        [Fact]
        public void RandomJumpGroundIsCrossedOnTheLaneItJumpsTo()
        {
            // With random blocks on that row, the block on the lane the ground jumped to stops the ball.
            foreach (string row in new[] { "1,1,41,1,1", "1,1:247,41,1:247,1" })
                using (Session s = Play(Levels.Straight(40, (20, row))))
                {
                    // Lane 2 stays if no lane of row 20 is marked in randers; otherwise the last
                    // marked lane is the one the ground jumped to.
                    int lane = 2;
                    for (int x = 0; x < 5; x++)
                        if (MainValues.randers[x, 20] != 0) lane = x;
                    // The drag is lane minus 2 because that is the ball's x on the chosen lane.
                    s.Run("tap", "drag " + (lane - 2));
                    To(s, 22);
                    // Only the row with :247 blocks, and only off lane 2, is expected to stop the
                    // ball; in every other case the ball must be seen in the air.
                    bool blocked = row.Contains(":247") && lane != 2;
                    Assert.Equal(blocked, MainValues.loose);
                    if (!blocked) Assert.True(Ball.y > 0.6f, "the ball jumps");
                }
        }

        // The random path carries the ball on its tiles in every lane and nowhere else.
        [Fact]
        public void RandomPathCarriesOnlyOnItsTiles()
        {
            // A random path starts at lane 2 of row 20, over rows 21 to 24 that have no tiles.
            string[] rows = Levels.Straight(40, (20, "0,0,56,0,0"), (21, "0,0,0,0,0"), (22, "0,0,0,0,0"), (23, "0,0,0,0,0"), (24, "0,0,0,0,0"));
            using (Session s = Play(rows))
            {
                s.Run("tap");
                int lane = 2;
                for (int z = 20; z < 25; z++)
                {
                    int next = 0;
                    while (MainValues.randers[next, z] != 1) next++;
                    // Steering happens 0.45 rows before each row, by the lane difference from
                    // where the ball is.
                    To(s, z - 0.45f);
                    s.Run("drag " + (next - lane));
                    lane = next;
                }
                To(s, 27);
                Assert.False(MainValues.loose);
            }
            using (Session s = Play(rows))
            {
                // Steering straight to lane 4 leaves the path, so the ball is lost somewhere on
                // rows 20 to 24.
                s.Run("tap", "drag 2");
                To(s, 27);
                Assert.True(MainValues.loose);
                Assert.InRange(Ball.z, 19.5f, 24.5f);
            }
            // A path on the last rows reaches past the level's end, and the level still loads.
            using (Session s = Play(Levels.Straight(30, (10, "1,1,0,1,1"), (27, "1,1,56,1,1"))))
            {
                // The path on row 27 of 30 reaches past row 29, yet the level loads and the hole
                // on row 10 still ends the run there.
                s.Run("tap", "wait 3");
                Assert.True(MainValues.loose);
                Assert.InRange(Ball.z, 9.5f, 10f);
            }
        }

        // A leaning run of tiles turns about its own middle.
        [Fact]
        public void LeaningRunsTurnAboutTheirMiddle()
        {
            // Id 7 fills lanes 3 and 4 of row 10, at x 1 and 2, and lanes 0 and 1 of row 15, at x
            // -2 and -1, so the middles are 1.5 and -1.5.
            using (Session s = Play(Levels.Straight(30, (10, "1,1,1,7,7"), (15, "7,7,1,1,1"))))
            {
                Leaning[] runs = Object.FindObjectsOfType<Leaning>();
                Assert.Equal(2, runs.Length);
                foreach (Leaning run in runs)
                    Assert.Equal(run.transform.position.z == 10 ? 1.5f : -1.5f, run.transform.position.x, 3);
            }
        }

        [Fact]
        public void ButtonsSwitchTheirGroup()
        {
            // A button reaches what is spawned when it is pressed: the first 40 rows here.
            string[] blocked = Levels.Straight(60, (20, "1,1,1:67:n:1_t,1,1"), (30, "1:66:n:1_ta/1_ta/1_ta,1,1,1,1:66:n:1_ta/1_ta/1_ta"), (35, "1,1,1,1,1:64:n:nt_1_5"), (38, "1,1,1:224:n:1_t,1,1"));
            // A door in lane 2 of row 20, blocks on lanes 0 and 4 of row 30, a turret on lane 4 of
            // row 35 and a TV gate in lane 2 of row 38.
            using (Session s = Play(blocked))
            {
                s.Run("tap", "wait 3");
                Assert.True(MainValues.loose);
                // With no button pressed, the door stops the ball at row 20.
                Assert.InRange(Ball.z, 19.5f, 20.5f);
            }
            // Row 10 gets a button in lane 2, within the first 40 rows, and the run is then won.
            blocked[10] = "1,1,1:65:n:af_1,1,1";
            using (Session s = Play(blocked))
            {
                s.Run("tap", "wait 9");
                Assert.True(MainValues.win);
            }
            // The lone blocks on lanes 0 and 4 stop the ball at row 30 on lane 2.
            using (Session s = Play(Levels.Straight(60, (30, "1:66:n:1_ta/1_ta/1_ta,1,1,1,1:66:n:1_ta/1_ta/1_ta"))))
            {
                s.Run("tap", "wait 5");
                Assert.InRange(Ball.z, 29.5f, 30.5f);
            }
            // A turret on lane 4 alone stops the ball at row 35.
            using (Session s = Play(Levels.Straight(60, (35, "1,1,1,1,1:64:n:nt_1_5"))))
            {
                s.Run("tap", "wait 6");
                Assert.InRange(Ball.z, 34.5f, 35.5f);
            }
            // Of blocks on lanes 0, 2 and 4, the right pair differs in look; the left pair's laser
            // stays on.
            using (Session s = Play(Levels.Straight(60, (20, "1:66:n:1_ta/1_ta/1_ta,1,1:66:n:1_ta/1_ta/1_ta,1,1:66:n:1_tb/1_ta/1_ta"))))
            {
                // Dragging left puts the ball on lane 1, between the left pair, where it is
                // stopped at row 20.
                s.Run("tap", "drag -1", "wait 4");
                Assert.InRange(Ball.z, 19.5f, 20.5f);
            }
        }

        [Fact]
        public void PortalShadowAndHud()
        {
            // The header turns the portal on and the shadow off.
            using (Session s = Play(Levels.Straight(30), Levels.Header("Run", portal: true, shadow: false)))
            {
                Assert.True(GameObject.Find("Portal").activeSelf);
                Assert.Contains("shadow off", s.Show());
                s.Run("tap", "wait 0.3");
                // 0.3 s after the tap the ball is above its start height of 0.5.
                Assert.True(Ball.y > 0.5f, "the ball jumps out of the portal");
                s.Run("wait 1.5");
                // After 1.5 s more the HUD percent has moved off 0%.
                Assert.NotEqual("0%", Text("Percent"));
            }
        }

        [Fact]
        public void MusicPlaysFromTheStartPositionsOffset()
        {
            using (Session s = new Session())
            {
                string song = Path.Combine(s.Data, "song.mp3");
                // Six known bytes, checked below against the clip's data.
                File.WriteAllBytes(song, new byte[] { 1, 2, 3, 4, 5, 6 });
                // The last argument is the music file, with null for the two before it.
                Levels.Save(Path.Combine(s.Levels, "level00000"), Levels.Header("Run"), Levels.Straight(40), null, null, song);
                s.Restart();
                // The start marker on row 18 starts the level at row 16: 2 s of music at speed 8.
                s.Run("click Run", "click EditLevel", "wait 0.1", "click PlaceStart", "tap 640 378", "click SavePlay", "wait 0.1", "tap");
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, GameObject.Find("Music").GetComponent<AudioSource>().clip.data);
                // The tap at 640, 378 placed the marker on lane 0 of row 18 with the view at row
                // 0.
                Assert.Contains("music: playing, time 2.00 s", s.Show());
                // The ball stands at the marker's row 18.
                Assert.InRange(Ball.z, 18f, 18.5f);
            }
        }

        // The ball's start cell (lane 2, row 2) always carries it, whatever the level holds there.
        [Fact]
        public void StartCellAlwaysCarriesTheBall()
        {
            // Lane 2 of row 2 is a hole, yet the run is won.
            using (Session s = Play(Levels.Straight(30, (2, "1,1,0,1,1"))))
            {
                s.Run("tap", "wait 4");
                Assert.False(MainValues.loose);
                Assert.True(MainValues.win);
            }
        }

        [Fact]
        public void BallIsSafeNearANeighbouringTile()
        {
            string[] rows = Levels.Straight(30, (12, "1,1,0,1,1"));
            using (Session s = Play(rows))
            {
                // A drag of 0.4 keeps the ball from falling through the hole on row 12; a drag of
                // 0.1, below, does not.
                s.Run("tap", "drag 0.4", "wait 3");
                Assert.False(MainValues.loose);
            }
            using (Session s = Play(rows))
            {
                s.Run("tap", "drag 0.1", "wait 3");
                Assert.True(MainValues.loose);
            }
        }

        // An extend tile's side pieces carry the ball on the first play, as after a restart.
        [Fact]
        public void ExtendTileCarriesTheBallOnItsSideOnTheFirstPlay()
        {
            string[] rows = new string[20];
            // Ground only on lanes 1 to 3; row 10 has only an extend tile in lane 2, its side
            // pieces given in the e segment.
            for (int z = 0; z < rows.Length; z++) rows[z] = z == 10 ? "0,0,29:0:e/-2.1_-1.2/0.3/1.2_2.1,0,0" : "0,1,1,1,0";
            using (Session s = Play(rows))
            {
                // The drag left puts the ball on lane 1, which is empty on row 10, so only a side
                // piece can carry it.
                s.Run("tap", "drag -1", "wait 4");
                Assert.False(MainValues.loose);
                Assert.True(MainValues.win);
            }
        }

        [Fact]
        public void JumpsClearLowObstaclesOnly()
        {
            // Jump ground on row 10 clears obstacle 1:1 two rows later, but not 1:2.
            using (Session s = Play(Levels.Straight(30, (10, "1,1,2,1,1"), (12, "1,1,1:1,1,1"))))
            {
                s.Run("tap", "wait 3");
                Assert.False(MainValues.loose);
            }
            using (Session s = Play(Levels.Straight(30, (10, "1,1,2,1,1"), (12, "1,1,1:2,1,1"))))
            {
                s.Run("tap", "wait 3");
                Assert.True(MainValues.loose);
            }
            // A super jump is back on the ground for its last rows.
            using (Session s = Play(Levels.Straight(30, (5, "1,1,1:101,1,1"), (15, "1,1,1:1,1,1"))))
            {
                // Item 101 on row 5 gives a super jump, and the ball is down again by row 15,
                // where the obstacle stops it.
                s.Run("tap", "wait 3");
                Assert.True(MainValues.loose);
                Assert.InRange(Ball.z, 14.5f, 15.5f);
            }
        }
    }
}
