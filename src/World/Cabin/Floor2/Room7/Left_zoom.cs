/*
 * Shows a single flat zoom image with the navigator off and the HUD in its BACK state; the only
 * way out is the back trigger, which fades to black and returns to View_1 with a fixed camera
 * rotation. The remaining overrides only pass through to the base view.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Cabin.Floor2.Room7
{
    class Left_zoom : View
    {
        public Left_zoom(Game game,
            Area room)
            : base(game, room)
        {
            m_name = "Left_zoom";

            // Only one plain Scene is added, unlike the skybox views that fill six sides.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_garderob")));
            
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 1.541591f;

        }

        public override void Clear()
        {            
            base.Clear();
        }

        public override void Setup()
        {                        
            // The back trigger is built fresh on each Setup call, and the rotation set on it is
            // handed along with the return to View_1.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_camera_rotation = new Vector2(0.028319f, -1.600002f);
        }

        public override void Reset()
        {
            base.Reset();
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
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
