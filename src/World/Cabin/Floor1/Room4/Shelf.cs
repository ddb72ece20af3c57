/*
 * Plays a shelf-moving animation backwards as a non-interactive scene, then fades to View_1. The
 * "Room4.Shelf.onReset" event rewinds the animation to its last frame and restarts a one-second
 * delay. Update counts that delay down, then plays the move sound and the animation. Once the
 * animation has stopped, it writes "0" to the Cabin.Floor1.Room4.Shelf state and activates the
 * first trigger from Setup.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Game.World.Cabin.Floor1.Room4
{
    class Shelf : View
    {
        SoundEffect m_move_sound;
        TextureAnimation m_anim;
        
        /// <summary>
        /// One-second delay before the animation starts. Because this is also the initial value,
        /// the delay applies even without an onReset event.
        /// </summary>
        TimeSpan m_timer = new TimeSpan(0, 0, 1);

        public Shelf(Game game, Area room)
            : base(game, room)
        {
            m_name = "Shelf";
            m_anim = (TextureAnimation)m_room.m_CL.GetContent(room.m_content_path + "Animations/Shelf/");
            // Reverse playback runs from the end frame back toward the start; the animation stays
            // paused until the delay ends.
            m_anim.m_reverse = true;
            m_scenes.Add(new SceneAnimation(m_anim, Animation2D.LOOP_TYPE.NO_LOOP));
            m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;

            m_move_sound = room.m_CL.LoadSound("Sound/move2");
        }

        public override void Clear()
        {
            m_move_sound = null;
            m_anim = null;

            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();
            // This first trigger is the one Update activates through m_triggers[0]; it leaves the
            // camera rotation unchanged.
            ViewTrigger T = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            T.m_fade_to_black_speed = 1.0f;
            T.m_update_camera_rotation = false;
            m_triggers.Add(T);

            T = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            T.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(T);
        }

        public override void Reset()
        {
            base.Reset();

            // Cursor, inventory and input are all turned off, so the player can't act while the
            // animation plays.
            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_input_enabled = false;
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Room4.Shelf.onReset":
                    m_anim.m_reverse = true;
                    // m_end_frame - 1 is the last frame, so reverse play covers the whole
                    // animation; for example, with an end frame of 20 it starts at frame 19.
                    m_anim.SetFrame(m_anim.m_end_frame - 1);
                    m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
                    m_timer = new TimeSpan(0, 0, 1);
                    
                    break;
            }
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
           
            if (m_timer.TotalSeconds > 0)
            {
                m_timer -= elapsed;
                // Fires once, on the frame the countdown reaches zero; after that the else branch
                // waits for the animation to stop.
                if (m_timer.TotalSeconds <= 0)
                {
                    m_game.PlaySound(m_move_sound, 0.75f, 0.0f, -1.0f);
                    m_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                    // Setting the frame after Play makes playback start from the last frame again.
                    m_anim.SetFrame(m_anim.m_end_frame - 1);
                   
                }
            }
            else
            {
                // This runs on every frame after the delay; nothing happens until the reverse
                // animation reaches its stopped state.
                if (m_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_game.m_game_data.SetState("Cabin.Floor1.Room4.Shelf", "0");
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
