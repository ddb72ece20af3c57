/*
 * Covers the start flow: the intro handing over to the start menu, selection wrapping with and
 * without a save, options changing brightness and volume, the controls screen, Extras cells gated
 * by unlocks, and Exit raising the game's Exiting event. Each test builds its own Driver, usually
 * moves it to the start menu with StartMenu, and then works by key presses and field reads. One
 * test also reads back a rendered pixel, so that a brightness change is seen on screen and not
 * only in the settings.
 */
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start: intro, start menu, options, controls, extras and exit.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        /// <summary>
        /// Copies the single back-buffer pixel at x 640, y 500 into a one-element array.
        /// </summary>
        static Color CentrePixel(Game game)
        {
            Color[] pixels = new Color[1];
            game.GraphicsDevice.GetBackBufferData(new Rectangle(640, 500, 1, 1), pixels, 0, 1);
            return pixels[0];
        }

        [Fact]
        public void IntroEndsInTheStartMenu()
        {
            using (Driver d = new Driver())
            {
                Assert.Equal(Game.GAME_STATE.INTRO, d.m_game.m_state);
                // The intro is given up to 2000 steps to reach the start menu, which opens on New
                // Game.
                Assert.True(d.Until(() => d.m_game.m_state == Game.GAME_STATE.START_MENU, 2000));
                Assert.Equal(Game.START_SELECTION.NEW_GAME, d.m_game.m_start_selection);
            }
        }

        [Fact]
        public void ArrowsMoveTheSelectionAndWrapPastContinueWithoutASave()
        {
            using (Driver d = new Driver())
            {
                d.StartMenu();
                d.Press(Keys.Down);
                Assert.Equal(Game.START_SELECTION.OPTIONS, d.m_game.m_start_selection);
                // Without a save, Up from New Game skips Continue and wraps to Exit, and Down from
                // Exit wraps back.
                d.Press(Keys.Up);
                d.Press(Keys.Up);
                Assert.Equal(Game.START_SELECTION.EXIT, d.m_game.m_start_selection);
                d.Press(Keys.Down);
                Assert.Equal(Game.START_SELECTION.NEW_GAME, d.m_game.m_start_selection);

                // With a save, Continue is offered and comes first.
                d.m_game.m_game_data_found = true;
                // Once a save is flagged, Up from New Game lands on Continue rather than Exit.
                d.Press(Keys.Up);
                Assert.Equal(Game.START_SELECTION.CONTINUE, d.m_game.m_start_selection);
            }
        }

        [Fact]
        public void OptionsChangeBrightnessAndVolumeAndBGoesBack()
        {
            using (Driver d = new Driver())
            {
                d.StartMenu();
                Color before = CentrePixel(d.m_game);
                d.Press(Keys.Down);
                d.Press(Keys.Enter);
                Assert.Equal(Game.GAME_STATE.OPTIONS, d.m_game.m_state);

                // Two Lefts take brightness from 5 to 3.
                d.Press(Keys.Left);
                d.Press(Keys.Left);
                Assert.Equal(3, d.m_game.m_game_settings.m_brightness);
                d.Press(Keys.B);
                Assert.Equal(Game.GAME_STATE.START_MENU, d.m_game.m_state);
                // The overlay darkens the same screen.
                Assert.True(CentrePixel(d.m_game).R < before.R);

                // The selection is still Options, so Enter reopens it; Down moves to volume.
                d.Press(Keys.Enter);
                d.Press(Keys.Down);
                d.Press(Keys.Left);
                // One Left takes volume from 10 to 9, and MediaPlayer.Volume becomes 9 × 0.1 ×
                // MUSIC_VOL_DEC_MULTI, checked to three decimals.
                Assert.Equal(9, d.m_game.m_game_settings.m_sound_volume);
                Assert.Equal(9 * 0.1f * Game.MUSIC_VOL_DEC_MULTI, MediaPlayer.Volume, 3);
                d.Press(Keys.B);
                Assert.Equal(Game.GAME_STATE.START_MENU, d.m_game.m_state);
                // The trial keeps no settings.
                Assert.False(File.Exists(Path.Combine(d.m_save_dir, "settings.xml")));
            }
        }

        [Fact]
        public void ControlsShowUntilB()
        {
            using (Driver d = new Driver())
            {
                d.StartMenu();
                d.Press(Keys.Down);
                d.Press(Keys.Down);
                d.Press(Keys.Enter);
                Assert.Equal(Game.GAME_STATE.CONTROLS, d.m_game.m_state);
                // Enter is ignored on the controls screen; only B leaves it.
                d.Press(Keys.Enter);
                Assert.Equal(Game.GAME_STATE.CONTROLS, d.m_game.m_state);
                d.Press(Keys.B);
                Assert.Equal(Game.GAME_STATE.START_MENU, d.m_game.m_state);
            }
        }

        [Fact]
        public void ExtrasOpenOnlyUnlockedCellsAndBGoesBack()
        {
            using (Driver d = new Driver())
            {
                d.StartMenu();
                // Unlocks the third extra before opening Extras, three Downs from New Game.
                d.m_game.m_game_settings.m_extras3_unlocked = true;
                d.Press(Keys.Down);
                d.Press(Keys.Down);
                d.Press(Keys.Down);
                d.Press(Keys.Enter);
                Assert.Equal(Game.GAME_STATE.EXTRAS, d.m_game.m_state);

                // m_selection is private and is read through Driver.Get; the first A opens the
                // unlocked cell and the second, one cell further right, does not.
                d.Press(Keys.Right);
                d.Press(Keys.A);
                Assert.True((bool)Driver.Get(d.m_game.m_extras, "m_selection"));
                d.Press(Keys.Right);
                d.Press(Keys.A);
                Assert.False((bool)Driver.Get(d.m_game.m_extras, "m_selection"));

                // The first B stays in Extras; a second B returns to the start menu.
                d.Press(Keys.B);
                Assert.Equal(Game.GAME_STATE.EXTRAS, d.m_game.m_state);
                d.Press(Keys.B);
                Assert.Equal(Game.GAME_STATE.START_MENU, d.m_game.m_state);
            }
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            using (Driver d = new Driver())
            {
                bool exiting = false;
                // The handler records that Exiting fired.
                d.m_game.Exiting += (s, e) => exiting = true;
                d.StartMenu();
                // Up from New Game wraps to Exit when there is no save.
                d.Press(Keys.Up);
                Assert.Equal(Game.START_SELECTION.EXIT, d.m_game.m_start_selection);
                d.Press(Keys.Enter);
                Assert.True(exiting);
            }
        }
    }
}
