using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// Base of the 2D animations. Every Draw is called outside any SpriteBatch Begin/End and makes
    /// its own.
    /// </summary>
    public class Animation2D
    {
        public enum LOOP_TYPE
        {
            NO_LOOP,
            PING_PONG
        }

        public enum ANIM_STATE
        {
            ANIM_STATE_PLAYING,
            ANIM_STATE_PAUSED,
            ANIM_STATE_STOPPED
        }

        /// <summary>
        /// Update advances only while playing; Draw shows the current frame in every state.
        /// </summary>
        public ANIM_STATE m_state = ANIM_STATE.ANIM_STATE_STOPPED;

        /// <summary>
        /// The size of one frame.
        /// </summary>
        public int m_width = 0;
        public int m_height = 0;

        /// <summary>
        /// When set, Update takes the frame position from this animation instead of its own clock.
        /// </summary>
        public Animation2D m_sync_with_anim = null;

        public bool m_reverse = false;

        protected Game m_game = null;
        protected LOOP_TYPE m_loop = LOOP_TYPE.NO_LOOP;

        /// <summary>
        /// Frames per second.
        /// </summary>
        protected double m_fps = 15.0;

        public Animation2D(Game game)
        {
            m_game = game;
        }

        public virtual void SetFPS(double fps)
        {
            m_fps = fps;
        }

        public virtual void Play()
        {
            Play(LOOP_TYPE.NO_LOOP);
        }

        /// <summary>
        /// Starts again from the start, even a finished one-shot.
        /// </summary>
        public virtual void Play(LOOP_TYPE loop)
        {
            m_loop = loop;
            m_state = ANIM_STATE.ANIM_STATE_PLAYING;
        }

        public virtual void Update(TimeSpan elapsed)
        {
        }

        /// <summary>
        /// Draws the current frame stretched over the whole view.
        /// </summary>
        public virtual void Draw(SpriteBatch SB)
        {
            Draw(SB, Game.VIEW_RECT, new Rectangle(0, 0, m_width, m_height), Color.White);
        }

        /// <summary>
        /// src is relative to the current frame; color is multiplied by the animation's own alpha.
        /// </summary>
        public virtual void Draw(SpriteBatch SB, Rectangle dest, Rectangle src, Color color)
        {
        }

        /// <summary>
        /// Drops textures and references; safe to run twice.
        /// </summary>
        public virtual void Clear()
        {
            m_sync_with_anim = null;
        }
    }
}
