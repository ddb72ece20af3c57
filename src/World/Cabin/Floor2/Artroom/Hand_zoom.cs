/*
 * Hand_zoom is a plain close-up whose
 * only exit leads back to View_1.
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

namespace Game.World.Cabin.Floor2.Artroom
{
    /// <summary>
    /// Static close-up with only a back trigger; every other override simply defers to View.
    /// </summary>
    internal class Hand_zoom : View
    {
        /// <summary>
        /// The constructor loads one static scene texture from the room's content path and turns
        /// off the navigator, so the back button shown by the HUD is the way out.
        /// </summary>
        public Hand_zoom(Game game, Area room)
            : base(game, room)
        {
            m_name = "Hand_zoom";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "right_zoom_hand")));

            m_enable_navigator = false;

            m_hud_state = HUD.HUD_STATE.BACK;
            // PiOver2 is a quarter turn in radians, the same compass direction the Right_bowl_3
            // close-up uses.
            m_compass_dir = MathHelper.PiOver2;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            // The back trigger fades to black into the room's View_1, looked up by name when Setup
            // runs.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // The back trigger carries this camera rotation pair to View_1, like the other view
            // triggers in this room.
            m_back_trigger.m_camera_rotation = new Vector2(0.01875f, -4.993742f);
        }

        /// <summary>
        /// The view keeps no state of its own, so Reset only defers to View.
        /// </summary>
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
