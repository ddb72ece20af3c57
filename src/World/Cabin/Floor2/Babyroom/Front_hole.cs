/*
 * Shows a close-up of a hole in the baby room, with a key drawn over the background until it is
 * taken. Clicking the hole only shows a message. Using the Stick item on the view raises Key02,
 * whose pickup prompt leads to PickupKey02. That event tells the game, hides the key and disables
 * the click trigger. The back button fades to black into View_1.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using PELSARACore;


namespace Game.World.Cabin.Floor2.Babyroom
{
    class Front_hole : View
    {
        private Texture2D m_key;
        /// <summary>
        /// Starts true for each new instance, and only PickupKey02 clears it.
        /// </summary>
        private bool m_show_key = true;

        public Front_hole(Game game, Area room)
            : base(game, room)
        {
            m_name = "Front_hole";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_hole")));
            m_key = m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_hole_key");

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 0.0f;
        }

        public override void Clear()
        {
            m_key = null;

            base.Clear();
        }

        public override void Setup()
        {
            // back trigger
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_camera_rotation = new Vector2(0.3426700f, 0.1871610f);

            // Trigger 0 is a fixed screen rectangle over the hole, disabled once the key is taken.
            CursorTrigger c = new CursorTrigger(m_game, new Rectangle(280, 145, 370, 205), "Floor2.Babyroom.Front_hole.onZoom", Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(c);
        }

        public override void Reset()
        {
            base.Reset();
            // After the base reset, the stored view is set to View_1 rather than to this close-up.
            m_game.m_game_data.m_view = "View_1";
        }

        public override void HandleEvent(String s_event)
        {
            switch (s_event)
            {
                case "Floor2.Babyroom.Front_hole.onZoom":
                    m_game.m_hud.ShowText("It's too tight. I can't reach it.", m_use_text_fade);
                    break;
                case "Key02":
                    m_game.m_inventory.AskPickup(s_event);
                    break;
                case "PickupKey02":
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.Front_hole.Key");
                    m_show_key = false;
                    m_triggers[0].m_enabled = false;
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Stick":
                    // Routed through the game so the Key02 case of HandleEvent runs and asks to
                    // pick up the key. It returns true without calling the base handler.
                    m_game.HandleEvent("Key02");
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

            if (m_show_key)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                // Drawn after the base scene so it sits on top, at (554, 288) and scaled by 2.
                SB.Draw(m_key, new Vector2(554.0f, 288.0f), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f);
                SB.End();
            }
        }
    }
}
