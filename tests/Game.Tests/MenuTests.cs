/*
 * Exercises the in-game menu, saving, Continue, game over and ending unlocks by driving a real
 * game through a Driver: each test presses keys, steps frames and then reads the game's fields.
 * Each test builds its own Driver in a using block, and saves and settings land under that
 * Driver's m_save_dir. Trial and paid behaviour is switched through Guide.SimulateTrialMode, so
 * one test can show both sides. The xUnit collection "Game" keeps these tests from running in
 * parallel with other classes in that collection.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The in-game menu, saving, Continue, game over and the endings' unlocks.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        /// <summary>
        /// Opens the menu with Escape and moves the cursor down the given number of times. In these
        /// tests, 1 reaches Options and 3 reaches Save, assuming the cursor starts on the top item.
        /// </summary>
        static void OpenMenuAt(Driver d, int downs)
        {
            d.Press(Keys.Escape);
            for (int i = 0; i < downs; i++)
            {
                d.Press(Keys.Down);
            }
        }

        /// <summary>
        /// The save file the tests check for, "game.xml" in the driver's save directory.
        /// </summary>
        static string SavePath(Driver d)
        {
            return Path.Combine(d.m_save_dir, "game.xml");
        }

        [Fact]
        public void TheGameMenuOpensResumesShowsOptionsAndControlsAndExitsToTheStartMenu()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                ProbeView probe = new ProbeView(d.m_game, d.m_game.m_area);
                d.Press(Keys.Escape);
                Assert.True(d.m_game.m_show_game_menu);
                Assert.Contains("Game.Pause", probe.m_log);
                // At the top level, B closes the menu outright.
                d.Press(Keys.B);
                Assert.False(d.m_game.m_show_game_menu);

                OpenMenuAt(d, 1);
                d.Press(Keys.Enter);
                Assert.Equal(GameMenu.GAMEMENU_STATE.OPTIONS, d.m_game.m_game_menu.m_state);
                // One Right takes brightness to 6; StartTests gets 3 from two Lefts, so a fresh
                // game starts at 5 and steps by one.
                d.Press(Keys.Right);
                Assert.Equal(6, d.m_game.m_game_settings.m_brightness);
                // B in a sub-screen returns to the menu list and keeps the menu open.
                d.Press(Keys.B);
                Assert.Equal(GameMenu.GAMEMENU_STATE.MENU, d.m_game.m_game_menu.m_state);
                Assert.True(d.m_game.m_show_game_menu);

                // The cursor stays on Options after backing out, so one Down reaches Controls and
                // two more reach Exit.
                d.Press(Keys.Down);
                d.Press(Keys.Enter);
                Assert.Equal(GameMenu.GAMEMENU_STATE.CONTROLS, d.m_game.m_game_menu.m_state);
                d.Press(Keys.B);
                Assert.Equal(GameMenu.GAMEMENU_STATE.MENU, d.m_game.m_game_menu.m_state);

                d.Press(Keys.Down);
                d.Press(Keys.Down);
                d.Press(Keys.Enter);
                Assert.Equal(GameMenu.GAMEMENU_STATE.ASK_EXIT, d.m_game.m_game_menu.m_state);
                // A confirms the exit, which drops the current area.
                d.Press(Keys.A);
                Assert.Equal(Game.GAME_STATE.START_MENU, d.m_game.m_state);
                Assert.Null(d.m_game.m_area);
            }
        }

        [Fact]
        public void SavingInTheTrialShowsTheFullVersionMessageAndWritesNothing()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                // The trial message is only observable on Console.Out, so output is captured; the
                // finally restores it even if a press throws.
                StringWriter console = new StringWriter();
                TextWriter old = Console.Out;
                Console.SetOut(console);
                try
                {
                    OpenMenuAt(d, 3);
                    d.Press(Keys.Enter);
                    // Two frames are stepped after Enter before checking what the save did.
                    d.Frames(2);
                }
                finally
                {
                    Console.SetOut(old);
                }
                Assert.Contains("only available in the full version", console.ToString());
                // In trial mode, nothing is written and the save-found flag stays false.
                Assert.False(File.Exists(SavePath(d)));
                Assert.False(d.m_game.m_game_data_found);
            }
        }

        [Fact]
        public void APaidSaveIsWrittenAndContinueRestoresIt()
        {
            using (Driver d = new Driver())
            {
                Guide.SimulateTrialMode = false;
                d.Enter("Outside.Outside_2", "View_2");
                d.m_game.m_inventory.AddItem("Plank");
                d.m_game.m_game_data.SetState("Outside.View_2.Plank", "0");
                // Twenty Right presses turn the view so that the saved rotation can be compared
                // after the reload.
                d.Press(Keys.Right, 20);

                OpenMenuAt(d, 3);
                d.Press(Keys.Enter);
                d.Frames(2);
                Assert.True(File.Exists(SavePath(d)));
                Assert.True(d.m_game.m_game_data_found);
                Vector2 facing = d.m_game.m_game_data.m_camera_rot;

                // A second save asks before it overwrites.
                d.Press(Keys.Enter);
                // The cursor is still on Save, so Enter hits the overwrite prompt; B declines it.
                Assert.Equal(GameMenu.GAMEMENU_STATE.ASK_OVERWRITE, d.m_game.m_game_menu.m_state);
                d.Press(Keys.B);

                // Down, Enter and A exit to the start menu, where a found save makes Continue the
                // selection.
                d.Press(Keys.Down);
                d.Press(Keys.Enter);
                d.Press(Keys.A);
                Assert.Equal(Game.START_SELECTION.CONTINUE, d.m_game.m_start_selection);
                d.Press(Keys.Enter);
                d.Frames(1);
                Assert.Equal("Outside.Outside_2", d.m_game.m_area.m_name);
                Assert.Equal("View_2", d.m_game.m_area.m_current_view.m_name);
                Assert.True(d.m_game.m_inventory.FindItem("Plank"));
                Assert.Equal("0", d.m_game.m_game_data.GetState("Outside.View_2.Plank"));
                // Compares only the Y rotation, to three decimal places.
                Assert.Equal(facing.Y, ((SkyboxView)d.m_game.m_area.m_current_view).m_SBS.m_camera.m_rotation.Y, 3);
            }
        }

        [Fact]
        public void GameOverOffersTheReloadWithASaveAndANewGameWithout()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Cabin.Floor1.Room4", "GameOver");
                Assert.True(d.m_game.m_hud.IsShowingText());
                // Without a save, A starts a new game at Start/IntroClimb.
                d.Press(Keys.A);
                Assert.Equal("Start", d.m_game.m_area.m_name);
                Assert.Equal("IntroClimb", d.m_game.m_area.m_current_view.m_name);

                Guide.SimulateTrialMode = false;
                d.m_game.ChangeArea("Outside", "View_1", false);
                d.Frames(1);
                // Writes a paid save from Outside, so the next game over can reload it.
                d.m_game.SaveGameData();
                d.m_game.ChangeArea("Cabin.Floor1.Room4", "GameOver", false);
                d.Frames(1);
                d.Press(Keys.A);
                // With a save, A takes the quick-load path back to the saved area.
                Assert.True(d.m_game.m_quick_load);
                Assert.Equal("Outside", d.m_game.m_area.m_name);

                d.m_game.ChangeArea("Cabin.Floor1.Room4", "GameOver", false);
                d.Frames(1);
                // B at game over goes to the start menu instead.
                d.Press(Keys.B);
                Assert.Equal(Game.GAME_STATE.START_MENU, d.m_game.m_state);
            }
        }

        [Fact]
        public void AnUnlockedEndingShowsInExtrasAndItsReplayReturnsThere()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                // In trial mode, the unlock is set in memory but settings.xml is not written.
                d.m_game.HandleEvent("UnlockEnding2");
                Assert.True(d.m_game.m_game_settings.m_extras_ending_2_unlocked);
                // The trial keeps no settings; the full version keeps the unlock at once.
                Assert.False(File.Exists(Path.Combine(d.m_save_dir, "settings.xml")));
                Guide.SimulateTrialMode = false;
                d.m_game.HandleEvent("UnlockEnding3");
                Assert.True(File.Exists(Path.Combine(d.m_save_dir, "settings.xml")));

                // Returns to the start menu, then forces the selection to Extras.
                d.m_game.onGameOver();
                d.m_game.m_start_selection = Game.START_SELECTION.EXTRAS;
                // Enter opens Extras; Down, Down, Right and A pick the ending-2 cell, which sets
                // SHOW_EXTRAS_ENDING to 2.
                d.Press(Keys.Enter);
                d.Press(Keys.Down);
                d.Press(Keys.Down);
                d.Press(Keys.Right);
                d.Press(Keys.A);
                Assert.Equal(2, Game.SHOW_EXTRAS_ENDING);
                d.Frames(1);
                Assert.Equal("White", d.m_game.m_area.m_name);
                // During the replay, the game menu is disabled.
                Assert.False(d.m_game.m_game_menu_enabled);
                Floor2.SkipLines(d.Current(), 4);
                // Waits, bounded at 60, for the replay to arm its trigger to ShootOW.
                Assert.True(d.Until(() => d.m_game.m_active_trigger != null, 60));
                Assert.Equal("ShootOW", ((ViewTrigger)d.m_game.m_active_trigger).m_to.m_name);
                Assert.Equal(4, d.m_game.m_area.GetView("Grave").m_current_scene);

                // Leaving the replay returns to Extras and clears SHOW_EXTRAS_ENDING to 0.
                d.Press(Keys.Enter);
                Assert.Equal(Game.GAME_STATE.EXTRAS, d.m_game.m_state);
                Assert.Equal(0, Game.SHOW_EXTRAS_ENDING);
                // m_current_id is private, so it is read by reflection; 10 is the cell the replay
                // was launched from.
                FieldInfo cell = typeof(Extras).GetField("m_current_id", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.Equal(10, cell.GetValue(d.m_game.m_extras));
            }
        }
    }
}
