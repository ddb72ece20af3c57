/*
 * Plays the first part of the game frame by frame through a Driver and checks three things: where
 * each door leads, what the saved states bring back when an area is entered again, and the yard
 * puzzles outside the cabin. The static Floor1 helpers wrap the Driver's bounded waits and key
 * presses. Door raises an event and compares the "area/view" text that Where builds. Yes and No
 * answer whatever HUD text or pickup question is on screen. Each test opens a Driver and a
 * Floor1Run together, so output the game prints can fail the test through AssertClean. All test
 * classes share the "Game" xUnit collection, so xUnit runs them one at a time.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Helpers of the Floor1 tests: waiting for a view, going through a door, and answering the
    /// HUD or a pickup.
    /// </summary>
    static class Floor1
    {
        /// <summary>
        /// Formats the location as "area/view" for assertions and failure messages. It gives "no
        /// area" when nothing is loaded and "area/-" when the area has no current view, so a failed
        /// wait reports where the game stopped instead of throwing on null.
        /// </summary>
        public static string Where(Driver d)
        {
            Area area = d.m_game.m_area;
            if (area == null)
            {
                return "no area";
            }
            if (area.m_current_view == null)
            {
                return area.m_name + "/-";
            }
            return area.m_name + "/" + area.m_current_view.m_name;
        }

        /// <summary>
        /// Runs frames until the view is current and no transition runs.
        /// </summary>
        public static void Arrive(Driver d, string view, int max_frames = 900)
        {
            // All three conditions must hold on the same frame: an area is loaded, the named view
            // is current, and no trigger is active. The m_area check comes first, so Current() is
            // never read while m_area is null.
            bool arrived = d.Until(() => d.m_game.m_area != null && d.Current().m_name == view && d.m_game.m_active_trigger == null, max_frames);
            // On timeout the message names the expected view and, through Where, the one actually
            // reached, e.g. "expected View_2_Well, at Outside.Outside_2/View_2_UseWell".
            Assert.True(arrived, "expected " + view + ", at " + Where(d));
        }

        /// <summary>
        /// Runs frames until the view is current, with its transition running or not.
        /// </summary>
        public static void Reach(Driver d, string view, int max_frames = 600)
        {
            // Unlike Arrive, this ignores m_active_trigger, so it returns as soon as the view is
            // current, even mid-transition. Its default budget is 600 frames rather than 900.
            Assert.True(d.Until(() => d.m_game.m_area != null && d.Current().m_name == view, max_frames), "expected " + view + ", at " + Where(d));
        }

        /// <summary>
        /// Raises a door's event and checks that the area behind it was loaded at the view.
        /// </summary>
        public static void Door(Driver d, string s_event, string area, string view)
        {
            // The event is handled by the game directly, with no cursor or key press, so a door
            // can be tested without turning a view to face it.
            d.m_game.HandleEvent(s_event);
            // Only two frames are run, so the new area and its start view must already be in place
            // by then; a slower load fails the check below.
            d.Frames(2);
            // The comparison is one "area/view" string, e.g. "Cabin.Floor1.Room2/View_1", so a
            // wrong area and a wrong view show in the same failure message.
            Assert.Equal(area + "/" + view, Where(d));
        }

        /// <summary>
        /// Answers the question or the pickup on screen with A (B for no) and runs frames until the
        /// text has gone or a pickup is asked next.
        /// </summary>
        public static void Yes(Driver d)
        {
            // A is the yes key for both a text question and a pickup question; Answer decides
            // which of the two it is waiting on.
            Answer(d, Keys.A);
        }

        /// <summary>
        /// Same as Yes but answers with B; the wait that follows is the same.
        /// </summary>
        public static void No(Driver d)
        {
            Answer(d, Keys.B);
        }

        /// <summary>
        /// Must only be called while something is asked; the first assertion fails with the current
        /// location otherwise.
        /// </summary>
        static void Answer(Driver d, Keys key)
        {
            Assert.True(d.m_game.m_hud.IsShowingText() || d.m_game.m_inventory.m_state == Inventory.INVENTORY_STATE.ASK_PICKUP, "nothing asked at " + Where(d));
            // The kind of question is read before the key press, because the answer itself changes
            // the inventory state and the HUD; reading it afterwards could choose the wrong wait.
            bool pickup = d.m_game.m_inventory.m_state == Inventory.INVENTORY_STATE.ASK_PICKUP;
            // One press only; a question that needs more than one key leaves this wait to time
            // out.
            d.Press(key);
            bool answered;
            if (pickup)
            {
                // A pickup counts as answered once the inventory leaves ASK_PICKUP, whichever
                // state it goes to next.
                answered = d.Until(() => d.m_game.m_inventory.m_state != Inventory.INVENTORY_STATE.ASK_PICKUP, 60);
            }
            else
            {
                // A text counts as answered when it closes, or as soon as a pickup question
                // follows it, so a second Yes can answer that pickup; the well steps below call
                // Yes twice in a row this way.
                answered = d.Until(() => !d.m_game.m_hud.IsShowingText() || d.m_game.m_inventory.m_state == Inventory.INVENTORY_STATE.ASK_PICKUP, 60);
            }
            // Each branch allows 60 frames; the message carries the location reached when the
            // answer did not land.
            Assert.True(answered, "still asking at " + Where(d));
        }

        /// <summary>
        /// Compares item ids by exact name, so a combined item such as BucketWithHandle is a
        /// different id from its two parts.
        /// </summary>
        public static bool Carries(Driver d, string item)
        {
            return d.m_game.m_inventory.GetItemIds().Contains(item);
        }

    }

    /// <summary>
    /// Wraps one test's game: keeps what the game prints, where the views put what goes wrong in
    /// a frame as "Name.Update: message" or "Name.Draw: message".
    /// </summary>
    sealed class Floor1Run : IDisposable
    {
        /// <summary>
        /// Console.Out is saved by the field initializer, which runs before the constructor
        /// redirects output, so Dispose can put the original writer back.
        /// </summary>
        readonly TextWriter m_old = Console.Out;
        /// <summary>
        /// Collects everything printed during the test; AssertClean searches it as one string.
        /// </summary>
        readonly StringWriter m_log = new StringWriter();

        public Floor1Run()
        {
            // From here on, all console output of the process goes into m_log until Dispose.
            Console.SetOut(m_log);
        }

        public void AssertClean()
        {
            // The pattern matches ".Update: " or ".Draw: " anywhere in the captured text; any
            // other output the game prints is allowed.
            Assert.DoesNotMatch(@"\.(Update|Draw): ", m_log.ToString());
        }

        public void Dispose()
        {
            // Console.Out is process-wide, so it must be restored. With the paired using blocks
            // the run is disposed before the Driver, so output printed by Driver's Dispose reaches
            // the real console.
            Console.SetOut(m_old);
        }
    }

    /// <summary>
    /// The ways between the areas of the first part, and what is kept when an area is entered
    /// again.
    /// </summary>
    [Collection("Game")]
    public class Floor1AreaTests
    {
        /// <summary>
        /// Walks a loop through every door of the first part and back out to Outside, then loads
        /// Start and takes its right door. Any view error logged along the way fails AssertClean at
        /// the end.
        /// </summary>
        [Fact]
        public void EveryAreaLoadsFromItsDoor()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                // The way from Outside to Outside_2 is taken with the cursor and A, the same path
                // a player takes, rather than by raising the event.
                d.Enter("Outside", "View_1");
                Game g = d.m_game;
                // The camera starts on the way on; the cursor at the centre points at it.
                Assert.True(d.Until(() => g.m_over_trigger != null && g.m_over_trigger.m_event == "Outside.View_1.Outside_2", 20));
                // A activates m_over_trigger, the trigger the wait above found under the centred
                // cursor.
                d.Press(Keys.A);
                d.Frames(2);
                // Two frames after the press, the game must already stand at Outside_2's View_2.
                Assert.Equal("Outside.Outside_2/View_2", Floor1.Where(d));

                // Each Door call starts in the area the previous one reached, so the order
                // matters: every event names a door of the current area, and the chain returns
                // through Room1 and Outside_2.
                Floor1.Door(d, "View_2_Door.onUseDoor", "Cabin.Floor1.Room1", "View_1");
                Floor1.Door(d, "Floor1.Room1.onLeftDoor", "Cabin.Floor1.Room2", "View_1");
                Floor1.Door(d, "Room2.onRightDoor", "Cabin.Floor1.Room3", "View_1");
                // Room3's hole leads to Room4, and Room4's hole leads back to Room3, so the hole
                // is checked both ways.
                Floor1.Door(d, "Room3.onEnterHole", "Cabin.Floor1.Room4", "View_1");
                Floor1.Door(d, "Room4.onEnterHole", "Cabin.Floor1.Room3", "View_1");
                Floor1.Door(d, "Room3.onBackDoor", "Cabin.Floor1.Room2", "View_1");
                Floor1.Door(d, "Room2.onBackDoor", "Cabin.Floor1.Room1", "View_1");
                Floor1.Door(d, "Floor1.Room1.onRightDoor", "Cabin.Floor1.Room5", "View_1");
                Floor1.Door(d, "Room5.onLeftDoor", "Cabin.Floor1.Room6", "View_1");
                Floor1.Door(d, "Room6.onBackDoor", "Cabin.Floor1.Room5", "View_1");
                Floor1.Door(d, "Room5.onBackDoor", "Cabin.Floor1.Room1", "View_1");
                // Room1's back door returns to Outside_2 at View_2, not View_1, which is where the
                // loop started inside.
                Floor1.Door(d, "Floor1.Room1.onUseBackDoor", "Outside.Outside_2", "View_2");
                Floor1.Door(d, "Outside.View_2.onView_1", "Outside", "View_1");

                // Start is loaded directly with ChangeArea, because no door in the loop above
                // leads there.
                g.ChangeArea("Start", "View_1", false);
                d.Frames(2);
                Floor1.Door(d, "Start.onRightDoor", "River", "View_1");
                // Once River is entered the cursor is expected to be hidden.
                Assert.False(g.m_show_cursor);
                run.AssertClean();
            }
        }

        /// <summary>
        /// Each room's Setup replays the saved states through the handlers the events use, so a
        /// room entered again shows what was done there.
        /// </summary>
        [Fact]
        public void ProgressIsReplayedWhenAnAreaIsEnteredAgain()
        {
            // The captured log is checked only once, at the end, so an error in any area entered
            // during the test fails it.
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                // The pairs after the view are state ids and values handed to Enter, for the
                // areas' Setup to find. As the other tests show, taking an item writes "0" under
                // its id, and a finished step writes "1".
                d.Enter("Outside.Outside_2", "View_2",
                    "Outside.View_2.Plank", "0",
                    "Outside.View_2_WallHole.Bucket", "0",
                    "Outside.View_2_WallHole.BucketHandle", "0",
                    "Outside.View_2_Door.DoorUnlocked", "1",
                    "Outside.View_2_Well.Bucket", "1",
                    "Cabin.Floor1.Room1.CarpetMoved", "1",
                    "Cabin.Floor1.Room1.HatchUnlocked", "1",
                    "Cabin.Floor1.Room2.Pipe", "1",
                    "Cabin.Floor1.Room2.PuzzleCompleted", "1",
                    "Cabin.Floor1.Room3.LeftLamp", "1",
                    "Cabin.Floor1.Room3.ShelfMoved", "1",
                    "Cabin.Floor1.Room5.Left_zoom.Coin", "0",
                    "Cabin.Floor1.Room5.Left_zoom.Ring", "1",
                    "Cabin.Floor1.Room6.Left_zoom.SheetMoved", "1",
                    "Cabin.Floor1.Room6.Left_zoom.Toy", "0");
                Area a = d.m_game.m_area;
                // Triggers are read by index, so these checks follow the order each view builds
                // m_triggers in; reordering a view's triggers changes what they test.
                Assert.False(a.GetView("View_2").m_triggers[0].m_enabled);
                View door = a.GetView("View_2_Door");
                // With DoorUnlocked at "1", the door view must come up on scene 1, with only its
                // third trigger left on.
                Assert.Equal(1, door.m_current_scene);
                Assert.False(door.m_triggers[0].m_enabled);
                Assert.False(door.m_triggers[1].m_enabled);
                Assert.True(door.m_triggers[2].m_enabled);
                // Scene 2 is the scene the wall hole reaches in the well test once both its items
                // are taken.
                Assert.Equal(2, a.GetView("View_2_WallHole").m_current_scene);
                View well = a.GetView("View_2_Well");
                Assert.Equal(1, well.m_current_scene);
                Assert.True(well.m_triggers[1].m_enabled);

                // From here on the test moves through doors, so each room's Setup runs on the
                // states given to Enter.
                Floor1.Door(d, "View_2_Door.onUseDoor", "Cabin.Floor1.Room1", "View_1");
                View hole = d.m_game.m_area.GetView("Hole_zoom");
                Assert.Equal(2, hole.m_current_scene);
                Assert.True(hole.m_triggers[3].m_enabled);
                Assert.False(hole.m_triggers[1].m_enabled);
                // d.Current() is Room1's View_1 here, and its fifth trigger is expected on because
                // of the saved carpet and hatch states.
                Assert.True(d.Current().m_triggers[4].m_enabled);

                Floor1.Door(d, "Floor1.Room1.onLeftDoor", "Cabin.Floor1.Room2", "View_1");
                Assert.False(d.Current().m_triggers[0].m_enabled);
                Assert.False(d.Current().m_triggers[1].m_enabled);
                View bulb = d.m_game.m_area.GetView("Left_zoom");
                Assert.Equal(1, bulb.m_current_scene);
                Assert.True(bulb.m_triggers[0].m_enabled);

                Floor1.Door(d, "Room2.onRightDoor", "Cabin.Floor1.Room3", "View_1");
                View room3 = d.Current();
                Assert.True(room3.m_triggers[0].m_enabled);
                Assert.False(room3.m_triggers[2].m_enabled);
                // Triggers 3 to 6 of Room3's view are all expected off with the shelf moved and
                // the left lamp set.
                for (int i = 3; i <= 6; i++)
                {
                    Assert.False(room3.m_triggers[i].m_enabled);
                }

                // Room5 is loaded directly instead of going back through Room2 and Room1.
                d.m_game.ChangeArea("Cabin.Floor1.Room5", "View_1", true);
                d.Frames(2);
                Assert.False(d.Current().m_triggers[0].m_enabled);
                Assert.True(d.Current().m_triggers[1].m_enabled);
                View drops = d.m_game.m_area.GetView("Left_zoom");
                Assert.False(drops.m_triggers[0].m_enabled);
                Assert.True(drops.m_triggers[1].m_enabled);

                Floor1.Door(d, "Room5.onLeftDoor", "Cabin.Floor1.Room6", "View_1");
                Assert.False(d.Current().m_triggers[4].m_enabled);
                View bed = d.m_game.m_area.GetView("Left_zoom");
                Assert.Equal(1, bed.m_current_scene);
                Assert.False(bed.m_triggers[0].m_enabled);
                Assert.False(bed.m_triggers[1].m_enabled);
                // m_remove_toy is private, so it is read through Driver.Get; with Toy saved as "0"
                // it must be true.
                Assert.True((bool)Driver.Get(bed, "m_remove_toy"));
                run.AssertClean();
            }
        }
    }

    /// <summary>
    /// Outside_2: the bucket and its handle from the wall hole, the well that brings up the key
    /// and a coin, the door the key opens, and the stick and coin behind the yard.
    /// </summary>
    [Collection("Game")]
    public class Floor1OutsideTests
    {
        /// <summary>
        /// Takes the plank and the bucket, then uses the plank on the wall hole to get the handle.
        /// Combines handle and bucket in the inventory, then lowers the bucket into the well and
        /// draws it up twice: the key comes first, the coin second.
        /// </summary>
        [Fact]
        public void WellBringsUpTheKeyThenTheCoin()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Outside.Outside_2", "View_2");
                Game g = d.m_game;
                // The plank is taken by raising its event and answering yes, with no cursor
                // involved.
                g.HandleEvent("Plank");
                Floor1.Yes(d);
                // SetCurrentView switches the view at once; one frame is run before the view's
                // event is raised.
                g.m_area.SetCurrentView(g.m_area.GetView("View_2_WallHole"));
                d.Frames(1);
                g.HandleEvent("Bucket");
                Floor1.Yes(d);
                // Taking the bucket writes "0" under the wall hole's Bucket id.
                Assert.Equal("0", d.State("Outside.View_2_WallHole.Bucket"));

                // The plank, left of the bucket last taken, used on the hole through the inventory.
                d.Press(Keys.I);
                d.Press(Keys.Left);
                d.Press(Keys.A);
                // The first A on an item puts the inventory in USE; the second A uses it on the
                // current view.
                Assert.Equal(Inventory.INVENTORY_STATE.USE, g.m_inventory.m_state);
                d.Press(Keys.A);
                Floor1.Yes(d);
                Assert.True(Floor1.Carries(d, "Bucket") && Floor1.Carries(d, "BucketHandle"));
                Assert.Equal(2, d.Current().m_current_scene);

                // The handle, the item last taken, doesn't go with the plank that comes next; the
                // bucket after it takes the handle's own rule.
                d.Press(Keys.I);
                d.Press(Keys.Up);
                d.Press(Keys.A);
                Assert.Equal(Inventory.INVENTORY_STATE.COMBINE, g.m_inventory.m_state);
                d.Press(Keys.A);
                // A combination that does not work returns the inventory to OPEN and keeps both
                // items.
                Assert.Equal(Inventory.INVENTORY_STATE.OPEN, g.m_inventory.m_state);
                Assert.True(Floor1.Carries(d, "Plank") && Floor1.Carries(d, "BucketHandle"));
                d.Press(Keys.A);
                d.Press(Keys.Right);
                d.Press(Keys.A);
                d.Press(Keys.B);
                // The later presses combine the two parts; only the resulting ids are checked, not
                // which slot each press lands on.
                Assert.True(Floor1.Carries(d, "BucketWithHandle"));
                Assert.False(Floor1.Carries(d, "Bucket") || Floor1.Carries(d, "BucketHandle"));
                // The plank is not part of the combination and stays carried.
                Assert.True(Floor1.Carries(d, "Plank"));

                g.m_area.SetCurrentView(g.m_area.GetView("View_2_Well"));
                d.Frames(1);
                // HandleUseEvent returns true when the current view takes the item; the well uses
                // the bucket up, so it leaves the inventory.
                Assert.True(g.m_area.HandleUseEvent("BucketWithHandle"));
                Assert.False(Floor1.Carries(d, "BucketWithHandle"));

                // Using the well asks first. After yes, the game plays View_2_UseWell and comes
                // back to View_2_Well; each step is waited for until no transition runs.
                g.HandleEvent("View_2_Well.onUseWell");
                Floor1.Yes(d);
                Floor1.Arrive(d, "View_2_UseWell", 200);
                Floor1.Arrive(d, "View_2_Well", 600);
                g.HandleEvent("View_2_Well.onBucket");
                // The bucket coming up asks twice before the key is carried, and each Yes waits
                // for its own question to end.
                Floor1.Yes(d);
                Floor1.Yes(d);
                Assert.True(Floor1.Carries(d, "Key01"));
                // Bringing up the key sets View_2's Key state to "1".
                Assert.Equal("1", d.State("Outside.View_2.Key"));

                // The same steps a second time bring up the coin instead, and set Coin1.
                g.HandleEvent("View_2_Well.onUseWell");
                Floor1.Yes(d);
                Floor1.Arrive(d, "View_2_UseWell", 200);
                Floor1.Arrive(d, "View_2_Well", 600);
                g.HandleEvent("View_2_Well.onBucket");
                Floor1.Yes(d);
                Floor1.Yes(d);
                Assert.True(Floor1.Carries(d, "Coin"));
                Assert.Equal("1", d.State("Outside.View_2.Coin1"));
                run.AssertClean();
            }
        }

        /// <summary>
        /// The door first only shows text. With the key used on it, DoorUnlocked is set, and the
        /// same A leads into Room1.
        /// </summary>
        [Fact]
        public void KeyUnlocksTheDoorToTheCabin()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Outside.Outside_2", "View_2_Door");
                Game g = d.m_game;
                // The cursor starts at the centre, on the door.
                d.Press(Keys.A);
                // Without the key, A on the door shows text; answering it leaves the game on the
                // door view.
                Assert.True(g.m_hud.IsShowingText());
                Floor1.Yes(d);
                Assert.Equal("Outside.Outside_2/View_2_Door", Floor1.Where(d));

                // AddItem puts the key in directly, so this test does not depend on the well.
                g.m_inventory.AddItem("Key01");
                // The door view takes the key: the call returns true, the key leaves the
                // inventory, and the unlock is saved.
                Assert.True(g.m_area.HandleUseEvent("Key01"));
                Assert.False(Floor1.Carries(d, "Key01"));
                Assert.Equal("1", d.State("Outside.View_2_Door.DoorUnlocked"));
                // The same A on the door now asks about going in; yes leads to Room1 within two
                // frames.
                d.Press(Keys.A);
                Floor1.Yes(d);
                d.Frames(2);
                Assert.Equal("Cabin.Floor1.Room1/View_1", Floor1.Where(d));
                run.AssertClean();
            }
        }

        /// <summary>
        /// The handle can only be reached once the bucket is out of the hole; the door close-up
        /// shows the same hole, and the well takes the bucket only with its handle.
        /// </summary>
        [Fact]
        public void HandleComesOnlyAfterTheBucketAndTheWellTakesBothTogether()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Outside.Outside_2", "View_2_WallHole");
                Game g = d.m_game;
                Area a = g.m_area;
                // Used where no view wants it, an item gets a short answer and stays.
                g.m_inventory.AddItem("Plank");
                d.Press(Keys.I);
                d.Press(Keys.A);
                d.Press(Keys.A);
                Floor1.Yes(d);
                Assert.True(Floor1.Carries(d, "Plank"));
                // Using the plank before the bucket is taken leaves the wall hole's second trigger
                // off.
                Assert.False(a.GetView("View_2_WallHole").m_triggers[1].m_enabled);

                g.HandleEvent("Bucket");
                Floor1.Yes(d);
                // Taking the bucket from the wall hole also moves the door close-up to scene 1,
                // since both views show the same hole.
                Assert.Equal(1, a.GetView("View_2_Door").m_current_scene);
                Assert.True(a.GetView("View_2_WallHole").m_triggers[1].m_enabled);
                // The plank is now taken by the hole: the call returns true and the question is
                // answered yes. After that, the door close-up keeps scene 1 with its first trigger
                // off.
                Assert.True(g.m_area.HandleUseEvent("Plank"));
                Floor1.Yes(d);
                Assert.Equal(1, a.GetView("View_2_Door").m_current_scene);
                Assert.False(a.GetView("View_2_Door").m_triggers[0].m_enabled);
                // A second use of the plank is still accepted (true), but it only shows text, and
                // the inventory is back to IDLE.
                Assert.True(g.m_area.HandleUseEvent("Plank"));
                Assert.True(g.m_hud.IsShowingText());
                Assert.Equal(Inventory.INVENTORY_STATE.IDLE, g.m_inventory.m_state);

                a.SetCurrentView(a.GetView("View_2_Well"));
                d.Frames(1);
                // The well answers a bucket without its handle: the call returns true, but the
                // bucket stays carried and the well stays on scene 0.
                Assert.True(g.m_area.HandleUseEvent("Bucket"));
                Assert.True(Floor1.Carries(d, "Bucket"));
                Assert.Equal(0, a.GetView("View_2_Well").m_current_scene);
                run.AssertClean();
            }
        }

        /// <summary>
        /// The whisper fades to its level under the sound setting, as a change of the setting
        /// puts it.
        /// </summary>
        [Fact]
        public void TheWhisperKeepsToTheSoundSetting()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                // The volume is set before Enter, so the area's whisper fade starts with it.
                d.m_game.m_game_settings.m_sound_volume = 5;
                d.Enter("Outside.Outside_2", "View_2");
                World.Outside.Outside_2 yard = (World.Outside.Outside_2)d.m_game.m_area;
                // m_fade_in_whisper is private; the wait ends once the fade-in has finished,
                // within 120 frames.
                Assert.True(d.Until(() => !(bool)Driver.Get(yard, "m_fade_in_whisper"), 120));
                // The instance's Volume is compared to 0.025 to three decimal places.
                Assert.Equal(0.025, yard.m_whisper_inst.Volume, 3);
                run.AssertClean();
            }
        }

        /// <summary>
        /// Turns the yard's view to its back trigger and goes through it with A. The stick and then
        /// the coin are taken, and the trigger turns off only when both are gone.
        /// </summary>
        [Fact]
        public void StickAndCoinBehindTheYardCanBeTakenInANewGame()
        {
            using (Driver d = new Driver())
            using (Floor1Run run = new Floor1Run())
            {
                d.Enter("Outside.Outside_2", "View_2");
                Game g = d.m_game;
                View yard = d.Current();
                // Rotating the camera to (0, π) must bring trigger 4 under the centred cursor
                // within 20 frames.
                yard.SetCameraRotation(new Vector2(0, MathHelper.Pi));
                Assert.True(d.Until(() => g.m_over_trigger == yard.m_triggers[4], 20));
                d.Press(Keys.A);
                Floor1.Arrive(d, "View_2_BackZoom", 200);

                g.HandleEvent("Stick");
                Floor1.Yes(d);
                // After the stick alone, the yard's trigger 4 is still on, since the coin is still
                // there.
                Assert.True(yard.m_triggers[4].m_enabled);
                g.HandleEvent("Coin");
                Floor1.Yes(d);
                Assert.True(Floor1.Carries(d, "Stick") && Floor1.Carries(d, "Coin"));
                // Once both items are taken the trigger is off, so the empty spot cannot be
                // entered again.
                Assert.False(yard.m_triggers[4].m_enabled);
                run.AssertClean();
            }
        }
    }
}
