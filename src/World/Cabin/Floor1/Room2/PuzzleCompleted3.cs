/*
 * Non-interactive close-up shown after a puzzle is solved: one image, no HUD and no navigator.
 * Reset hides and freezes the cursor, disables inventory and input, and starts a two-second
 * countdown. Update counts the countdown down and then activates the view's trigger, which fades
 * to black into View_1. This view does not restore input itself.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Game.World.Cabin.Floor1.Room2
{
    class PuzzleCompleted3 : View
    {
        /// <summary>
        /// Seconds left before the return to View_1; zero or less means the trigger has already
        /// fired.
        /// </summary>
        private float m_timer;

        public PuzzleCompleted3(Game game, Area room)
            : base(game, room)
        {

            m_name = "PuzzleCompleted3";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_fluid2")));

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

            // Update fires m_triggers[0], so this trigger must be the first entry in the list.
            ViewTrigger t = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_triggers.Add(t);
        }

        public override void Reset()
        {
            base.Reset();

            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_input_enabled = false;

            // Each Reset restarts the two-second wait.
            m_timer = 2f;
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

            // The guard makes the trigger fire once: after the timer crosses zero, it stays at or
            // below zero. Example: from 2.0 with 0.5 s frames, it reads 1.5, 1.0, 0.5, 0.0 and
            // fires on the fourth frame.
            if (m_timer > 0)
            {
                m_timer -= (float)elapsed.TotalSeconds;

                if (m_timer <= 0)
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
