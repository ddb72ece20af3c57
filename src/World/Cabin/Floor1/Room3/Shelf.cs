/*
 * Plays a one-shot shelf-moving animation as a short cutscene, then hands control back to the
 * room. The constructor loads the animation paused. Reset locks cursor, inventory and input, plays
 * the move sound and starts the animation. Update waits for the animation to stop, then raises the
 * moved event and fires the fade-to-black trigger to View_1 that Setup registers. Setup must
 * therefore run before the animation finishes, because Update reads the first entry of the trigger
 * list.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Game;

namespace Game.World.Cabin.Floor1.Room3
{
    class Shelf : View
    {               
        SoundEffect m_move_sound = null;
        TextureAnimation m_anim;
        
        public Shelf(Game game, Area room) : base(game, room)
		{
            // resource paths
            m_name = "Shelf";
            // The loaded content is cast to TextureAnimation, so this folder has to hold animation
            // content or the cast throws.
            m_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/Shelf/");  

            m_scenes.Add(new SceneAnimation(m_anim, Animation2D.LOOP_TYPE.NO_LOOP));

            // Held paused so nothing moves until Reset explicitly starts playback.
            m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
            m_move_sound = m_room.m_CL.LoadSound("Sound/move2");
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

            ViewTrigger t = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            t.m_fade_to_black_speed = 1f;
            t.m_camera_rotation = new Vector2(-0.088105f, -1.701853f);
            m_triggers.Add(t);
        }

        
        public override void Reset()
        {          
            base.Reset();
            // Cursor, inventory and input are switched off for the length of the cutscene, and
            // nothing in this view turns them back on.
            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_input_enabled = false;
            m_game.PlaySound(m_move_sound, 0.75f, 0f, -1f);
            m_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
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

            // Polled every frame, since the stopped state only appears once the NO_LOOP playback
            // started in Reset reaches its last frame.
            if(m_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED){
                m_game.HandleEvent("Cabin.Floor1.Room3.ShelfMoved");
                m_game.ActivateTrigger(m_triggers[0]);
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
