/*
 * PuzzleCompleted is a view the player does not interact with. Its Reset locks cursor and input
 * and sets a half-second timer, and when the timer runs out Update fires the fade to
 * PuzzleCompleted2.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace Game.World.Cabin.Floor1.Room2
{
    internal class PuzzleCompleted : View
    {
        /// <summary>
        /// Seconds left before the fade to PuzzleCompleted2; a value of zero or below means the
        /// fade has already been started.
        /// </summary>
        private float m_timer;

        public PuzzleCompleted(Game game, Area room)
            : base(game, room)
        {
            m_name = "PuzzleCompleted";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_fluid1")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;

            m_compass_dir = 6.599576f;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();
            // Stored at index 0, which Update activates when the timer expires.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("PuzzleCompleted2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(vt);
        }

        public override void Reset()
        {
            base.Reset();

            // Hides the cursor and stops its updates, the inventory and input, so the view plays
            // out without any action from the player.
            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_input_enabled = false;

            // For example, at 60 frames per second the timer drops by about 0.0167 per frame and
            // expires after roughly 30 frames.
            m_timer = 0.5f;
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Counting down only while the timer is positive means the trigger fires once per
            // Reset and not on every later frame.
            if (m_timer > 0.0f)
            {
                m_timer -= (float)elapsed.TotalSeconds;
                if (m_timer <= 0.0f)
                {
                    m_game.ActivateTrigger(m_triggers[0]);
                }
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
