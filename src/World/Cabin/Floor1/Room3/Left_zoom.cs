/*
 * Left_zoom is a close-up of a lamp that has no bulb. Clicking the lamp shows a hint, while using
 * the Lightbulb item consumes it, broadcasts Cabin.Floor1.Room3.LeftLamp, locks input and plays a
 * fade-in of the lit-lamp overlay. When that animation stops, Update activates the back trigger to
 * return to View_1.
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

namespace Game.World.Cabin.Floor1.Room3
{
    internal class Left_zoom : View
    {
        private Texture2D m_lamp;
        /// <summary>
        /// Created once in the constructor and started only when the Lightbulb is used; m_show_lamp
        /// gates both its update and its draw.
        /// </summary>
        private AlphaAnimation m_lamp_anim;

        private bool m_show_lamp;

        public Left_zoom(Game game, Area room)
            : base(game, room)
        {
            m_name = "Left_zoom";

            m_lamp = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_zoom_lamp_small");
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "left_zoom")));
            m_lamp_anim = new AlphaAnimation(m_game, 25, true, m_lamp);

            m_enable_navigator = false;

            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 1.574512f;
        }

        public override void Clear()
        {
            m_lamp = null;
            if (m_lamp_anim != null)
            {
                m_lamp_anim.Clear();
                m_lamp_anim = null;
            }
            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_camera_rotation = new Vector2(-0.088105f, -1.701853f);

            // Click area that shows the hint text; using the Lightbulb goes through HandleUseEvent
            // instead.
            CursorTrigger ct = new CursorTrigger(m_game, new Rectangle(280, 120, 370, 250), "Room3.Left_zoom.onLamp", Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(ct);
        }

        public override void Reset()
        {
            base.Reset();
            // After the base reset, writes View_1 into the game data's view, so the stored view is
            // View_1 rather than this close-up.
            m_game.m_game_data.m_view = "View_1";
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Room3.Left_zoom.onLamp":
                    m_game.m_hud.ShowText("The light bulb is missing ...", m_use_text_fade);
                    break;
            }
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Lightbulb":
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.HandleEvent("Cabin.Floor1.Room3.LeftLamp");
                    // Switches off input, cursor, inventory and HUD so that nothing interrupts the
                    // fade-in before the return to View_1.
                    m_game.m_show_cursor = false;
                    m_game.m_inventory_enabled = false;
                    m_game.m_input_enabled = false;
                    m_game.m_hud.m_state = HUD.HUD_STATE.NONE;

                    m_show_lamp = true;
                    m_lamp_anim.Play();

                    return true;
            }
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (m_show_lamp)
            {
                m_lamp_anim.Update(elapsed);
                // Once the fade-in has stopped, the back trigger carries the player to View_1.
                if (m_lamp_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_game.ActivateTrigger(m_back_trigger);
                }
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            if (m_show_lamp)
            {
                 // The overlay is drawn at double its texture size at a fixed screen position,
                 // with the whole texture as the source.
                 m_lamp_anim.Draw(SB,
                    new Rectangle(614, 242, m_lamp.Width * 2, m_lamp.Height * 2),
                    m_lamp.Bounds, Color.White);
            }
        }
    }
}
