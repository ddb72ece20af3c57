/*
 * Shows a close-up of the dark labyrinth board in Room5, with a Back button that fades to View_1.
 * Using the flashlight here opens LabyrinthPuzzle through a fade. Reset puts back the cursor
 * settings that the puzzle view changes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Cabin.Floor1.Room5
{
    class Front_zoom : View
    {
        public Front_zoom(Game game, Area room)
            : base(game, room)
        {
            // General Stuff
            m_name = "Front_zoom";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "LabyrinthPuzzle/Bkg_dark")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = -MathHelper.PiOver2;
        }

        public override void Clear()
        {
            
            base.Clear();
        }

        public override void Setup()
        {
            
            // Back
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            // Labyrinth puzzle
            ViewTrigger T = new ViewTrigger(m_game, this, m_room.GetView("LabyrinthPuzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // LabyrinthPuzzle.HandleEvent uses this event name to move the light back to its start
            // and wipe the drawn trail.
            T.m_event = "Room5.LabyrinthPuzzle.onReset";
            T.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(T);
        }

        public override void Reset()
        {
           
            base.Reset();
            // LabyrinthPuzzle.Reset hides the cursor and forces its speed; these lines undo that
            // when the player returns here.
            m_game.m_cursor.m_visible = true;
            m_game.m_cursor.m_force_speed = false;
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
            m_game.m_input_enabled = true;
        }

        public override void HandleEvent(string s_event)
        {
            
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Flashlight":
                    // m_triggers[0] is the puzzle trigger built in Setup; returning true here
                    // means the base class never sees the flashlight use.
                    m_game.ActivateTrigger(m_triggers[0]);
                    return true;
                    
            }
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }

        public override void Draw(SpriteBatch SB)
        {
            
            base.Draw(SB);
        }
    }
}
