/*
 * The on-screen cursor. In views that look around (the navigator on) it stays at the centre of the
 * screen and the view turns under it; elsewhere the left stick or the arrow keys move it. Over a
 * trigger it takes the look of the trigger's kind.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
    /// <summary>
    /// Keeps a screen position and draws one texture centred on it. Game calls Update on each play
    /// frame. Update either pins the position to the screen centre or moves it by the left stick
    /// and the arrow keys, keeping it on screen. Game also calls onOver and onOut when the hovered
    /// trigger changes. Draw then chooses the texture from those calls and from the crosshair flag.
    /// </summary>
    public class Cursor
    {
        public enum CURSOR_STATE
        {
            IDLE,
            OVER,
        }

        /// <summary>
        /// Normal speed in pixels per frame at 60 frames per second.
        /// </summary>
        public const float SPEED = 8.0f;

        /// <summary>
        /// Starts at the screen centre, (640, 360).
        /// </summary>
        public Vector2 m_pos = new Vector2(Game.VIEW_RECT.Width / 2, Game.VIEW_RECT.Height / 2);
        public CURSOR_STATE m_state = CURSOR_STATE.IDLE;
        public bool m_visible = true;
        public bool m_use_crosshair = false;
        public bool m_force_speed = false;
        public float m_custom_speed = SPEED;
        public Texture2D m_idle_texture;
        public Texture2D m_arrow_texture;
        public Texture2D m_crosshair_texture;
        public Texture2D m_use_texture;
        public Texture2D m_zoom_texture;

        /// <summary>
        /// Trigger kind from the last onOver call; Draw reads it only while m_state is OVER.
        /// </summary>
        protected Trigger.TRIGGER_TYPE m_over_type;

        public Cursor(Game game)
        {
            m_arrow_texture = game.m_CL.LoadTexture("Cursor/Animations/Arrow/0001");
            m_crosshair_texture = game.m_CL.LoadTexture("Cursor/crosshair");
            m_use_texture = game.m_CL.LoadTexture("Cursor/use");
            m_zoom_texture = game.m_CL.LoadTexture("Cursor/zoom");
            m_idle_texture = m_arrow_texture;
        }

        public void onOver(Trigger trigger)
        {
            m_state = CURSOR_STATE.OVER;
            m_over_type = trigger.m_type;
        }

        public void onOut()
        {
            m_state = CURSOR_STATE.IDLE;
        }

        public void Update(TimeSpan elapsed, bool navigator)
        {
            if (navigator)
            {
                // With the navigator on, the position is reset on every frame, so input never
                // moves it.
                m_pos = new Vector2(Game.VIEW_RECT.Width / 2, Game.VIEW_RECT.Height / 2);
                return;
            }

            KeyboardState KS = Keyboard.GetState();
            Vector2 move = GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left;
            // The stick reports up as positive Y while the screen grows downward, hence the flip.
            move.Y = -move.Y;
            // A held arrow key replaces that axis of the stick with full deflection. With Left and
            // Right both held, Right wins because it is checked last.
            if (KS.IsKeyDown(Keys.Left))
            {
                move.X = -1.0f;
            }
            if (KS.IsKeyDown(Keys.Right))
            {
                move.X = 1.0f;
            }
            if (KS.IsKeyDown(Keys.Up))
            {
                move.Y = -1.0f;
            }
            if (KS.IsKeyDown(Keys.Down))
            {
                move.Y = 1.0f;
            }

            float speed;
            // m_force_speed swaps m_custom_speed in for SPEED.
            if (m_force_speed)
            {
                speed = m_custom_speed;
            }
            else
            {
                speed = SPEED;
            }
            // Scaled to 60 frames per second: at 1/60 s a frame, full deflection moves 8 pixels,
            // and at 30 fps it moves 16 pixels a frame, the same distance per second. The axes are
            // not normalised, so two arrow keys together move about 11.3 pixels a frame.
            m_pos += move * speed * (float)elapsed.TotalSeconds * 60.0f;
            // Kept on screen: 0 to 1279 across and 0 to 719 down.
            m_pos.X = MathHelper.Clamp(m_pos.X, 0, Game.VIEW_RECT.Width - 1);
            m_pos.Y = MathHelper.Clamp(m_pos.Y, 0, Game.VIEW_RECT.Height - 1);
        }

        public void Draw(SpriteBatch SB)
        {
            if (!m_visible)
            {
                return;
            }

            Texture2D texture;
            if (m_use_crosshair)
            {
                texture = m_crosshair_texture;
            }
            else
            {
                texture = m_idle_texture;
            }
            // Over a trigger, its kind picks the texture and overrides the crosshair.
            if (m_state == CURSOR_STATE.OVER)
            {
                if (m_over_type == Trigger.TRIGGER_TYPE.ZOOM || m_over_type == Trigger.TRIGGER_TYPE.ZOOM_SMALL)
                {
                    texture = m_zoom_texture;
                }
                else
                {
                    texture = m_use_texture;
                }
            }

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // The origin is the texture's centre (integer halves), so m_pos marks the middle of
            // the drawn image.
            SB.Draw(texture, m_pos, null, Color.White, 0.0f, new Vector2(texture.Width / 2, texture.Height / 2), 1.0f, SpriteEffects.None, 0);
            SB.End();
        }
    }
}
