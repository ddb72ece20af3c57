/*
 * Close-up view in the art room showing a single image, with the navigator off and a HUD that
 * offers only a back action. Setup makes the back action fade to black into View_1 with a fixed
 * camera rotation. The remaining overrides only pass through to the base view.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Game.World.Cabin.Floor2.Artroom
{
    class Baby_zoom : View
    {
        public Baby_zoom(Game game, Area room)
            : base(game, room)
        {

            m_name = "Baby_zoom";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "right_zoom_baby")));

            m_enable_navigator = false;

            m_hud_state = HUD.HUD_STATE.BACK;

            // The compass direction is in radians; PiOver2 is a quarter turn.
            m_compass_dir = MathHelper.PiOver2;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            // The back trigger is stored as m_back_trigger rather than added to m_triggers.
            m_back_trigger = new ViewTrigger(
                m_game, this, m_room.GetView("View_1"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // This fixed rotation is carried by the back trigger into View_1.
            m_back_trigger.m_camera_rotation = new Vector2(0.025f, -4.431251f);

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
