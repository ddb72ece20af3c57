/*
 * Builds a basement view whose four walls all show the same image and carry the same door mask, so
 * clicking the door from any facing fades to black into View_5 with a door sound. The constructor
 * fills the skybox scene; Setup must run after it, because it attaches triggers to that scene's
 * sides and keeps them in m_triggers. Reset restores cursor and inventory control each time the
 * view is entered.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Cabin.Basement
{
    class View_4 : BasementView
    {        
        public View_4(Game game, 
            Area room)
            : base(game,
                    room)
        {
            m_name = "View_4";

            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path+"View_4/front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));           
            // Ceiling and floor use a plain black texture from the shared HUD content rather than
            // from the room's own folder.
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_scenes.Add(m_SBS);
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.FRONT);
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();
            // One ViewTrigger is shared by all four cursor triggers, so its sound and volume
            // settings apply whichever side is clicked.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("View_5"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_sound = m_game.m_door_open;
            vt.m_sound_vol = 0.2f;
            // Each side needs its own SkyBoxCursorTrigger object; the variable t is reused, but a
            // new trigger is built before every Add call.
            SkyBoxCursorTrigger t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door",
                vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddFrontTrigger(t);
            m_triggers.Add(t);
            t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door",
                vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(t);
            m_triggers.Add(t);
            t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door",
                vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddLeftTrigger(t);
            m_triggers.Add(t);
            t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door",
                vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddRightTrigger(t);
            m_triggers.Add(t);
        }

        public override void Reset()
        {
            base.Reset();
            // These flags are set on every reset, so they come back on even if the view left
            // before had turned them off.
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }
    }
}
