using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor2.Room9
{
    /// <summary>
    /// Close-up of the window on the right side of the room; its only exit is the HUD back button.
    /// </summary>
    class Window_zoom : View
    {
        public Window_zoom(Game game, Area room)
            : base(game, room)
        {
            m_name = "Window_zoom";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_window")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            // The window is on the right side, which is north in View_1.
            m_compass_dir = 0.0f;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // View_1 faces the window again on the way back.
            m_back_trigger.m_camera_rotation = new Vector2(0.0f, MathHelper.PiOver2);
        }

        public override void Reset()
        {
            base.Reset();
            m_game.m_inventory_enabled = true;
        }

        public override void HandleEvent(String s_event)
        {
            switch (s_event)
            {
                // Sent by View_1's window trigger on every entry.
                case "Floor2.Room9.Window_zoom.onReset":
                    ChangeScene(0);
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override Boolean HandleUseEvent(String s_event)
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
