using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;

namespace Game
{
    /// <summary>
    /// A hotspot hit by the cursor, either a rectangle or the opaque part of a mask texture. A
    /// click raises its own event or activates the trigger it wraps.
    /// </summary>
    public class CursorTrigger : Trigger
    {
        public enum AREATRIGGER_TYPE
        {
            RECTANGLE,
            ALPHA
        }

        public string m_class_name = "CursorTrigger";
        public AREATRIGGER_TYPE m_area_type = AREATRIGGER_TYPE.RECTANGLE;

        /// <summary>
        /// Corner coordinates (left, top, right, bottom) in the 640x360 half-size space.
        /// </summary>
        public Rectangle m_rect = Rectangle.Empty;

        /// <summary>
        /// The mask of an ALPHA trigger, owned by the loader.
        /// </summary>
        public Texture2D m_texture = null;

        public Trigger m_trigger = null;

        /// <summary>
        /// True when a click raises m_event instead of activating m_trigger.
        /// </summary>
        public bool m_activate_own = false;

        /// <summary>
        /// The mask's pixels, read once on the first test.
        /// </summary>
        private Color[] m_mask_data = null;

        public CursorTrigger(Game game, Rectangle rect, string s_event, Trigger.TRIGGER_TYPE type)
            : base(game)
        {
            m_type = type;
            m_rect = rect;
            m_event = s_event;
            m_activate_own = true;
        }

        public CursorTrigger(Game game, Rectangle rect, Trigger trigger, Trigger.TRIGGER_TYPE type)
            : base(game)
        {
            m_type = type;
            m_rect = rect;
            m_trigger = trigger;
        }

        public CursorTrigger(Game game, PELSARAContentLoader CL, string content_path, string s_event, Trigger.TRIGGER_TYPE type)
            : base(game)
        {
            m_type = type;
            m_texture = CL.LoadTexture(content_path);
            m_area_type = AREATRIGGER_TYPE.ALPHA;
            m_event = s_event;
            m_activate_own = true;
        }

        public CursorTrigger(Game game, PELSARAContentLoader CL, string content_path, Trigger trigger, Trigger.TRIGGER_TYPE type)
            : base(game)
        {
            m_type = type;
            m_texture = CL.LoadTexture(content_path);
            m_area_type = AREATRIGGER_TYPE.ALPHA;
            m_trigger = trigger;
        }

        /// <summary>
        /// Sets neither mask nor area kind; subclasses do that themselves.
        /// </summary>
        protected CursorTrigger(Game game, Trigger trigger, Trigger.TRIGGER_TYPE type)
            : base(game)
        {
            m_type = type;
            m_trigger = trigger;
        }

        public override void Activate()
        {
            if (m_activate_own == true)
            {
                m_game.HandleEvent(m_event);
            }
            else
            {
                m_game.ActivateTrigger(m_trigger);
            }
        }

        public override bool Collide()
        {
            if (m_area_type == AREATRIGGER_TYPE.ALPHA)
            {
                return PixelCollision();
            }

            Vector2 pos = m_game.m_cursor.m_pos;
            return pos.X >= m_rect.X * 2 && pos.X < m_rect.Width * 2 &&
                   pos.Y >= m_rect.Y * 2 && pos.Y < m_rect.Height * 2;
        }

        /// <summary>
        /// True where the mask under the cursor is not fully transparent; the view is scaled onto
        /// the mask's size.
        /// </summary>
        protected virtual bool PixelCollision()
        {
            if (m_texture == null)
            {
                return false;
            }

            if (m_mask_data == null)
            {
                m_mask_data = new Color[m_texture.Width * m_texture.Height];
                m_texture.GetData<Color>(m_mask_data);
            }

            Vector2 pos = m_game.m_cursor.m_pos;
            int x = (int)(pos.X * m_texture.Width / Game.VIEW_RECT.Width);
            int y = (int)(pos.Y * m_texture.Height / Game.VIEW_RECT.Height);
            if (x < 0 || y < 0 || x >= m_texture.Width || y >= m_texture.Height)
            {
                return false;
            }

            return m_mask_data[x + y * m_texture.Width].A > 0;
        }

        /// <summary>
        /// Drops the mask and clears the wrapped trigger, which may be shared. Safe to run twice.
        /// </summary>
        public override void Clear()
        {
            m_texture = null;
            m_mask_data = null;
            if (m_trigger != null)
            {
                m_trigger.Clear();
                m_trigger = null;
            }
            base.Clear();
        }
    }
}
