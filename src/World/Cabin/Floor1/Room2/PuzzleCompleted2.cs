/*
 * Holds a black screen for one second after a puzzle is solved, then fades to black into
 * PuzzleCompleted3. Reset hides the cursor and turns off inventory and input while the timer runs.
 * Update counts the timer down and fires the single view trigger that Setup adds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PELSARACore;
using SGSXML;

namespace Game.World.Cabin.Floor1.Room2
{
    class PuzzleCompleted2 : View
    {
        /// <summary>
        /// Seconds left before the transition. Zero or less means the trigger has already fired or
        /// the countdown has not been armed.
        /// </summary>
        private float m_timer = 0.0f;
        public PuzzleCompleted2(Game game, Area room) : base(game, room)
        {
            // Setup variables
            m_name = "PuzzleCompleted2";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture("HUD/black")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
            m_compass_dir = 6.59957647f;
        }
        public override void Clear()
        {
            base.Clear();
        }
        public override void Setup()
        {
            base.Setup();

            ViewTrigger t = new ViewTrigger(m_game, this, m_room.GetView("PuzzleCompleted3"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            t.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(t);
        }
        public override void Reset()
        {
            base.Reset();

            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;

            m_game.m_inventory_enabled = false;

            m_game.m_input_enabled = false;

            // Arms the one-second countdown again each time the view is reset.
            m_timer = 1.0f;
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
            // The guard makes the trigger fire only once: after the frame that takes the timer to
            // zero or below, this branch is skipped. At about 16 ms per frame, that happens on
            // roughly the 63rd frame after Reset.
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
