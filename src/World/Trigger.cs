using System;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// Something the player can set off: a hotspot under the cursor or a view change.
    /// </summary>
    public class Trigger
    {
        /// <summary>
        /// The kind of cursor shown over the trigger; the small kinds slow the stick for finer aim.
        /// </summary>
        public enum TRIGGER_TYPE
        {
            USE,
            USE_SMALL,
            ZOOM,
            ZOOM_SMALL
        }

        public Game m_game = null;
        public bool m_enabled = true;
        public TRIGGER_TYPE m_type = TRIGGER_TYPE.USE;
        public string m_event = null;

        public Trigger(Game game)
        {
            m_game = game;
        }

        public virtual void Activate()
        {
        }

        /// <summary>
        /// True while the cursor is over the trigger.
        /// </summary>
        public virtual bool Collide()
        {
            return false;
        }

        /// <summary>
        /// Advances a running transition.
        /// </summary>
        public virtual void Update(TimeSpan elapsed)
        {
        }

        /// <summary>
        /// Draws a running transition, outside any SpriteBatch Begin/End.
        /// </summary>
        public virtual void Draw(SpriteBatch SB)
        {
        }

        /// <summary>
        /// Safe to call more than once.
        /// </summary>
        public virtual void Clear()
        {
        }
    }
}
