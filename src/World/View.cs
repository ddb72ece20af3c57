using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// One screen of an area: a list of scenes, one of them shown, and the triggers on it.
    /// </summary>
    public class View
    {
        public Game m_game = null;
        public Area m_room = null;
        public string m_name = "";

        public List<Scene> m_scenes = new List<Scene>();
        public int m_current_scene = 0;

        public List<Trigger> m_triggers = new List<Trigger>();

        /// <summary>
        /// Fired by the HUD back or cancel action; not part of m_triggers.
        /// </summary>
        public ViewTrigger m_back_trigger = null;

        /// <summary>
        /// Applied to the HUD, with m_compass_dir, each time the view is entered.
        /// </summary>
        public HUD.HUD_STATE m_hud_state = HUD.HUD_STATE.NONE;
        public float m_compass_dir = 0.0f;

        public bool m_enable_navigator = true;
        public bool m_use_text_fade = false;

        /// <summary>
        /// The scene fading out over the current one, -1 for none, and its alpha and speed in
        /// alpha per second.
        /// </summary>
        private int m_fade_from_scene = -1;
        private float m_fade_from_alpha = 0.0f;
        private float m_fade_from_speed = 1.0f;

        public View(Game game, Area room)
        {
            m_game = game;
            m_room = room;
            room.m_views.Add(this);
        }

        public void ChangeScene(int index)
        {
            m_current_scene = index;
        }

        public void FadeFromScene(int index)
        {
            FadeFromScene(index, 1.0f);
        }

        /// <summary>
        /// Draws scene index over the current scene, its alpha falling from 1 at speed per second.
        /// </summary>
        public void FadeFromScene(int index, float speed)
        {
            m_fade_from_scene = index;
            m_fade_from_alpha = 1.0f;
            m_fade_from_speed = speed;
        }

        public virtual void Setup()
        {
        }

        /// <summary>
        /// Runs on every entry. Stores the view for reload, applies the HUD state and compass
        /// heading, and turns input and the cursor back on; views that want them off set that
        /// after the base call.
        /// </summary>
        public virtual void Reset()
        {
            m_fade_from_scene = -1;

            m_game.m_game_data.m_view = m_name;
            m_game.m_hud.m_state = m_hud_state;
            m_game.m_hud.m_compass_dir = m_compass_dir;

            m_game.m_input_enabled = true;
            m_game.m_show_cursor = true;
            m_game.m_update_cursor = true;
            m_game.m_inventory_enabled = true;
        }

        /// <summary>
        /// Turns the camera of a skybox view; plain views have none.
        /// </summary>
        public virtual void SetCameraRotation(Vector2 rot)
        {
        }

        public virtual void HandleEvent(string s_event)
        {
        }

        /// <summary>
        /// TRUE if the item was used here.
        /// </summary>
        public virtual bool HandleUseEvent(string s_event)
        {
            return false;
        }

        public virtual void Update(TimeSpan elapsed)
        {
            if (m_current_scene >= 0 && m_current_scene < m_scenes.Count)
            {
                m_scenes[m_current_scene].Update(elapsed);
            }

            if (m_fade_from_scene != -1)
            {
                m_fade_from_alpha -= (float)elapsed.TotalSeconds * m_fade_from_speed;
                if (m_fade_from_alpha <= 0.0f)
                {
                    m_fade_from_alpha = 0.0f;
                    m_fade_from_scene = -1;
                }
            }
        }

        /// <summary>
        /// Called outside any SpriteBatch Begin/End; each scene makes its own.
        /// </summary>
        public virtual void Draw(SpriteBatch SB)
        {
            if (m_current_scene >= 0 && m_current_scene < m_scenes.Count)
            {
                m_scenes[m_current_scene].Draw(SB);
            }

            if (m_fade_from_scene >= 0 && m_fade_from_scene < m_scenes.Count)
            {
                m_scenes[m_fade_from_scene].Draw(SB, m_fade_from_alpha);
            }
        }

        /// <summary>
        /// Clears every scene and trigger once, then drops them. Safe to run twice.
        /// </summary>
        public virtual void Clear()
        {
            List<Scene> cleared = new List<Scene>();
            for (int i = 0; i < m_scenes.Count; i++)
            {
                if (m_scenes[i] != null && !cleared.Contains(m_scenes[i]))
                {
                    m_scenes[i].Clear();
                    cleared.Add(m_scenes[i]);
                }
            }
            m_scenes.Clear();
            m_fade_from_scene = -1;

            for (int i = 0; i < m_triggers.Count; i++)
            {
                if (m_triggers[i] != null)
                {
                    m_triggers[i].Clear();
                }
            }
            m_triggers.Clear();

            if (m_back_trigger != null)
            {
                m_back_trigger.Clear();
                m_back_trigger = null;
            }
        }
    }
}
