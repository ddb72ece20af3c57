/*
 * Front_zoom is a close-up of a machine with five buttons, which only click and
 * show a message, and a gap where a pipe belongs. Using the Pipe item consumes it, broadcasts
 * Cabin.Floor1.Room2.Pipe and fades to VolumePuzzle through trigger 0. An extra overlay texture is
 * drawn over the scene on every frame.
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

namespace Game.World.Cabin.Floor1.Room2
{
    internal class Front_zoom : View
    {
        private SoundEffect m_button_sound;
        private Texture2D m_no_pipe;

        public Front_zoom(Game game, Area room)
            : base(game, room)
        {
            m_name = "Front_zoom";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "front_zoom")));

            m_no_pipe = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_zoom2_515x360");

            m_enable_navigator = false;

            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 1.570796f;

            m_button_sound = m_room.m_CL.LoadSound("Sound/button");
        }

        public override void Clear()
        {
            m_button_sound = null;
            m_no_pipe = null;
            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            // Must be the first trigger added, because HandleUseEvent activates m_triggers[0] once
            // the pipe is fitted.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("VolumePuzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(vt);

            // All five button areas share one event, so every button gives the same sound and
            // message.
            CursorTrigger ct = new CursorTrigger(m_game, new Rectangle(114, 33, 140, 56), "Front_zoom.onButton", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(ct);
            ct = new CursorTrigger(m_game, new Rectangle(256, 194, 279, 217), "Front_zoom.onButton", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(ct);
            ct = new CursorTrigger(m_game, new Rectangle(370, 194, 393, 217), "Front_zoom.onButton", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(ct);
            ct = new CursorTrigger(m_game, new Rectangle(480, 194, 503, 217), "Front_zoom.onButton", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(ct);
            ct = new CursorTrigger(m_game, new Rectangle(116, 295, 139, 317), "Front_zoom.onButton", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(ct);
            // Zoom-style area over the pipe gap that only shows a hint; fitting the pipe happens
            // through HandleUseEvent.
            ct = new CursorTrigger(m_game, new Rectangle(282, 192, 368, 218), "Front_zoom.onPipe", Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_triggers.Add(ct);
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Front_zoom.onButton":
                    m_game.PlaySound(m_button_sound);
                    m_game.m_hud.ShowText("Nothing happens ...", m_use_text_fade);
                    break;
                case "Front_zoom.onPipe":
                    m_game.m_hud.ShowText("A pipe seems to be missing ...", m_use_text_fade);
                    break;
            }
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Pipe":
                    m_game.m_inventory.RemoveItem(s_event);
                    // Broadcasts the fitted pipe to the game, then starts the fade to
                    // VolumePuzzle.
                    m_game.HandleEvent("Cabin.Floor1.Room2.Pipe");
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

            // Drawn over the scene on every frame with no condition, at screen position 515, 360
            // and at texture size.
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            SB.Draw(m_no_pipe, new Vector2(515, 360), Color.White);
            SB.End();
        }
    }
}
