/*
 * Extension methods on Driver let tests play the second floor, the basement and the endings the
 * way the game is played. They click a rectangle trigger under the cursor, activate a skybox
 * trigger, use a carried item, take a pickup or answer HUD text. Private timers and text state of
 * views are reached through reflection (Hurry, SkipLines, Driver.Get and Driver.Set) to cut
 * scripted waits short while the scenes still make their own decisions. Most tests Enter an area
 * at a view, sometimes with saved states, then act. They then assert on state ids in the game
 * data, enabled flags of triggers, view names and extras unlocked in the settings. Current and
 * State are also used by the Floor1 tests.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays the second floor, the basement and the endings the way the game does: a trigger
    /// under the cursor and A, a trigger's own event, an item used on the view, a pickup taken.
    /// </summary>
    public static class Floor2
    {
        public static View Current(this Driver d)
        {
            // Throws NullReferenceException when no area is loaded, which is why Floor1.Arrive and
            // Reach check m_area before calling it.
            return d.m_game.m_area.m_current_view;
        }

        public static string State(this Driver d, string id)
        {
            // Ids are dotted strings such as "Cabin.Floor2.Hallway.BoxOpen". The tests expect ""
            // for a state never written.
            return d.m_game.m_game_data.GetState(id);
        }

        /// <summary>
        /// Runs frames until no view transition runs.
        /// </summary>
        public static void Settle(this Driver d, int max_frames = 600)
        {
            // One frame runs before the wait, so a transition started by the last input has had a
            // frame to begin before the null check. Another frame runs after it, so the new view
            // runs once with no trigger active.
            d.Frames(1);
            Assert.True(d.Until(() => d.m_game.m_active_trigger == null, max_frames));
            d.Frames(1);
        }

        /// <summary>
        /// Runs frames until the named view is on screen and its transition is over.
        /// </summary>
        public static void WaitFor(this Driver d, string view, int max_frames = 600)
        {
            // The failure message is the name of the view actually current.
            Assert.True(d.Until(() => d.Current().m_name == view, max_frames), d.Current().m_name);
            d.Settle(max_frames);
        }

        /// <summary>
        /// A rectangle trigger of a flat view: the cursor is put on it and A pressed.
        /// </summary>
        public static void Click(this Driver d, int index)
        {
            // The cast makes Click work only for CursorTrigger; any other trigger type throws
            // InvalidCastException.
            CursorTrigger trigger = (CursorTrigger)d.Current().m_triggers[index];
            // Waits up to 120 frames for the trigger to be enabled and for input to be allowed,
            // since a view can still be busy from the last click.
            Assert.True(d.Until(() => trigger.m_enabled && d.m_game.m_input_enabled, 120));
            Rectangle r = trigger.m_rect;
            // A rectangle puts the cursor at X + Width, Y + Height; e.g. a 40×20 rect at (100, 50)
            // puts it at (140, 70). Other area types leave the cursor where it is.
            if (trigger.m_area_type == CursorTrigger.AREATRIGGER_TYPE.RECTANGLE)
            {
                d.m_game.m_cursor.m_pos = new Vector2(r.X + r.Width, r.Y + r.Height);
            }
            d.Frames(1);
            // Assert.Same checks that the game found this very trigger after one frame, so a
            // different trigger at that point fails the test before A is pressed.
            Assert.Same(trigger, d.m_game.m_over_trigger);
            d.Press(Keys.A);
        }

        /// <summary>
        /// What A does over a trigger of a skybox view, whose hit test needs the view turned to it.
        /// </summary>
        public static void Activate(this Driver d, int index)
        {
            // The view's hit test is skipped: the trigger is handed straight to ActivateTrigger.
            // Only its enabled flag is checked; m_input_enabled is not, as it is in Click.
            Trigger trigger = d.Current().m_triggers[index];
            Assert.True(trigger.m_enabled);
            d.m_game.ActivateTrigger(trigger);
        }

        /// <summary>
        /// The inventory's use of a carried item on the current view.
        /// </summary>
        public static bool Use(this Driver d, string item)
        {
            // The item must already be carried, so a test cannot use an item it never added or
            // took. The return value is the area's answer to whether a view took the item.
            Assert.True(d.m_game.m_inventory.FindItem(item));
            return d.m_game.m_area.HandleUseEvent(item);
        }

        /// <summary>
        /// A pickup event asks the inventory, and A takes the item.
        /// </summary>
        public static void Take(this Driver d, string s_event)
        {
            // The event must open ASK_PICKUP at once, with no frames run, and one A must bring the
            // inventory back to IDLE.
            d.m_game.HandleEvent(s_event);
            Assert.Equal(Inventory.INVENTORY_STATE.ASK_PICKUP, d.m_game.m_inventory.m_state);
            d.Press(Keys.A);
            Assert.Equal(Inventory.INVENTORY_STATE.IDLE, d.m_game.m_inventory.m_state);
        }

        /// <summary>
        /// Answers the HUD's question or text with A (yes) or B (no).
        /// </summary>
        public static void Answer(this Driver d, Keys key)
        {
            // Unlike Floor1's Answer, this only waits for the text to close; a pickup question
            // that follows is not treated as the end.
            Assert.True(d.m_game.m_hud.IsShowingText());
            d.Press(key);
            Assert.True(d.Until(() => !d.m_game.m_hud.IsShowingText(), 60));
        }

        /// <summary>
        /// Ends a scripted wait of the view (its private m_timer) at once; nothing public moves
        /// these scenes on.
        /// </summary>
        public static void Hurry(View view)
        {
            // GetField with NonPublic | Instance does not return private fields of base classes,
            // so the view's own class must declare m_timer as a TimeSpan.
            FieldInfo f = view.GetType().GetField("m_timer", BindingFlags.NonPublic | BindingFlags.Instance);
            // Only shortens: a timer at or below 1 ms, including a negative one, is left alone, so
            // a wait that has already run out is not set back to 1 ms.
            if ((TimeSpan)f.GetValue(view) > TimeSpan.FromMilliseconds(1))
            {
                f.SetValue(view, TimeSpan.FromMilliseconds(1));
            }
        }

        /// <summary>
        /// Runs frames, hurrying each view's waits, until the named view is on screen.
        /// </summary>
        public static void HurryTo(this Driver d, string view, int max_frames = 900)
        {
            // The predicate runs once per frame and re-reads the current view, so after each view
            // change the new view's wait is hurried too.
            Assert.True(d.Until(() =>
            {
                // Views are hurried only while no trigger is active, so the timing of a transition
                // itself is not touched.
                if (d.m_game.m_active_trigger == null)
                {
                    Hurry(d.Current());
                }
                return d.Current().m_name == view;
            }, max_frames), d.Current().m_name);
        }

        /// <summary>
        /// Moves a view's spoken lines on to the end of the given line, which is fading out; the
        /// lines before it (seconds each) are not waited for.
        /// </summary>
        public static void SkipLines(View view, int index)
        {
            // The view's class must declare a private m_text_state. m_timer is optional: when it
            // is present it is cleared, so no pending wait holds the line back.
            FieldInfo state = view.GetType().GetField("m_text_state", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo timer = view.GetType().GetField("m_timer", BindingFlags.NonPublic | BindingFlags.Instance);
            if (timer != null)
            {
                timer.SetValue(view, TimeSpan.Zero);
            }
            Driver.Set(view, "m_text_index", index);
            Driver.Set(view, "m_text_alpha", 0.0f);
            // Enum.Parse uses the field's own enum type, so each such view's private text state
            // enum must have a FADE_OUT member.
            state.SetValue(view, Enum.Parse(state.FieldType, "FADE_OUT"));
        }

    }

    [Collection("Game")]
    public class Floor2AreaTests
    {
        /// <summary>
        /// From the game's start through every door of the second floor, the basement, the start
        /// and White, each door raising its own event (or changing area as it does).
        /// </summary>
        [Fact]
        public void EveryAreaLoadsFromItsDoor()
        {
            using (Driver d = new Driver())
            {
                // Starts from the menu and a new game instead of Enter, so the intro climb, the
                // first view and the logo play as the game shows them.
                d.StartMenu();
                d.m_game.onNewGame();
                d.Frames(1);
                // The climb takes A once its wait and the first second of the climb are over.
                View climb = d.Current();
                Assert.Equal("IntroClimb", climb.m_name);
                // The climb's private m_timer is polled for up to 600 frames until it drops below
                // zero, before A is pressed.
                Assert.True(d.Until(() => (TimeSpan)Driver.Get(climb, "m_timer") < TimeSpan.Zero, 600));
                d.Press(Keys.A);
                d.WaitFor("View_1");
                // The question at View_1 is answered no, and trigger 1 then goes on to the logo.
                d.Answer(Keys.B);
                d.Activate(1);
                d.WaitFor("Logo");
                // Escape skips the logo once its first black second is over.
                View logo = d.Current();
                // The state is compared by its enum member name through ToString, so it needs no
                // access to the view's private enum type.
                Assert.True(d.Until(() => Driver.Get(logo, "m_state").ToString() != "WAIT", 600));
                d.Press(Keys.Escape);
                d.Frames(2);
                Assert.Equal("Outside", d.m_game.m_area.m_name);

                // The stairs of room 1.
                d.m_game.ChangeArea("Cabin.Floor2.Hallway", "View_1", false);
                d.Frames(2);
                // The doors of the second floor start from the hallway's Right_zoom events.
                Floor1.Door(d, "Hallway.Right_zoom.onRightDoor", "Cabin.Floor2.Room7", "View_1");
                // Room7's coin is taken through its pickup question, and its state becomes "0".
                d.Take("Coin");
                Assert.Equal("0", d.State("Cabin.Floor2.Room7.Coin"));
                Floor1.Door(d, "Floor2.Room7.onBackDoor", "Cabin.Floor2.Hallway", "View_1");
                // The full version's door stays shut in the trial, and opens once paid.
                Floor1.Door(d, "Hallway.Right_zoom.onLeftDoor", "Cabin.Floor2.Hallway", "View_1");
                // SimulateTrialMode is a static XNA setting and is not set back here, so later
                // tests in the same process see trial mode off.
                Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = false;
                // The door event raised just before, still in trial mode, left the game in the
                // hallway; the same event now leads to Room8.
                Floor1.Door(d, "Hallway.Right_zoom.onLeftDoor", "Cabin.Floor2.Room8", "View_1");
                Floor1.Door(d, "Floor2.Room8.onLeftRoom", "Cabin.Floor2.Room9", "View_1");
                // Room9's trigger 3 opens Window_zoom, and B goes back to View_1.
                d.Activate(3);
                d.WaitFor("Window_zoom");
                d.Press(Keys.B);
                d.WaitFor("View_1");
                Floor1.Door(d, "Floor2.Room9.onBackRoom", "Cabin.Floor2.Room8", "View_1");
                Floor1.Door(d, "Floor2.Room8.onBackDoor", "Cabin.Floor2.Hallway", "View_1");
                Floor1.Door(d, "Floor2.Hallway.View_2.onLeftDoor", "Cabin.Floor2.Babyroom", "View_1");
                Floor1.Door(d, "Floor2.Babyroom.onBackDoor", "Cabin.Floor2.Hallway", "View_2");

                // The right door of the hallway's View_2 is locked at first: it keeps the game in
                // the hallway and shows text, answered with A.
                Floor1.Door(d, "Floor2.Hallway.View_2.onRightDoor", "Cabin.Floor2.Hallway", "View_2");
                d.Answer(Keys.A);
                d.m_game.m_inventory.AddItem("Key02");
                // The over trigger is set to trigger 3 directly, as if the cursor were on the
                // lock, before the key is used.
                d.m_game.m_over_trigger = d.Current().m_triggers[3];
                Assert.True(d.Use("Key02"));
                // The key is used up when the door opens.
                Assert.False(d.m_game.m_inventory.FindItem("Key02"));
                Floor1.Door(d, "Floor2.Hallway.View_2.onRightDoor", "Cabin.Floor2.Artroom", "View_1");
                Floor1.Door(d, "Floor2.Artroom.onBackDoor", "Cabin.Floor2.Hallway", "View_2");

                // The hatch of room 1.
                d.m_game.ChangeArea("Cabin.Basement", "View_1", false);
                d.Frames(2);
                Assert.Equal("Cabin.Basement", d.m_game.m_area.m_name);
                // The basement's last view leads to Start, and Start's front door to White.
                Floor1.Door(d, "Basement.View_11.onDoor", "Start", "View_1");
                Floor1.Door(d, "Start.onFrontDoor", "White", "View_1");
            }
        }
    }

    [Collection("Game")]
    public class Floor2HallwayTests
    {
        /// <summary>
        /// Opens the plate puzzle from Front_zoom and turns every plate into place. The view then
        /// moves to the open box, where three items are taken.
        /// </summary>
        [Fact]
        public void PlatePuzzleOpensTheBox()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Hallway", "Front_zoom");
                d.Click(0);
                d.Settle();
                View view = d.Current();
                Assert.Equal("Puzzle1", view.m_name);

                // Plate 4 is selected first; each plate is turned back one step, plate 2 three.
                int[] steps = { 1, 1, 3, 1, 1 };
                // steps is indexed by plate and plates run from 4 down to 0, so plate 2 gets three
                // turns: 1 + 1 + 3 + 1 + 1 = 7 Left presses in all.
                for (int plate = 4; plate >= 0; plate--)
                {
                    // Left moves the selection on to the next plate, except before plate 4, which
                    // is the one selected first.
                    if (plate < 4)
                    {
                        d.Press(Keys.Left);
                    }
                    // An A before and an A after the turns frame each plate; for plate 0, the
                    // last, the closing A is left out.
                    d.Press(Keys.A);
                    for (int s = 0; s < steps[plate]; s++)
                    {
                        d.Press(Keys.Left);
                        // Each turn is waited out, up to 120 frames, until the view leaves
                        // ROTATING_PLATE_LEFT, before the next key is pressed.
                        Assert.True(d.Until(() => Driver.Get(view, "m_state").ToString() != "ROTATING_PLATE_LEFT", 120));
                    }
                    if (plate > 0)
                    {
                        d.Press(Keys.A);
                    }
                }
                d.Settle();
                Assert.Equal("Front_box_open", d.Current().m_name);
                Assert.Equal("1", d.State("Cabin.Floor2.Hallway.BoxOpen"));
                Assert.True(d.m_game.m_game_settings.m_extras8_unlocked);
                // The text shown when the box opens is answered first; then the three pickups are
                // taken in order.
                d.Answer(Keys.A);
                d.Take("Plate");
                d.Take("Compass");
                d.Take("DiaryPage03");
                Assert.True(d.m_game.m_inventory.FindItem("Plate"));
                Assert.Equal("0", d.State("Cabin.Floor2.Hallway.Front_box.Compass"));
                // Once the box is empty, its third trigger is off.
                Assert.False(d.Current().m_triggers[2].m_enabled);
            }
        }

        [Fact]
        public void PlankOverTheHoleAndTheBalanceWalk()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Hallway", "Left_hole");
                d.m_game.m_inventory.AddItem("Plank");
                // Using the plank at Left_hole has four effects. It moves back to View_1, saves
                // the plank under the hole, removes it from the inventory and turns trigger 4 off.
                Assert.True(d.Use("Plank"));
                d.Settle();
                Assert.Equal("View_1", d.Current().m_name);
                Assert.Equal("1", d.State("Cabin.Floor2.Hallway.Left_hole.Plank"));
                Assert.False(d.m_game.m_inventory.FindItem("Plank"));
                Assert.False(d.Current().m_triggers[4].m_enabled);

                // Trigger 5 asks before the walk; one frame lets the question show. B keeps the
                // player in place.
                d.Activate(5);
                d.Frames(1);
                d.Answer(Keys.B);
                // The second try, answered with A, starts BalanceSequence.
                d.Activate(5);
                d.Frames(1);
                d.Answer(Keys.A);
                d.Settle();
                Assert.Equal("BalanceSequence", d.Current().m_name);
            }
        }

        /// <summary>
        /// Steers against the tilt until the walk's animation ends; the walk is moved on to its
        /// last second once it starts.
        /// </summary>
        [Fact]
        public void BalanceWalkCrossesTheHole()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Hallway", "View_1");
                d.m_game.HandleEvent("Floor2.Hallway.View_1.onBalance");
                d.Settle();
                View view = d.Current();
                Assert.Equal("BalanceSequence", view.m_name);
                // The walk is the animation of the view's first scene, cast down to
                // TextureAnimation so its frame can be set.
                TextureAnimation walk = (TextureAnimation)((SceneAnimation)view.m_scenes[0]).m_animation;
                // SetFrame is only called once the animation is playing, within 200 frames.
                Assert.True(d.Until(() => walk.m_state == Animation2D.ANIM_STATE.ANIM_STATE_PLAYING, 200));
                // The walk jumps to five frames before m_end_frame.
                walk.SetFrame(walk.m_end_frame - 5);
                // The loop ends when the view changes, when a transition starts, or after 300
                // frames.
                for (int i = 0; i < 300 && d.Current() == view && d.m_game.m_active_trigger == null; i++)
                {
                    float balance = (float)Driver.Get(view, "m_balance");
                    // The key leans against the private m_balance: Left while it is above 0, Right
                    // when it is 0 or below.
                    if (balance > 0)
                    {
                        d.Hold(Keys.Left);
                    }
                    else
                    {
                        d.Hold(Keys.Right);
                    }
                    d.Frames(1);
                }
                // Hold with no keys releases the steering key before settling.
                d.Hold();
                d.Settle();
                Assert.Equal("View_2", d.Current().m_name);
            }
        }

        [Fact]
        public void BalanceWalkLeftAloneFalls()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Hallway", "View_1");
                d.m_game.HandleEvent("Floor2.Hallway.View_1.onBalance");
                d.Settle();
                Assert.Equal("BalanceSequence", d.Current().m_name);
                // No key is held, so the balance is left to itself, and the walk must end on
                // GameOver, with text shown, within 900 frames.
                Assert.True(d.Until(() => d.Current().m_name == "GameOver", 900));
                Assert.True(d.m_game.m_hud.IsShowingText());
            }
        }

        [Fact]
        public void LiseyOnTheStairsAsksWhomToSave()
        {
            using (Driver d = new Driver())
            {
                // ShowLisey is set to "1" before entering, and the test later expects the answer
                // to clear it to "0".
                d.Enter("Cabin.Floor2.Hallway", "View_1", "Cabin.Floor2.Hallway.ShowLisey", "1");
                View view = d.Current();
                d.m_game.HandleEvent("Floor2.Hallway.onStairs");
                // The stairs event turns input off at once, before any frame runs.
                Assert.False(d.m_game.m_input_enabled);
                Assert.True(d.Until(() => !(bool)Driver.Get(view, "m_first_look"), 300));
                Floor2.SkipLines(view, 4);
                Assert.True(d.Until(() => d.m_game.m_hud.IsShowingText(), 120));
                d.Answer(Keys.A);
                // A sets Game.SaveLisey to "1" and clears ShowLisey, so the scene is not played a
                // second time.
                Assert.Equal("1", d.State("Game.SaveLisey"));
                Assert.Equal("0", d.State("Cabin.Floor2.Hallway.ShowLisey"));
                Assert.True(d.Until(() => d.m_game.m_input_enabled, 300));
                d.m_game.HandleEvent("Floor2.Hallway.onStairs");
                // Once input is back, the stairs event only shows text.
                Assert.True(d.m_game.m_hud.IsShowingText());
            }
        }
    }

    [Collection("Game")]
    public class Floor2ArtroomTests
    {
        /// <summary>
        /// Puts an item in each of the three bowls in turn, moving between the bowl views, which
        /// opens the right hole. Then takes the three pickups inside.
        /// </summary>
        [Fact]
        public void BowlsInOrderOpenTheRightHole()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Artroom", "Right_bowl_2");
                foreach (string item in new string[] { "Ring", "Cross", "Napp" })
                {
                    d.m_game.m_inventory.AddItem(item);
                }
                Assert.True(d.Use("Cross"));
                // After each item is used, B is pressed and the view settles; the next bowl is
                // then reached through a trigger of the view that follows.
                d.Press(Keys.B);
                d.Settle();
                d.Activate(6);
                d.Settle();
                Assert.True(d.Use("Napp"));
                d.Press(Keys.B);
                d.Settle();
                d.Activate(4);
                d.Settle();
                Assert.Equal("Right_bowl_1", d.Current().m_name);
                Assert.True(d.Use("Ring"));
                // The ring in the last bowl opens the hole: the view goes back to View_1, and
                // Right_hole is set to "1".
                d.WaitFor("View_1");
                Assert.Equal("1", d.State("Cabin.Floor2.Artroom.Right_hole"));

                d.Activate(7);
                d.Settle();
                // Trigger 7 leads into the hole; after the three pickups its trigger 1 is off.
                Assert.Equal("Right_hole", d.Current().m_name);
                d.Take("Gun");
                d.Take("Bullet");
                d.Take("Lockpick2");
                Assert.Equal("0", d.State("Cabin.Floo2.Artroom.Right_hole.Gun"));
                Assert.False(d.Current().m_triggers[1].m_enabled);
            }
        }

        [Fact]
        public void AWrongBowlKeepsTheHoleShutAndGivesItsItemBack()
        {
            using (Driver d = new Driver())
            {
                // The other two bowls start full, holding items "3" and "2". With the ring in bowl
                // 1 all three bowls hold an item, and the hole must stay shut.
                d.Enter("Cabin.Floor2.Artroom", "Right_bowl_1",
                    "Cabin.Floor2.Artroom.Right_bowl_2.Item", "3", "Cabin.Floor2.Artroom.Right_bowl_3.Item", "2");
                d.m_game.m_inventory.AddItem("Ring");
                Assert.True(d.Use("Ring"));
                View bowl = d.Current();
                // The ring's animation is waited out by polling the private m_ring_anim until it
                // is null.
                Assert.True(d.Until(() => Driver.Get(bowl, "m_ring_anim") == null, 600));
                Assert.Equal("Right_bowl_1", d.Current().m_name);
                // "" means the hole's state was never written.
                Assert.Equal("", d.State("Cabin.Floor2.Artroom.Right_hole"));
                // A bowl that holds an item takes no other until its own is taken back.
                d.m_game.m_inventory.AddItem("Cross");
                // A full bowl refuses the cross (false), and bowl 1 still holds item "1".
                Assert.False(d.Use("Cross"));
                Assert.Equal("1", d.State("Cabin.Floor2.Artroom.Right_bowl_1.Item"));
                // Click presses A on the bowl's trigger, and the second A answers the pickup
                // question. This gives the ring back, clears the bowl's state to "" and turns
                // trigger 0 off.
                d.Click(0);
                d.Press(Keys.A);
                Assert.True(d.m_game.m_inventory.FindItem("Ring"));
                Assert.Equal("", d.State("Cabin.Floor2.Artroom.Right_bowl_1.Item"));
                Assert.False(d.Current().m_triggers[0].m_enabled);
                foreach (string view in new string[] { "Right_bowl_2", "Right_bowl_3" })
                {
                    // Each other bowl is loaded directly and refuses the ring, and the states they
                    // started with are kept.
                    d.m_game.ChangeArea("Cabin.Floor2.Artroom", view, false);
                    d.Frames(2);
                    Assert.False(d.Use("Ring"));
                }
                Assert.Equal("3", d.State("Cabin.Floor2.Artroom.Right_bowl_2.Item"));
                Assert.Equal("2", d.State("Cabin.Floor2.Artroom.Right_bowl_3.Item"));
            }
        }
    }

    [Collection("Game")]
    public class Floor2BabyroomTests
    {
        [Fact]
        public void BlackboardLettersSpellTheName()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Babyroom", "View_1");
                d.Activate(2);
                d.Settle();
                Assert.Equal("Left_puzzle", d.Current().m_name);
                // Eleven steps, each a click on a slot followed by Right and A; the list is the
                // slot order the puzzle is solved in.
                foreach (int slot in new int[] { 2, 1, 0, 5, 4, 3, 2, 1, 4, 3, 5 })
                {
                    d.Click(slot);
                    d.Press(Keys.Right);
                    d.Press(Keys.A);
                }
                // The finished puzzle goes back to View_1 and saves Completed as "1".
                d.WaitFor("View_1");
                Assert.Equal("1", d.State("Cabin.Floor2.Babyroom.Left_puzzle.Completed"));
                d.Activate(3);
                d.Settle();
                Assert.Equal("Back_zoom", d.Current().m_name);
                // Two pickups from Back_zoom, then B back to View_1, where trigger 3 is off once
                // the spot is empty.
                d.Take("Napp");
                d.Take("ToyMonkey");
                d.Press(Keys.B);
                d.Settle();
                Assert.False(d.Current().m_triggers[3].m_enabled);
                Assert.True(d.m_game.m_inventory.FindItem("ToyMonkey"));
            }
        }

        [Fact]
        public void ToysInOrderRaiseTheBaby()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Babyroom", "Front_puzzle");
                foreach (string item in new string[] { "ToyDog", "ToyMonkey", "ToyRaccoon" })
                {
                    d.m_game.m_inventory.AddItem(item);
                }
                string[] toys = { "ToyDog", "ToyMonkey", "ToyRaccoon" };
                // Slot i takes toys[i]. Each click opens the slot, each use must be accepted, and
                // after settling the view must be Front_puzzle again before the next slot.
                for (int slot = 0; slot < 3; slot++)
                {
                    d.Click(slot);
                    d.Settle();
                    Assert.True(d.Use(toys[slot]));
                    d.Settle();
                    Assert.Equal("Front_puzzle", d.Current().m_name);
                }
                // The state reads "3" after the third toy; below, it is checked for "4" once the
                // baby wakes.
                Assert.Equal("3", d.State("Cabin.Floor2.Babyroom.ToyPuzzle.Completed"));
                d.Press(Keys.B);
                d.Settle();
                Assert.Equal("View_1", d.Current().m_name);
                // Facing the door wakes the baby; its waits are hurried.
                View view = d.Current();
                // Rotating to (0, π) faces the door. The predicate also hurries the view's timer
                // every frame, and up to 3000 frames are allowed.
                view.SetCameraRotation(new Vector2(0, MathHelper.Pi));
                Assert.True(d.Until(() => { Floor2.Hurry(view); return d.State("Cabin.Floor2.Babyroom.ToyPuzzle.Completed") == "4"; }, 3000));
                Assert.True(d.Until(() => d.m_game.m_input_enabled, 300));
                // Trigger 5 leads to Front_hole, where the stick reaches the key. A takes it, and
                // the hole's Key state becomes "0".
                d.Activate(5);
                d.Settle();
                Assert.Equal("Front_hole", d.Current().m_name);
                d.m_game.m_inventory.AddItem("Stick");
                Assert.True(d.Use("Stick"));
                d.Press(Keys.A);
                Assert.True(d.m_game.m_inventory.FindItem("Key02"));
                Assert.Equal("0", d.State("Cabin.Floor2.Babyroom.Front_hole.Key"));
            }
        }

        [Fact]
        public void ToysOutOfOrderLeaveTheBabyAsleepAndComeBack()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Babyroom", "Front_puzzle");
                foreach (string item in new string[] { "ToyDog", "ToyMonkey", "ToyRaccoon" })
                {
                    d.m_game.m_inventory.AddItem(item);
                }
                // The toys go to slots 0, 2 and 1 in that order, so the monkey and the raccoon are
                // swapped compared with the passing order.
                int[] slots = { 0, 2, 1 };
                string[] toys = { "ToyDog", "ToyRaccoon", "ToyMonkey" };
                for (int i = 0; i < 3; i++)
                {
                    d.Click(slots[i]);
                    d.Settle();
                    Assert.True(d.Use(toys[i]));
                    d.Settle();
                }
                // Toys out of order leave Completed unwritten.
                Assert.Equal("", d.State("Cabin.Floor2.Babyroom.ToyPuzzle.Completed"));
                // Trigger 3 gives a toy back. After its A the dog is carried again, the Left state
                // is cleared, trigger 0 is on again and trigger 3 is off.
                d.Click(3);
                d.Press(Keys.A);
                Assert.True(d.m_game.m_inventory.FindItem("ToyDog"));
                Assert.Equal("", d.State("Cabin.Floor2.Babyroom.ToyPuzzle.Left"));
                Assert.True(d.Current().m_triggers[0].m_enabled);
                Assert.False(d.Current().m_triggers[3].m_enabled);
            }
        }
    }

    [Collection("Game")]
    public class Floor2Room8Tests
    {
        [Fact]
        public void PicturePuzzleAndTheMissingPlateOpenTheWall()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Room8", "View_1");
                d.Activate(2);
                d.Settle();
                Assert.Equal("PicturePuzzle", d.Current().m_name);
                // The nine picture slots are triggers 3 to 11, so slot s is clicked as 3 + s; the
                // 18 clicks are one order that solves the picture.
                foreach (int slot in new int[] { 5, 4, 1, 0, 3, 4, 1, 2, 5, 8, 7, 6, 3, 0, 1, 4, 7, 8 })
                {
                    d.Click(3 + slot);
                }
                // Completion is polled for up to 120 frames, since the last slide finishes over
                // several frames.
                Assert.True(d.Until(() => d.State("Cabin.Floor2.Room8.PicturePuzzle.Completed") == "1", 120));
                Assert.True(d.m_game.m_game_settings.m_extras7_unlocked);
                d.Answer(Keys.A);
                d.m_game.m_inventory.AddItem("Plate");
                // The plate is used on the finished picture; the view returns to View_1, and
                // Completed moves from "1" to "2".
                Assert.True(d.Use("Plate"));
                d.WaitFor("View_1");
                Assert.Equal("2", d.State("Cabin.Floor2.Room8.PicturePuzzle.Completed"));
                // The open wall takes the place of the first stage's picture, layer 0 of its side.
                System.Collections.IList left = (System.Collections.IList)Driver.Get(((SkyboxView)d.Current()).m_SBS, "m_left_layer_images");
                // The private layer list of m_SBS is read through Driver.Get as an IList, so its
                // element type need not be known here.
                Assert.Null(left[0]);
                d.Activate(3);
                d.Settle();
                Assert.Equal("Left_hole", d.Current().m_name);
                // Trigger 3 leads into the opened wall, where three pickups are taken in order.
                d.Take("Pipe");
                d.Take("DiaryPage04");
                d.Take("Cross");
                Assert.True(d.m_game.m_inventory.FindItem("Cross"));
                Assert.Equal("0", d.State("Cabin.Floor2.Room8.Pipe"));
            }
        }

        [Fact]
        public void OnlyPlatesBesideTheGapSlideAndTheLostPlateWaitsForTheWholePicture()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Room8", "View_1");
                d.Activate(2);
                d.Settle();
                View view = d.Current();
                // Only slots 5 and 7 start enabled; e.g. slot 5 is trigger 8 and slot 7 is trigger
                // 10.
                for (int slot = 0; slot < 9; slot++)
                {
                    Assert.Equal(slot == 5 || slot == 7, view.m_triggers[3 + slot].m_enabled);
                }
                d.m_game.m_inventory.AddItem("Plate");
                // A plate used too early is still accepted (true) but only shows text; it stays
                // carried, and Completed stays "".
                Assert.True(d.Use("Plate"));
                Assert.True(d.m_game.m_hud.IsShowingText());
                Assert.True(d.m_game.m_inventory.FindItem("Plate"));
                Assert.Equal("", d.State("Cabin.Floor2.Room8.PicturePuzzle.Completed"));
            }
        }
    }

    [Collection("Game")]
    public class Floor2Room9Tests
    {
        [Fact]
        public void BallsSortedByColourOpenTheBox()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Room9", "View_1");
                d.Activate(2);
                d.Settle();
                Assert.Equal("Left_zoom", d.Current().m_name);
                d.Click(0);
                d.Settle();
                Assert.Equal("BallsPuzzle", d.Current().m_name);
                // Each pin name is a letter and one digit, the order that solves the balls puzzle.
                string[] pins = { "V4", "V6", "H6", "V5", "V7", "H0", "H4", "V2", "H2", "H7", "V3",
                    "H1", "V6", "V4", "H6", "V7", "V2", "H3", "V5", "H7", "V3", "H5" };
                foreach (string pin in pins)
                {
                    // Only one digit is read. "V" pins are triggers 0 to 7 and "H" pins are 8
                    // higher, e.g. "V4" is trigger 4 and "H6" is trigger 14.
                    int index = pin[1] - '0';
                    if (pin[0] == 'H')
                    {
                        index += 8;
                    }
                    d.Click(index);
                }
                // The solved puzzle returns to Left_zoom and sets Completed to "1"; the text that
                // follows is answered before the raccoon is taken.
                d.WaitFor("Left_zoom");
                Assert.Equal("1", d.State("Cabin.Floor2.Room9.BallsPuzzle.Completed"));
                Assert.True(d.m_game.m_game_settings.m_extras6_unlocked);
                d.Answer(Keys.A);
                d.Take("ToyRaccoon");
                Assert.Equal("0", d.State("Cabin.Floor2.Room9.Left_zoom.Raccoon"));
            }
        }

        [Fact]
        public void TheTopRowStaysWhileAColumnIsPushedDown()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor2.Room9", "Left_zoom");
                d.Click(0);
                d.Settle();
                View view = d.Current();
                // Pin H2 is trigger 8 + 2 = 10; trigger 0 is clicked after it.
                d.Click(8 + 2);
                d.Click(0);
                // The state is compared by name until the view is back in SELECT_PIN, for up to
                // 600 frames.
                Assert.True(d.Until(() => Driver.Get(view, "m_state").ToString() == "SELECT_PIN", 600));
                Assert.True(view.m_triggers[0].m_enabled);
                Assert.False(view.m_triggers[1].m_enabled);
                // The private jagged array m_ball_locations is read twice: [0][0] must still be 0,
                // and [0][1] must be -1.
                Assert.Equal(0, ((int[][])Driver.Get(view, "m_ball_locations"))[0][0]);
                Assert.Equal(-1, ((int[][])Driver.Get(view, "m_ball_locations"))[0][1]);
            }
        }
    }

    [Collection("Game")]
    public class Floor2BasementTests
    {
        [Fact]
        public void LetterPlatesWakeTheSpiritsAndTheMazeLeadsOut()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Basement", "View_1");
                // The area is cast to its own class so that m_haunted and the spirits can be read.
                World.Cabin.Basement.Basement basement = (World.Cabin.Basement.Basement)d.m_game.m_area;
                d.Activate(1);
                d.Settle();
                Assert.Equal("Left_puzzle", d.Current().m_name);
                // Plates r m l e f e y o u s go to the squares as "free my soul".
                int[] plates = { 4, 0, 3, 5, 1, 6, 9, 7, 8, 2 };
                for (int square = 0; square < 10; square++)
                {
                    // Plate triggers are 0 to 9 and square triggers 10 to 19; each plate is
                    // clicked, then the square it goes to.
                    d.Click(plates[square]);
                    d.Click(10 + square);
                }
                d.WaitFor("View_1");
                // Completed reads "3" once the word is placed, and the basement turns haunted.
                Assert.True(basement.m_haunted);
                Assert.Equal("3", d.State("Cabin.Basement.Left_puzzle.Completed"));
                Assert.False(d.Current().m_triggers[1].m_enabled);

                // View_1's trigger 2 starts the maze. From View_4 on, trigger 0 leads on view by
                // view.
                d.Activate(2);
                d.WaitFor("View_2");
                d.Activate(1);
                d.WaitFor("View_3");
                // The step out of View_3 asks first, answered with A.
                d.Activate(1);
                d.Frames(1);
                d.Answer(Keys.A);
                d.WaitFor("View_4");
                foreach (string view in new string[] { "View_5", "View_6", "View_7", "View_8", "View_9", "View_10", "View_11" })
                {
                    d.Activate(0);
                    d.WaitFor(view);
                }
                // The last trigger 0 leaves the basement for Start and writes DoorState "1".
                d.Activate(0);
                d.Frames(3);
                Assert.Equal("Start", d.m_game.m_area.m_name);
                Assert.Equal("1", d.State("Start.DoorState"));
                Assert.True(d.Current().m_triggers[2].m_enabled);
            }
        }

        [Fact]
        public void SpiritsThatRunOutKillThePlayer()
        {
            using (Driver d = new Driver())
            {
                // Completed at "1" starts the basement already haunted.
                d.Enter("Cabin.Basement", "View_1", "Cabin.Basement.Left_puzzle.Completed", "1");
                World.Cabin.Basement.Basement basement = (World.Cabin.Basement.Basement)d.m_game.m_area;
                Assert.True(basement.m_haunted);
                // Each spirit's fade, 4.2 s a side, is ended at once: seven spirits round four sides.
                for (int i = 0; i < 40 && basement.m_haunted; i++)
                {
                    // The loop runs at most 40 frames. Each frame, it marks the animation of the
                    // spirit at m_spirit_index as stopped, until m_haunted clears.
                    basement.m_spirits[basement.m_spirit_index].m_state = Animation2D.ANIM_STATE.ANIM_STATE_STOPPED;
                    d.Frames(1);
                }
                // When the spirits run out the game goes to GameOver, with the basement no longer
                // haunted and text shown.
                d.WaitFor("GameOver");
                Assert.False(basement.m_haunted);
                Assert.True(d.m_game.m_hud.IsShowingText());
            }
        }

        [Fact]
        public void PlatesGoBackWithBAndAWrongWordStaysShut()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Basement", "View_1");
                d.Activate(1);
                d.Settle();
                View view = d.Current();
                // After plate 0 is clicked, trigger 1 is off. B puts the plate back without
                // leaving the view, and trigger 1 is on again.
                d.Click(0);
                Assert.False(view.m_triggers[1].m_enabled);
                d.Press(Keys.B);
                Assert.Equal("Left_puzzle", view.m_name);
                Assert.Same(view, d.Current());
                Assert.True(view.m_triggers[1].m_enabled);
                // Plate i goes on square i for all ten. That word is wrong: no trigger becomes
                // active, the view stays, and Completed stays "".
                for (int i = 0; i < 10; i++)
                {
                    d.Click(i);
                    d.Click(10 + i);
                }
                Assert.Null(d.m_game.m_active_trigger);
                Assert.Same(view, d.Current());
                Assert.Equal("", d.State("Cabin.Basement.Left_puzzle.Completed"));
                // After the wrong word, clicking the first square (trigger 10) leaves it on and
                // trigger 11 off.
                d.Click(10);
                Assert.True(view.m_triggers[10].m_enabled);
                Assert.False(view.m_triggers[11].m_enabled);
            }
        }

        [Fact]
        public void KeyOnTheBedReleasesEmily()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Basement", "Bed_zoom");
                d.m_game.m_inventory.AddItem("Key03");
                // The key is used on the bed, and A answers the question that follows. After that
                // HC1 is "0" and Game.SaveEmily is "1", and the Handcuffs item must be carried,
                // since Use asserts it.
                Assert.True(d.Use("Key03"));
                d.Press(Keys.A);
                Assert.Equal("0", d.State("Cabin.Basement.Bed_zoom.HC1"));
                Assert.Equal("1", d.State("Game.SaveEmily"));
                // Using the handcuffs on the bed then sets Game.SaveEmily back to "0" and HC2 to
                // "1".
                Assert.True(d.Use("Handcuffs"));
                Assert.Equal("0", d.State("Game.SaveEmily"));
                Assert.Equal("1", d.State("Cabin.Basement.Bed_zoom.HC2"));
            }
        }

        [Fact]
        public void HandcuffsLeaveHerToSuffer()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Basement", "Bed_zoom");
                // The plain state id Handcuffs, with no area prefix, is set to "3" before the
                // three uses.
                d.m_game.m_game_data.SetState("Handcuffs", "3");
                d.m_game.m_inventory.AddItem("Handcuffs");
                for (int i = 0; i < 3; i++)
                {
                    Assert.True(d.Use("Handcuffs"));
                }
                // After the three uses the handcuffs are gone. HC4 is "1", Game.SaveEmily is "0"
                // and extras 3 are unlocked.
                Assert.False(d.m_game.m_inventory.FindItem("Handcuffs"));
                Assert.Equal("1", d.State("Cabin.Basement.Bed_zoom.HC4"));
                Assert.Equal("0", d.State("Game.SaveEmily"));
                Assert.True(d.m_game.m_game_settings.m_extras3_unlocked);
            }
        }
    }

    [Collection("Game")]
    public class Floor2WhiteTests
    {
        static void ToTheChoice(Driver d, bool gun, string emily, string lisey)
        {
            d.m_game.onNewGame();
            d.m_game.m_game_data.SetState("Game.SaveEmily", emily);
            d.m_game.m_game_data.SetState("Game.SaveLisey", lisey);
            if (gun)
            {
                d.m_game.m_inventory.AddItem("GunLoaded");
            }
            d.m_game.ChangeArea("White", "View_1", false);
            d.Frames(2);
            Floor2.SkipLines(d.Current(), 4);
            d.Frames(2);
            // The private m_show_input must be true before any key is pressed.
            Assert.True((bool)Driver.Get(d.Current(), "m_show_input"));
        }

        static bool Unlocked(Driver d, int ending)
        {
            // Builds the field name from the number, e.g. ending 6 reads
            // m_extras_ending_6_unlocked. GetField with no binding flags finds only public fields,
            // so these fields must be public.
            return (bool)typeof(GameSettings).GetField("m_extras_ending_" + ending + "_unlocked").GetValue(d.m_game.m_game_settings);
        }

        /// <summary>
        /// The three answers to White, with the gun loaded or not and the children saved or not:
        /// each unlocks its ending, leads to its scene and sets the grave that ends it.
        /// </summary>
        [Fact]
        public void TheLastChoicePicksTheEnding()
        {
            using (Driver d = new Driver())
            {
                d.StartMenu();
                // Each case holds, in order: the key, gun loaded, Game.SaveEmily, Game.SaveLisey,
                // the ending number, the target view and Grave's scene. E.g. X with the gun and
                // both saved unlocks ending 1, goes to ShootOW and puts Grave on scene 8.
                object[][] cases = {
                    new object[] { Keys.X, true, "1", "1", 1, "ShootOW", 8 },
                    new object[] { Keys.X, true, "1", "", 2, "ShootOW", 4 },
                    new object[] { Keys.X, true, "", "1", 3, "ShootOW", 2 },
                    new object[] { Keys.X, true, "", "", 4, "ShootOW", 6 },
                    new object[] { Keys.X, false, "1", "1", 5, "ShootOW", 0 },
                    new object[] { Keys.A, true, "1", "1", 6, "ShootSelf", 0 },
                    new object[] { Keys.Y, true, "1", "1", 7, "Grave", 0 },
                    new object[] { Keys.A, false, "1", "1", 8, "ShootSelf", 0 },
                };
                foreach (object[] c in cases)
                {
                    // Each case asserts that the ending is locked before the key and unlocked
                    // after it, so no two cases may share an ending; the eight cases use endings 1
                    // to 8 once each.
                    ToTheChoice(d, (bool)c[1], (string)c[2], (string)c[3]);
                    Assert.False(Unlocked(d, (int)c[4]));
                    d.Press((Keys)c[0]);
                    Assert.True(Unlocked(d, (int)c[4]));
                    // The active trigger is cast to ViewTrigger to read the view it leads to.
                    Assert.Equal((string)c[5], ((ViewTrigger)d.m_game.m_active_trigger).m_to.m_name);
                    Assert.Equal((int)c[6], d.m_game.m_area.GetView("Grave").m_current_scene);
                }

                // An A still held from an earlier press chooses nothing; X and A pressed together
                // take X's ending alone.
                d.m_game.m_game_settings.m_extras_ending_6_unlocked = false;
                // Ending 6, A with the gun and both saved, was unlocked by the cases above and has
                // just been locked again, so the checks can tell whether A chose it.
                ToTheChoice(d, true, "1", "1");
                // m_a_pressed set to true is the game's record of an A still held; holding A for
                // two more frames must leave the input showing.
                d.m_game.m_a_pressed = true;
                d.Hold(Keys.A);
                d.Frames(2);
                Assert.True((bool)Driver.Get(d.Current(), "m_show_input"));
                d.Hold();
                d.Frames(1);
                // X and A in the same frame: ending 6 stays locked, and the trigger goes to
                // ShootOW.
                d.Hold(Keys.X, Keys.A);
                d.Frames(1);
                d.Hold();
                Assert.False(Unlocked(d, 6));
                Assert.Equal("ShootOW", ((ViewTrigger)d.m_game.m_active_trigger).m_to.m_name);
            }
        }

        [Fact]
        public void ShootingWhiteLeadsThroughWallaceToTheGraveAndTheEnd()
        {
            using (Driver d = new Driver())
            {
                d.StartMenu();
                ToTheChoice(d, true, "1", "1");
                d.Press(Keys.X);
                d.WaitFor("ShootOW");
                // HurryTo moves through the views after the shot, hurrying each wait while no
                // transition runs.
                d.HurryTo("OWDead1");
                d.HurryTo("Wallace");
                View wallace = d.Current();
                Assert.True(d.Until(() => { Floor2.Hurry(wallace); return !(bool)Driver.Get(wallace, "m_first_look"); }, 300));
                Floor2.SkipLines(wallace, 7);
                d.WaitFor("Grave");
                // Grave comes up on scene 8, as in the first case of the choice test.
                Assert.Equal(8, d.Current().m_current_scene);
                d.HurryTo("TheEnd");
                d.Settle();
                // Enter at TheEnd leads back to the start menu with no area loaded.
                d.Press(Keys.Enter, 6);
                Assert.Equal(Game.GAME_STATE.START_MENU, d.m_game.m_state);
                Assert.Null(d.m_game.m_area);
            }
        }

        [Fact]
        public void TheEmptyGunClicksAndWhiteBuriesThemAll()
        {
            using (Driver d = new Driver())
            {
                d.StartMenu();
                ToTheChoice(d, false, "1", "1");
                d.Press(Keys.X);
                d.WaitFor("ShootOW");
                View shoot = d.Current();
                // The empty gun puts ShootOW in FAILED, polled by name for up to 300 frames.
                Assert.True(d.Until(() => Driver.Get(shoot, "m_state").ToString() == "FAILED", 300));
                Floor2.SkipLines(shoot, 1);
                Assert.True(d.Until(() => d.Current().m_name == "Grave", 900));
                Assert.Equal(0, d.Current().m_current_scene);
            }
        }

        /// <summary>
        /// The colour at the centre of the view drawn on its own.
        /// </summary>
        static Color Centre(Driver d, View view)
        {
            // Renders only this view into an off-screen target the size of VIEW_RECT, cleared to
            // black first. It then reads back the one pixel at (Width / 2, Height / 2); the target
            // and the SpriteBatch are disposed on return.
            GraphicsDevice device = d.m_game.GraphicsDevice;
            using (RenderTarget2D target = new RenderTarget2D(device, Game.VIEW_RECT.Width, Game.VIEW_RECT.Height))
            using (SpriteBatch SB = new SpriteBatch(device))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                view.Draw(SB);
                // The target is taken off the device before GetData reads it back.
                device.SetRenderTarget(null);
                Color[] pixel = new Color[1];
                target.GetData(0, new Rectangle(Game.VIEW_RECT.Width / 2, Game.VIEW_RECT.Height / 2, 1, 1), pixel, 0, 1);
                return pixel[0];
            }
        }

        [Fact]
        public void ShootingOneselfWithTheLoadedGunFallsToTheGrave()
        {
            using (Driver d = new Driver())
            {
                d.StartMenu();
                ToTheChoice(d, true, "", "");
                d.Press(Keys.A);
                d.WaitFor("ShootSelf");
                View shoot = d.Current();
                // The shot is hurried every frame until the view's state reaches FALL, up to 900
                // frames.
                Assert.True(d.Until(() => { Floor2.Hurry(shoot); return Driver.Get(shoot, "m_state").ToString() == "FALL"; }, 900));
                // The shot's white flash covers the grey view as it starts to fade; a slow frame
                // catches up half a second at most, leaving it at least half white.
                Assert.True(Centre(d, shoot).R > 160);
                // Grave comes up on scene 0, and the game is still in ACTIVE_TRIGGER at that
                // point.
                d.HurryTo("Grave");
                Assert.Equal(0, d.Current().m_current_scene);
                Assert.Equal(Game.GAME_STATE.ACTIVE_TRIGGER, d.m_game.m_state);
            }
        }
    }
}
