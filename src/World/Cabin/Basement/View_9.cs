/*
 * Builds a basement skybox view whose four walls all reuse View_4's front texture, with a black
 * ceiling and floor and a doll image on the left wall. Setup puts a door hotspot on every wall:
 * the left one fades to View_10 and the other three fade to View_4, each with the door sound at
 * volume 0.2. Reset turns the cursor and inventory back on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Basement
{
    class View_9 : BasementView
    {
        public View_9(Game game, Area room)
            : base(game, room)
        {
            // General Stuff
            m_name = "View_9";
            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_SBS.AddLeftLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/doll"), new Rectangle(590, 582, 102, 115));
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

            ViewTrigger T = new ViewTrigger(m_game, this, m_room.GetView("View_10"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            T.m_sound = m_game.m_door_open;
            T.m_sound_vol = 0.2f;
            // Every wall's hotspot shape comes from the same view_4_door collision asset.
            SkyBoxCursorTrigger SBT = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", T, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddLeftTrigger(SBT);
            m_triggers.Add(SBT);
            
            
            // From here on, T is one ViewTrigger shared by the front, back and right cursor
            // triggers, so changing its target, sound or volume changes all three walls at once.
            T = new ViewTrigger(m_game, this, m_room.GetView("View_4"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            T.m_sound = m_game.m_door_open;
            T.m_sound_vol = 0.2f;
            SBT = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", T, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddFrontTrigger(SBT);
            m_triggers.Add(SBT);

            SBT = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", T, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(SBT);
            m_triggers.Add(SBT);

            SBT = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", T, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddRightTrigger(SBT);
            m_triggers.Add(SBT);
        }

        public override void Reset()
        {
            
            base.Reset();
            // These flags are game-wide, and each view's Reset sets the ones it needs; here cursor
            // movement, cursor display and the inventory are all on.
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
