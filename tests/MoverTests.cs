/*
 * Levels with moving tile groups (movers), fragile groups and turrets are played through
 * GameTests.Play. The tests then tap, drag and wait, and read win or loss, the ball's position,
 * the gameEvents arrays, and the scene's Turret objects. Gap builds 40-row levels whose first
 * three lanes stop for rows 14 to 16. Each test lays a mover or fragile group across that gap or
 * beside the path and checks whether the ball gets through.
 */
using System.IO;
using GlobalValues;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MoverTests
    {
        static Vector3 Ball { get { return MainValues.ball.position; } }

        // Lanes 1 and 2 carry the ball but for a gap in rows 14 to 16; the rows given replace
        // lanes 3 and 4 (and lane 2 where set).
        static string[] Gap(System.Func<int, string, string> row)
        {
            string[] rows = new string[40];
            // The callback gets the row index and the three left cells and must append two more.
            // Row 15 passes "0,0,0", so a result of left + ",12,0" gives "0,0,0,12,0".
            for (int z = 0; z < rows.Length; z++) rows[z] = row(z, z >= 14 && z <= 16 ? "0,0,0" : "0,1,1");
            return rows;
        }

        [Fact]
        public void SteppedMoverFillsTheGapOnlyWhenSteppedOn()
        {
            // A strip of tile 12 runs in lane 3 from row 10 to 16. Row 10 also carries tile 12
            // with enemy 104 in lane 2, on the ball's path.
            string[] rows = Gap((z, left) => z == 10 ? "0,1,12:104,12,0" : z > 10 && z <= 16 ? left + ",12,0" : left + ",0,0");
            using (Session s = GameTests.Play(rows))
            {
                Assert.Equal(0, MainValues.gameEvents.i[3, 15]);
                s.Run("tap", "wait 1.4");
                Assert.Contains("row 15: - - Tile(Mover) - -", s.Show());
                // Only this strip's entry changes; the neighbouring lane's entry at the same row
                // and the entry for row 10 stay 0.
                Assert.Equal(1, MainValues.gameEvents.i[3, 15]);
                Assert.Equal(0, MainValues.gameEvents.i[4, 15]);
                Assert.Equal(0, MainValues.gameEvents.j[0, 5, 10]);
                s.Run("wait 4");
                Assert.True(MainValues.win);
            }
            using (Session s = GameTests.Play(rows))
            {
                // Dragging left keeps the ball off the stepping cell. The strip never moves, and
                // the ball falls at the start of the gap near row 14.
                s.Run("tap", "drag -1", "wait 4");
                Assert.True(MainValues.loose);
                Assert.InRange(Ball.z, 13.5f, 14.5f);
            }
        }

        [Fact]
        public void AutoMoverClosesTheGapByItself()
        {
            // Tile 15 fills lane 3 on rows 14 to 17, and row 17 also holds enemy 108.
            string[] rows = Gap((z, left) => z >= 14 && z <= 17 ? left + (z == 17 ? ",15:108,0" : ",15,0") : left + ",0,0");
            using (Session s = GameTests.Play(rows))
            {
                s.Run("tap", "wait 1.5");
                // An object named "On" appears once the mover has started.
                Assert.True(GameObject.Find("On") != null, "the activator shows it moved");
                s.Run("wait 4");
                Assert.True(MainValues.win);
            }
        }

        // A door and a TV gate of group 1 ride the auto mover into the ball's lane; the button of
        // group 2 on row 5 leaves them closed.
        [Fact]
        public void AButtonOfAnotherGroupLeavesWhatRidesOnAMoverClosed()
        {
            // The group-1 door (67) and TV gate (224) ride rows 15 and 16 of the mover. Row 5 adds
            // a group-2 button (65, "af_2") on the ball's path.
            string[] rows = Gap((z, left) => z >= 14 && z <= 17 ? left + (z == 15 ? ",15:67:n:1_t,0" : z == 16 ? ",15:224:n:1_t,0" : z == 17 ? ",15:108,0" : ",15,0") : left + ",0,0");
            rows[5] = "0,1,1:65:n:af_2,0,0";
            using (Session s = GameTests.Play(rows))
            {
                s.Run("tap", "wait 3");
                Assert.True(MainValues.loose);
                Assert.InRange(Ball.z, 14.5f, 15.5f);
                // The ball is stopped at row 15, and the gate's TV model stays shown.
                Assert.True(Object.FindObjectsOfType<TvGate>()[0].TvModel.activeSelf);
            }
        }

        [Fact]
        public void FragileGroupDropsBehindTheBallAndComesBackOnRestart()
        {
            // Fragile tile 9 lies in lane 2 on rows 10 to 12, and in lane 3 on row 12.
            string[] rows = Levels.Straight(40, (10, "1,1,9,1,1"), (11, "1,1,9,1,1"), (12, "1,1,9,9,1"));
            using (Session s = GameTests.Play(rows))
            {
                s.Run("tap", "wait 2.5");
                Assert.False(MainValues.loose);
                // These entries read 0 once the group has dropped; after Escape the entry at [3,
                // 10] reads 4 again.
                Assert.Equal(0, MainValues.gameEvents.i[3, 10]);
                Assert.Equal(0, MainValues.gameEvents.i[4, 12]);
                s.Run("key Escape");
                Assert.Equal(4, MainValues.gameEvents.i[3, 10]);
            }
        }

        [Fact]
        public void TurretOnAMoverLosesAndRegainsItsPartner()
        {
            // Row 25 pairs a turret in lane 0 with one riding a tile-15 mover in lane 4. Row 26
            // has another lane-0 turret and the mover's enemy 109.
            string[] rows = Levels.Straight(60, (25, "1:64:n:if_1_1,1,1,1,15:64:n:nf_1_1"), (26, "1:64:n:if_1_1,1,1,1,15:109"));
            using (Session s = GameTests.Play(rows))
            {
                s.Run("wait 0.5");
                Turret[] turrets = Object.FindObjectsOfType<Turret>();
                Turret moving = System.Array.Find(turrets, t => t.GetComponentInParent<ManagerDynamicGroups>() != null);
                // Before the mover runs, the row-25 turret's front is the one on the mover.
                Turret left25 = System.Array.Find(turrets, t => t.front == moving);
                Assert.NotNull(left25);
                s.Run("tap", "wait 2.5");
                Assert.Null(left25.front);
                Assert.NotNull(moving.front);
                Assert.Equal(moving, moving.front.front);
                // At row 26 the carried turret and the row-26 turret point at each other, and the
                // row-25 turret has lost its partner.
                Assert.Equal(26f, moving.transform.position.z, 3);
            }
            // With no partner on row 26 it keeps none.
            using (Session s = GameTests.Play(Levels.Straight(60, (25, "1:64:n:if_1_1,1,1,1,15:64:n:nf_1_1"), (26, "1,1,1,1,15:109"))))
            {
                s.Run("tap", "wait 2.5");
                // The only turret on a mover ends with no front.
                Assert.Null(System.Array.Find(Object.FindObjectsOfType<Turret>(), t => t.GetComponentInParent<ManagerDynamicGroups>() != null).front);
            }
            // Carried clear of the block beside it, an active turret's beam stops the ball on row 26.
            using (Session s = GameTests.Play(Levels.Straight(60, (25, "1,1,1,1:1,15:64:n:nt_1_5"), (26, "1,1,1,1,15:109"))))
            {
                s.Run("tap", "wait 4");
                Assert.True(MainValues.loose);
                // The carried turret's beam stops the ball between rows 25.5 and 26.5.
                Assert.InRange(Ball.z, 25.5f, 26.5f);
            }
        }

        // The ball jumps the beam of an active pair on row 25 and lands on the fragile group that
        // holds the right turret; when that turret drops, the left one beams alone.
        [Fact]
        public void TurretBeamsAloneWhenItsPartnerDrops()
        {
            // Tile 2 on row 23 comes before the row-25 beam. Fragile tile 9 runs in lane 4 on rows
            // 25 to 28 and in lanes 2 and 3 on row 28.
            using (Session s = GameTests.Play(Levels.Straight(50, (23, "1,1,2,1,1"), (25, "1:64:n:it_1_5,1,1,1,9:64:n:nt_1_5"), (26, "1,1,1,1,9"), (27, "1,1,1,1,9"), (28, "1,1,9,9,9"))))
            {
                // The left turret is the one with negative x.
                Turret left = System.Array.Find(Object.FindObjectsOfType<Turret>(), t => t.transform.position.x < 0);
                s.Run("tap", "wait 3.5");
                Assert.False(MainValues.loose);
                // The ball survives, and the left turret's laser is still on after its partner
                // dropped.
                Assert.True(left.laser.gameObject.activeSelf);
            }
        }
    }
}
