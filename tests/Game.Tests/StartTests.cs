using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start: intro, start menu, options, controls, extras and exit.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void IntroEndsInTheStartMenu()
        {
            using (Driver d = new Driver())
            {
                Assert.Equal(Game.GAME_STATE.INTRO, d.m_game.m_state);
                Assert.True(d.Until(() => d.m_game.m_state == Game.GAME_STATE.START_MENU, 2000));
                Assert.Equal(Game.START_SELECTION.NEW_GAME, d.m_game.m_start_selection);
            }
        }
    }
}
