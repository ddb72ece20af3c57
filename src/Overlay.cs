/*
 * Drawn last over every frame: applies the brightness setting. Brightness 5 leaves the picture as
 * it is; below it the screen is darkened with black, above it lightened with white.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    public class Overlay
    {
        protected Game m_game;
        protected Texture2D m_black;
        protected Texture2D m_white;

        public Overlay(Game game)
        {
            m_game = game;
            m_black = game.m_CL.LoadTexture("HUD/black");
            m_white = game.m_CL.LoadTexture("HUD/white");
        }

        public void Draw(SpriteBatch SB)
        {
            int brightness = m_game.m_game_settings.m_brightness;
            if (brightness == 5)
            {
                return;
            }

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            if (brightness < 5)
            {
                SB.Draw(m_black, Game.VIEW_RECT, Color.White * ((5 - brightness) * 0.1f));
            }
            else
            {
                SB.Draw(m_white, Game.VIEW_RECT, Color.White * ((brightness - 5) * 0.05f));
            }
            SB.End();
        }
    }
}
