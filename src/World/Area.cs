using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;

namespace Game
{
    /// <summary>
    /// A place made of views. Subclasses set m_content_path and m_name in their constructor and
    /// build their views in Load, after the base Load.
    /// </summary>
    public class Area
    {
        public Game m_game = null;
        public PELSARAContentLoader m_CL = null;
        public string m_content_path = "";
        public string m_name = "";
        public View m_current_view = null;

        /// <summary>
        /// Every view of the area; each view adds itself through its constructor.
        /// </summary>
        public List<View> m_views = new List<View>();

        public Area()
        {
        }

        public virtual void Load(Game game)
        {
            m_game = game;
            m_CL = new PELSARAContentLoader(game.Services, game.Content.RootDirectory);
        }

        /// <summary>
        /// Runs Setup on every view, once all of them exist.
        /// </summary>
        public void SetupViews()
        {
            for (int i = 0; i < m_views.Count; i++)
            {
                m_views[i].Setup();
            }
        }

        public View GetView(string name)
        {
            for (int i = 0; i < m_views.Count; i++)
            {
                if (m_views[i].m_name == name)
                {
                    return m_views[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Makes the view current and resets it for the entry.
        /// </summary>
        public void SetCurrentView(View view)
        {
            m_current_view = view;
            if (view != null)
            {
                view.Reset();
            }
        }

        /// <summary>
        /// Clears every view once and unloads the area's content. Safe to run twice or before Load.
        /// </summary>
        public virtual void Clear()
        {
            for (int i = 0; i < m_views.Count; i++)
            {
                m_views[i].Clear();
            }
            m_views.Clear();
            m_current_view = null;

            if (m_CL != null)
            {
                m_CL.Unload();
                m_CL = null;
            }
        }

        public virtual void Init()
        {
        }

        /// <summary>
        /// Every view of the area receives every event, not only the current one.
        /// </summary>
        public virtual void HandleEvent(string s_event)
        {
            for (int i = 0; i < m_views.Count; i++)
            {
                m_views[i].HandleEvent(s_event);
            }
        }

        public bool HandleUseEvent(string item_id)
        {
            if (m_current_view == null)
            {
                return false;
            }
            return m_current_view.HandleUseEvent(item_id);
        }

        public virtual void Update(TimeSpan elapsed)
        {
            if (m_current_view != null)
            {
                m_current_view.Update(elapsed);
            }
        }

        public virtual void Draw(SpriteBatch SB)
        {
            if (m_current_view != null)
            {
                m_current_view.Draw(SB);
            }
        }
    }
}
