/*
 * Fades a texture over a count of frames. Play restarts from frame 0. Update either advances the
 * position by elapsed time or copies it in proportion from another AlphaAnimation it is synced
 * with. Draw turns that position into an alpha that multiplies the tint.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// Fades one texture. The length is counted in frames at 25 per second. With m_reverse false
    /// the alpha runs from 1 to 0, with m_reverse true from 0 to 1.
    /// </summary>
    public class AlphaAnimation : Animation2D
    {
        private Texture2D m_texture = null;
        private int m_length = 1;

        /// <summary>
        /// Frames played since the start, 0 to m_length.
        /// </summary>
        private double m_position = 0.0;
        private int m_direction = 1;

        public AlphaAnimation(Game game, int length, bool reverse, Texture2D texture)
            : base(game)
        {
            // Clamped to at least 1, so GetAlpha and the sync scaling never divide by zero.
            m_length = Math.Max(1, length);
            m_reverse = reverse;
            m_texture = texture;
            m_fps = 25.0;
            if (texture != null)
            {
                m_width = texture.Width;
                m_height = texture.Height;
            }
        }

        public override void Play(LOOP_TYPE loop)
        {
            base.Play(loop);
            m_position = 0.0;
            m_direction = 1;
        }

        public override void Update(TimeSpan elapsed)
        {
            // A synced animation follows its leader's fraction played, whatever its own state: a
            // leader of length 50 at position 25 puts a length-10 animation at 5.
            AlphaAnimation sync = m_sync_with_anim as AlphaAnimation;
            if (sync != null)
            {
                m_position = sync.m_position * m_length / sync.m_length;
                return;
            }

            if (m_state != ANIM_STATE.ANIM_STATE_PLAYING)
            {
                return;
            }

            // At 25 fps, a 0.04 s step adds one frame; after a ping-pong turn, m_direction makes
            // it subtract instead.
            m_position += elapsed.TotalSeconds * m_fps * m_direction;

            if (m_position >= m_length)
            {
                switch (m_loop)
                {
                    case LOOP_TYPE.NO_LOOP:
                        m_position = m_length;
                        m_state = ANIM_STATE.ANIM_STATE_STOPPED;
                        break;
                    case LOOP_TYPE.PING_PONG:
                        // Reflects the overshoot back and heads down: with length 10, position
                        // 10.5 becomes 9.5.
                        m_position = Math.Max(0.0, 2 * m_length - m_position);
                        m_direction = -1;
                        break;
                }
            }
            else if (m_position <= 0.0 && m_direction < 0)
            {
                // Reflects back up at the start: position -0.3 becomes 0.3.
                m_position = Math.Min(m_length, -m_position);
                m_direction = 1;
            }
        }

        private float GetAlpha()
        {
            // Fraction played, e.g. 5 of 10 frames gives 0.5, so alpha is 0.5 either way.
            float t = (float)(m_position / m_length);
            if (m_reverse)
            {
                return t;
            }
            else
            {
                return 1.0f - t;
            }
        }

        public override void Draw(SpriteBatch SB, Rectangle dest, Rectangle src, Color color)
        {
            if (m_texture == null)
            {
                return;
            }

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            SB.Draw(m_texture, dest, src, color * GetAlpha());
            SB.End();
        }

        public override void Clear()
        {
            m_texture = null;
            base.Clear();
        }
    }
}
