/*
 * Drives the cabin's back rooms through a Driver: each test enters a Cabin.Floor1 view, steers it
 * with key presses, events, cursor positions and frame steps, and checks saved state strings,
 * trigger flags and the view it ends in. The bomb and labyrinth puzzles are read and changed
 * through their private fields by name, using Driver.Get and Driver.Set. Turn and Select wait for
 * the bomb's state to settle, so each test's next input meets a stable view. Cables renders one
 * plate's cable layout as a string so that two layouts can be compared. Each test finishes with
 * run.AssertClean().
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The cabin's back rooms: Room4's shelf, combination lock, briefcase and bomb, Room5's
    /// labyrinth, Room6's bed and toy.
    /// </summary>
    [Collection("Game")]
    public class Floor1BackRoomsTests
    {
        /// <summary>
        /// Entering Room4 plays the shelf closing with input off, stores Shelf as "0", and leaves
        /// the shelf as a dead end.
        /// </summary>
        [Fact]
        public void FirstEntryShutsTheShelfBehindThePlayer()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                // Frames of 20 ms bring the shelf's one-second countdown to exactly zero.
                d.m_game.TargetElapsedTime = TimeSpan.FromMilliseconds(20);
                d.Enter("Cabin.Floor1.Room4", "View_1");
                Game g = d.m_game;
                // Input is already off on the frame of entry, before any shelf frame has run.
                Assert.False(g.m_input_enabled);
                Floor1.Reach(d, "Shelf", 300);
                Floor1.Arrive(d, "View_1", 600);
                Assert.Equal("0", d.State("Cabin.Floor1.Room4.Shelf"));
                Assert.True(g.m_input_enabled);

                // With Shelf at "0", the same event that leads to Room3 after the bomb (see the
                // last assertion of BombDefusedOpensTheShelfToRoom3) leaves the player in Room4.
                g.HandleEvent("Room4.onShelf");
                Floor1.Yes(d);
                // Two frames give the answer time to take effect before the location is read.
                d.Frames(2);
                Assert.Equal("Cabin.Floor1.Room4/View_1", Floor1.Where(d));
                run.AssertClean();
            }
        }

        /// <summary>
        /// The dials wrap at both ends, and so does the choice of dial.
        /// </summary>
        [Fact]
        public void LockOpensOn423AndTheBriefcaseGivesTheLockpickHalf()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room4", "Front_lock");
                Game g = d.m_game;
                // 7 4 8: the first dial down to 4, left round to the last dial and up through 9
                // and 0 to 3, then the middle one down to 2.
                foreach (Keys key in new Keys[] { Keys.Down, Keys.Down, Keys.Down, Keys.Left, Keys.Up, Keys.Up, Keys.Up, Keys.Up, Keys.Up, Keys.Left, Keys.Down })
                {
                    d.Press(key);
                }
                // After eleven presses the dials read 4 3 3, one step short, so the state is still
                // empty rather than "0".
                Assert.Equal("", d.State("Cabin.Floor1.Room4.BriefcaseUnlocked"));
                // The twelfth press takes the middle dial from 3 to 2, which makes 4 2 3 and
                // unlocks the briefcase at once.
                d.Press(Keys.Down);
                Assert.Equal("1", d.State("Cabin.Floor1.Room4.BriefcaseUnlocked"));
                Floor1.Arrive(d, "Briefcase_open", 300);

                // Taking the half sets Lockpick to "0" and turns off the view's third trigger, so
                // it cannot be taken again.
                g.HandleEvent("Lockpick1");
                Floor1.Yes(d);
                Assert.True(Floor1.Carries(d, "Lockpick1"));
                Assert.Equal("0", d.State("Cabin.Floor1.Room4.Lockpick"));
                Assert.False(d.Current().m_triggers[2].m_enabled);
                run.AssertClean();
            }
        }

        /// <summary>
        /// Presses a rotation key, then waits up to 120 checks for m_state to stop starting with
        /// "ROTATING", so the next key is not sent in the middle of a turn.
        /// </summary>
        static void Turn(Driver d, View bomb, Keys key)
        {
            d.Press(key);
            Assert.True(d.Until(() => !Driver.Get(bomb, "m_state").ToString().StartsWith("ROTATING"), 120));
        }

        /// <summary>
        /// Clicks the plate with the cursor, as the player selects it.
        /// </summary>
        static void Select(Driver d, View bomb, int plate)
        {
            // The trigger for plate n sits at index n - 1. The cursor goes 10 units inside the
            // rect's top-left corner, doubled to the cursor's scale.
            Rectangle r = ((CursorTrigger)bomb.m_triggers[plate - 1]).m_rect;
            d.m_game.m_cursor.m_pos = new Vector2((r.X + 10) * 2, (r.Y + 10) * 2);
            // One frame lets the game see the cursor over the trigger before A is pressed.
            d.Frames(1);
            d.Press(Keys.A);
            Assert.Equal("ROTATE_PLATE", Driver.Get(bomb, "m_state").ToString());
        }

        [Fact]
        public void BombDefusedOpensTheShelfToRoom3()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                // Same 20 ms frames as the shelf test, so the shelf's animation ends on a frame
                // boundary.
                d.m_game.TargetElapsedTime = TimeSpan.FromMilliseconds(20);
                d.Enter("Cabin.Floor1.Room4", "BombPuzzle");
                Game g = d.m_game;
                View bomb = d.Current();
                // The screwdriver must be used before any plate trigger is enabled.
                Assert.True(g.m_area.HandleUseEvent("Screwdriver"));
                // Plate number and the turns that bring its red and blue runs together.
                string[] plan = { "1R", "2L", "3RR", "4RR", "5R", "6R", "7RR", "8R", "9R", "10RR", "12R", "13L", "14R", "15RR", "16RR" };
                foreach (string step in plan)
                {
                    // For "10RR", trimming the leading digits leaves "RR"; 4 - 2 = 2 leading
                    // characters give plate 10, then two right turns.
                    string turns = step.TrimStart("0123456789".ToCharArray());
                    Select(d, bomb, int.Parse(step.Substring(0, step.Length - turns.Length)));
                    foreach (char c in turns)
                    {
                        if (c == 'R')
                        {
                            Turn(d, bomb, Keys.Right);
                        }
                        else
                        {
                            Turn(d, bomb, Keys.Left);
                        }
                    }
                    // A confirms the plate only while it is still selected; once the final plate
                    // is aligned, the state has moved on and no press is sent.
                    if (Driver.Get(bomb, "m_state").ToString() == "ROTATE_PLATE")
                    {
                        d.Press(Keys.A);
                    }
                }
                Assert.Equal("COMPLETED", Driver.Get(bomb, "m_state").ToString());

                // The defused bomb plays the shelf opening, stores Shelf as "1" and disables the
                // view's third trigger.
                Floor1.Reach(d, "ShelfOpen", 300);
                Floor1.Arrive(d, "View_1", 600);
                Assert.Equal("1", d.State("Cabin.Floor1.Room4.Shelf"));
                Assert.False(d.Current().m_triggers[2].m_enabled);
                g.HandleEvent("Room4.onShelf");
                Floor1.Yes(d);
                d.Frames(2);
                // With Shelf at "1", the shelf event now takes the player to Room3.
                Assert.Equal("Cabin.Floor1.Room3/View_1", Floor1.Where(d));
                run.AssertClean();
            }
        }

        [Fact]
        public void BombTimerRunningOutEndsTheGame()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room4", "BombPuzzle");
                Game g = d.m_game;
                View bomb = d.Current();
                g.m_area.HandleUseEvent("Screwdriver");
                Select(d, bomb, 1);
                // The first turn starts the two-minute timer.
                Turn(d, bomb, Keys.Right);
                // The two minutes but half a second have passed.
                Driver.Set(bomb, "m_timer", TimeSpan.FromSeconds(0.5));
                // Up to 60 checks are enough for 0.5 s to run out and set FAILED.
                Assert.True(d.Until(() => Driver.Get(bomb, "m_state").ToString() == "FAILED", 60));
                Floor1.Arrive(d, "GameOver", 400);
                // On the game-over view the game menu is off and the HUD shows text.
                Assert.False(g.m_game_menu_enabled);
                Assert.True(g.m_hud.IsShowingText());

                // Answering no returns to the start menu and clears the current area.
                Floor1.No(d);
                Assert.Equal(Game.GAME_STATE.START_MENU, g.m_state);
                Assert.Null(g.m_area);
                run.AssertClean();
            }
        }

        /// <summary>
        /// Reads the private m_plates list, takes the plate at the given index, and joins each
        /// cable's m_type with a trailing space. A plate with no cables gives "".
        /// </summary>
        static string Cables(View bomb, int index)
        {
            object plate = ((IList)Driver.Get(bomb, "m_plates"))[index];
            Array cables = (Array)plate.GetType().GetField("m_cables").GetValue(plate);
            string s = "";
            foreach (object cable in cables)
            {
                s += cable.GetType().GetField("m_type").GetValue(cable) + " ";
            }
            return s;
        }

        /// <summary>
        /// The plates wait for the screwdriver; a turn moves every cable a quarter round; the
        /// timer starts with the first turn, and from then on there is no way back.
        /// </summary>
        [Fact]
        public void BombTimerStartsWithTheFirstTurnAndThenHoldsThePlayer()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room4", "BombPuzzle");
                Game g = d.m_game;
                View bomb = d.Current();
                // Before the screwdriver, the first plate trigger is off.
                Assert.False(bomb.m_triggers[0].m_enabled);
                g.m_area.HandleUseEvent("Screwdriver");
                // After the screwdriver, trigger 16 is on, but the second-to-last trigger stays
                // off.
                Assert.True(bomb.m_triggers[16].m_enabled);
                Assert.False(bomb.m_triggers[bomb.m_triggers.Count - 2].m_enabled);

                Select(d, bomb, 1);
                // While a plate is selected, the back trigger is off.
                Assert.False(bomb.m_back_trigger.m_enabled);
                // Before any turn, B returns to plate selection, re-enables the back trigger, and
                // leaves the timer at its full two minutes.
                d.Press(Keys.B);
                Assert.Equal("SELECT_PLATE", Driver.Get(bomb, "m_state").ToString());
                Assert.True(bomb.m_back_trigger.m_enabled);
                Assert.Equal(TimeSpan.FromMinutes(2), (TimeSpan)Driver.Get(bomb, "m_timer"));

                string before = Cables(bomb, 0);
                Select(d, bomb, 1);
                // Right and then left restore the layout exactly, so each turn is undone by its
                // opposite.
                Turn(d, bomb, Keys.Right);
                Assert.NotEqual(before, Cables(bomb, 0));
                Turn(d, bomb, Keys.Left);
                Assert.Equal(before, Cables(bomb, 0));
                // The timer has run down only because a turn was made.
                Assert.True((TimeSpan)Driver.Get(bomb, "m_timer") < TimeSpan.FromMinutes(2));
                // After the timer has started, leaving the plate keeps the back trigger off, so
                // the player cannot leave the bomb.
                d.Press(Keys.A);
                Assert.Equal("SELECT_PLATE", Driver.Get(bomb, "m_state").ToString());
                Assert.False(bomb.m_back_trigger.m_enabled);
                run.AssertClean();
            }
        }

        [Fact]
        public void LabyrinthDropsTheCoinThenTheRing()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room5", "Front_zoom");
                Game g = d.m_game;
                // The flashlight is added directly, so this test needs no earlier pickup.
                g.m_inventory.AddItem("Flashlight");
                Assert.True(g.m_area.HandleUseEvent("Flashlight"));
                Floor1.Arrive(d, "LabyrinthPuzzle", 200);
                // From the start, left along the passage to the coin's spot.
                d.Hold(Keys.Left);
                Floor1.Reach(d, "Left_zoom", 600);
                // Hold with no keys ends the held key before the next run.
                d.Hold();
                // Reaching the coin's spot sets Coin to "1" and enables View_1's first trigger.
                Assert.Equal("1", d.State("Cabin.Floor1.Room5.Left_zoom.Coin"));
                Floor1.Arrive(d, "View_1", 600);
                Assert.True(d.Current().m_triggers[0].m_enabled);

                // Back in the room the flashlight opens the labyrinth only over the front.
                Assert.True(d.Until(() => g.m_over_trigger == d.Current().m_triggers[2], 20));
                Assert.True(g.m_area.HandleUseEvent("Flashlight"));
                Floor1.Arrive(d, "LabyrinthPuzzle", 200);
                // This run is steered by the cursor instead of keys, placed where it reaches the
                // ring's spot.
                g.m_cursor.m_pos = new Vector2(160, 580);
                Floor1.Reach(d, "Left_zoom", 200);
                Assert.Equal("1", d.State("Cabin.Floor1.Room5.Left_zoom.Ring"));
                // Dropping the ring also sets a flag on Floor2's hallway.
                Assert.Equal("1", d.State("Cabin.Floor2.Hallway.ShowLisey"));
                Floor1.Arrive(d, "View_1", 600);

                // Switching to Left_zoom makes the pickup events below apply to that view.
                g.m_area.SetCurrentView(g.m_area.GetView("Left_zoom"));
                g.HandleEvent("Ring");
                Floor1.Yes(d);
                g.HandleEvent("Room5.Left_zoom.onCoin");
                Floor1.Yes(d);
                Assert.True(Floor1.Carries(d, "Ring") && Floor1.Carries(d, "Coin"));
                // With both items taken, View_1's second trigger is off.
                Assert.False(g.m_area.GetView("View_1").m_triggers[1].m_enabled);
                run.AssertClean();
            }
        }

        /// <summary>
        /// A dropped item stays dropped, and touching a wall ends the run back in the room.
        /// </summary>
        [Fact]
        public void LabyrinthWallEndsTheRun()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                // The extra pair presets Coin to "0" before entry, as if the coin had already been
                // taken.
                d.Enter("Cabin.Floor1.Room5", "Front_zoom", "Cabin.Floor1.Room5.Left_zoom.Coin", "0");
                Game g = d.m_game;
                g.m_inventory.AddItem("Flashlight");
                g.m_area.HandleUseEvent("Flashlight");
                Floor1.Arrive(d, "LabyrinthPuzzle", 200);
                View maze = d.Current();
                // Placing the cursor here and running three frames starts play.
                g.m_cursor.m_pos = new Vector2(400, 340);
                d.Frames(3);
                Assert.Equal("PLAYING", Driver.Get(maze, "m_state").ToString());
                // The coin, already taken, is not dropped again.
                Assert.Equal("0", d.State("Cabin.Floor1.Room5.Left_zoom.Coin"));

                // The maze keeps a 640-pixel-wide collision array. Index 200 + 170 * 640 = 109000
                // is pixel (200, 170), which is half of the cursor's (400, 340).
                Color[] walls = (Color[])Driver.Get(maze, "m_collision_pixels");
                // Painting that pixel black puts a wall under the cursor, and the next frame fails
                // the run.
                walls[200 + 170 * 640] = Color.Black;
                d.Frames(1);
                Assert.Equal("FAILED", Driver.Get(maze, "m_state").ToString());
                Floor1.Arrive(d, "View_1", 300);
                run.AssertClean();
            }
        }

        [Fact]
        public void SheetUncoversTheToyDog()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Cabin.Floor1.Room6", "Left_zoom");
                Game g = d.m_game;
                // Before the sheet moves, the view's second trigger is off.
                Assert.False(d.Current().m_triggers[1].m_enabled);
                // The cursor starts on the sheet.
                d.Press(Keys.A);
                Floor1.Yes(d);
                // Moving the sheet switches the view to scene 1 and stores SheetMoved as "1".
                Assert.Equal(1, d.Current().m_current_scene);
                Assert.Equal("1", d.State("Cabin.Floor1.Room6.Left_zoom.SheetMoved"));

                // The cursor is moved onto the uncovered toy before A is pressed.
                g.m_cursor.m_pos = new Vector2(600, 200);
                d.Press(Keys.A);
                Floor1.Yes(d);
                Assert.True(Floor1.Carries(d, "ToyDog"));
                Assert.Equal("0", d.State("Cabin.Floor1.Room6.Left_zoom.Toy"));

                // B leaves to View_1, where the fifth trigger is now off.
                d.Press(Keys.B);
                Floor1.Arrive(d, "View_1", 300);
                Assert.False(d.Current().m_triggers[4].m_enabled);
                run.AssertClean();
            }
        }
    }
}
