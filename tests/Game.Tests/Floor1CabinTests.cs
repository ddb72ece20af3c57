/*
 * Drives the first three cabin rooms through a Driver: each test enters a Cabin.Floor1 view, sends
 * key presses and game events, and checks saved state strings, triggers and the view it ends in.
 * The lockpick and volume puzzles are steered or read through their private fields by name, using
 * Driver.Get and Driver.Set. Pour, Levels and Lamps wrap the repeated puzzle inputs and readings.
 * Each test finishes with run.AssertClean().
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The cabin's first floor: Room1's lockpick and hatch, Room2's volume puzzle, Room3's lamps
    /// and shelf.
    /// </summary>
    [Collection("Game")]
    public class Floor1CabinTests
    {
        /// <summary>
        /// The lockpick puzzle reads the two thumbsticks only; with no pad, each plate's goals are
        /// put where the resting sticks are.
        /// </summary>
        static void PickEveryPlate(Driver d, View puzzle)
        {
            // On every check, both goals are reset to zero before the view is compared, so each
            // new plate's goals match the resting sticks too. Up to 600 checks are allowed for the
            // puzzle to hand back control.
            bool left = d.Until(() =>
            {
                Driver.Set(puzzle, "m_ls_goal", Vector2.Zero);
                Driver.Set(puzzle, "m_rs_goal", Vector2.Zero);
                return d.Current() != puzzle;
            }, 600);
            // On failure, the message names the plate the puzzle stopped on.
            Assert.True(left, "still picking plate " + Driver.Get(puzzle, "m_current_plate"));
        }

        [Fact]
        public void LockpickOpensTheHatchToTheBasement()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room1", "Hole_zoom");
                Game g = d.m_game;
                // Pressing A with the cursor where it starts moves the carpet and stores
                // CarpetMoved as "1".
                d.Press(Keys.A);
                Floor1.Yes(d);
                Assert.Equal("1", d.State("Cabin.Floor1.Room1.CarpetMoved"));

                g.m_inventory.AddItem("Lockpick");
                // The probe records the area's events in m_log, so the completion event can be
                // counted.
                ProbeView probe = new ProbeView(g, g.m_area);
                Assert.True(g.m_area.HandleUseEvent("Lockpick"));
                Floor1.Arrive(d, "LockpickPuzzle", 200);
                PickEveryPlate(d, d.Current());
                Floor1.Arrive(d, "Hole_zoom", 200);
                // The last plate completes the puzzle once, however long the fade back runs.
                Assert.Single(probe.m_log, "Room1.LockpickPuzzle.Completed");
                Assert.Equal("1", d.State("Cabin.Floor1.Room1.HatchUnlocked"));
                // After the hatch unlocks, Hole_zoom shows its third scene.
                Assert.Equal(2, d.Current().m_current_scene);

                // A on the unlocked hatch, answered yes, takes the player to the basement.
                d.Press(Keys.A);
                Floor1.Yes(d);
                d.Frames(2);
                Assert.Equal("Cabin.Basement/View_1", Floor1.Where(d));
                run.AssertClean();
            }
        }

        /// <summary>
        /// The hatch answers the lockpick's halves with a hint and the carpet with nothing, and
        /// every entry to the puzzle starts again from the first plate.
        /// </summary>
        [Fact]
        public void LockpickNeedsBothHalvesAndStartsOverOnEveryEntry()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room1", "Hole_zoom");
                Game g = d.m_game;
                g.m_inventory.AddItem("Lockpick");
                // With the carpet still down, the hatch refuses the lockpick.
                Assert.False(g.m_area.HandleUseEvent("Lockpick"));
                // The event name is spelled as the game defines it.
                g.HandleEvent("Room1.Hole_zoom.MoveCapret");
                // One half is accepted only to show a hint in the HUD.
                Assert.True(g.m_area.HandleUseEvent("Lockpick1"));
                Assert.True(g.m_hud.IsShowingText());
                Floor1.Yes(d);

                Assert.True(g.m_area.HandleUseEvent("Lockpick"));
                Floor1.Arrive(d, "LockpickPuzzle", 200);
                View puzzle = d.Current();
                // Plates are picked until the current plate index reaches 2, then picking stops.
                // The limit is 200 checks.
                Assert.True(d.Until(() =>
                {
                    if ((int)Driver.Get(puzzle, "m_current_plate") == 2)
                    {
                        return true;
                    }
                    Driver.Set(puzzle, "m_ls_goal", Vector2.Zero);
                    Driver.Set(puzzle, "m_rs_goal", Vector2.Zero);
                    return false;
                }, 200));
                // Leaving before the last plate keeps HatchUnlocked empty.
                d.Press(Keys.B);
                Floor1.Arrive(d, "Hole_zoom", 300);
                Assert.Equal("", d.State("Cabin.Floor1.Room1.HatchUnlocked"));

                Assert.True(g.m_area.HandleUseEvent("Lockpick"));
                Floor1.Arrive(d, "LockpickPuzzle", 200);
                // The same view object is reused, and it resets to plate 0 and PICKING on each
                // entry.
                Assert.Equal(0, (int)Driver.Get(puzzle, "m_current_plate"));
                Assert.Equal("PICKING", Driver.Get(puzzle, "m_state").ToString());
                run.AssertClean();
            }
        }

        /// <summary>
        /// Sends a button event, then waits up to 600 checks for the fluid to settle in WAIT, or
        /// for COMPLETED after the final pour.
        /// </summary>
        static void Pour(Driver d, View puzzle, int button)
        {
            d.m_game.HandleEvent("VolumePuzzle.onButton" + button);
            Assert.True(d.Until(() => Driver.Get(puzzle, "m_state").ToString() == "WAIT" || Driver.Get(puzzle, "m_state").ToString() == "COMPLETED", 600));
        }

        /// <summary>
        /// Joins the four fluid levels with spaces, for example "8 0 0 0" once button 1 has filled
        /// the large tank.
        /// </summary>
        static string Levels(View puzzle)
        {
            return Driver.Get(puzzle, "m_fluid1_level") + " " + Driver.Get(puzzle, "m_fluid2_level") + " " +
                Driver.Get(puzzle, "m_fluid3_level") + " " + Driver.Get(puzzle, "m_fluid4_level");
        }

        [Fact]
        public void VolumePuzzleWithSixInTheLargeTankGivesTheLightbulb()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room2", "Front_zoom");
                Game g = d.m_game;
                g.m_inventory.AddItem("Pipe");
                // Using the pipe consumes it and opens the puzzle.
                Assert.True(g.m_area.HandleUseEvent("Pipe"));
                Assert.False(Floor1.Carries(d, "Pipe"));
                Floor1.Arrive(d, "VolumePuzzle", 200);
                View puzzle = d.Current();
                // By the overflow rules of the next test, the levels read 8 0 0 0, 3 5 0 0, 0 5 0
                // 3, 8 5 0 3, then 6 5 0 5.
                foreach (int button in new int[] { 1, 2, 4, 1, 4 })
                {
                    Pour(d, puzzle, button);
                }
                Assert.Equal("6 5 0 5", Levels(puzzle));

                // Reaching the first completion view already stores PuzzleCompleted as "1".
                Floor1.Reach(d, "PuzzleCompleted");
                Assert.Equal("1", d.State("Cabin.Floor1.Room2.PuzzleCompleted"));
                Floor1.Reach(d, "PuzzleCompleted2", 300);
                Floor1.Reach(d, "PuzzleCompleted3", 300);
                Floor1.Arrive(d, "View_1", 400);
                Assert.True(g.m_input_enabled);
                // The puzzle's first two triggers in View_1 are off once the puzzle is solved.
                Assert.False(d.Current().m_triggers[0].m_enabled);
                Assert.False(d.Current().m_triggers[1].m_enabled);

                // Switching to Left_zoom makes the Lightbulb event apply there.
                g.m_area.SetCurrentView(g.m_area.GetView("Left_zoom"));
                g.HandleEvent("Lightbulb");
                Floor1.Yes(d);
                Assert.True(Floor1.Carries(d, "Lightbulb"));
                Assert.Equal("1", d.State("Cabin.Floor1.Room2.LightbulbRemoved"));
                run.AssertClean();
            }
        }

        /// <summary>
        /// A pour fills what fits and leaves the rest in the large tank; presses are ignored while
        /// the fluid moves and when nothing can move; B drains everything, then leaves.
        /// </summary>
        [Fact]
        public void VolumePuzzleKeepsTheOverflowAndCancelDrainsFirst()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room2", "VolumePuzzle");
                Game g = d.m_game;
                View puzzle = d.Current();
                g.HandleEvent("VolumePuzzle.onButton1");
                // A press while fluid is still moving is ignored, so the levels still read 8 0 0
                // 0.
                g.HandleEvent("VolumePuzzle.onButton2");
                Assert.Equal("8 0 0 0", Levels(puzzle));
                Assert.True(d.Until(() => Driver.Get(puzzle, "m_state").ToString() == "WAIT", 600));
                Pour(d, puzzle, 3);
                // Tank three takes 3 of the 8, and the other 5 stay in the large tank.
                Assert.Equal("5 0 3 0", Levels(puzzle));
                g.HandleEvent("VolumePuzzle.onButton3");
                // With tank three full, another press changes nothing and the state stays WAIT.
                Assert.Equal("WAIT", Driver.Get(puzzle, "m_state").ToString());
                Pour(d, puzzle, 2);
                Assert.Equal("0 5 3 0", Levels(puzzle));
                g.HandleEvent("VolumePuzzle.onButton4");
                // With the large tank empty, button 4 has nothing to move.
                Assert.Equal("WAIT", Driver.Get(puzzle, "m_state").ToString());

                d.Press(Keys.B);
                // B first switches to DRAIN_FLUID and zeroes every level, then leaves, so
                // PuzzleCompleted stays empty.
                Assert.Equal("DRAIN_FLUID", Driver.Get(puzzle, "m_state").ToString());
                Assert.Equal("0 0 0 0", Levels(puzzle));
                Floor1.Arrive(d, "View_1", 600);
                Assert.Equal("", d.State("Cabin.Floor1.Room2.PuzzleCompleted"));
                run.AssertClean();
            }
        }

        /// <summary>
        /// Maps each letter to a lamp event: N left, S right, W back, E front. Any other character
        /// sends nothing.
        /// </summary>
        static void Lamps(Driver d, string letters)
        {
            foreach (char c in letters)
            {
                switch (c)
                {
                    case 'N': d.m_game.HandleEvent("Room3.onLeftLamp"); break;
                    case 'S': d.m_game.HandleEvent("Room3.onRightLamp"); break;
                    case 'W': d.m_game.HandleEvent("Room3.onBackLamp"); break;
                    case 'E': d.m_game.HandleEvent("Room3.onFrontLamp"); break;
                }
            }
        }

        [Fact]
        public void LampsLitInTheirOrderMoveTheShelfFromTheHole()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room3", "Left_zoom");
                Game g = d.m_game;
                g.m_inventory.AddItem("Lightbulb");
                // The lightbulb goes into the left lamp, sets LeftLamp to "1" and enables View_1's
                // fourth trigger.
                Assert.True(g.m_area.HandleUseEvent("Lightbulb"));
                Floor1.Arrive(d, "View_1", 600);
                Assert.Equal("1", d.State("Cabin.Floor1.Room3.LeftLamp"));
                Assert.True(d.Current().m_triggers[3].m_enabled);

                // From all lamps off, this order triggers the shelf animation.
                Lamps(d, "NSWEEWN");
                Floor1.Arrive(d, "Shelf", 200);
                Floor1.Arrive(d, "View_1", 600);
                Assert.Equal("1", d.State("Cabin.Floor1.Room3.ShelfMoved"));
                // Once the shelf has moved, View_1's first trigger, the hole, is enabled.
                Assert.True(d.Current().m_triggers[0].m_enabled);

                g.HandleEvent("Room3.onAskHole");
                Floor1.Yes(d);
                d.Frames(2);
                Assert.Equal("Cabin.Floor1.Room4/View_1", Floor1.Where(d));
                run.AssertClean();
            }
        }

        /// <summary>
        /// The sequence counts from the last time all lamps were off: one press before it spoils
        /// it, and switching every lamp off again starts it afresh.
        /// </summary>
        [Fact]
        public void LampSequenceStartsOverWhenAllLampsAreOff()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room3", "View_1", "Cabin.Floor1.Room3.LeftLamp", "1");
                Game g = d.m_game;
                // The leading S spoils the order, so nothing is activated. The sequence ends with
                // every lamp off, which empties m_combination.
                Lamps(d, "SNSWEEWN");
                Assert.Null(g.m_active_trigger);
                Assert.Equal("", (string)Driver.Get(d.Current(), "m_combination"));
                // Starting again from all lamps off, the correct order now makes the eighth
                // trigger active.
                Lamps(d, "NSWEEWN");
                Assert.Same(d.Current().m_triggers[7], g.m_active_trigger);
                run.AssertClean();
            }
        }
    }
}
