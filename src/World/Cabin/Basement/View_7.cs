/*
 * Builds a basement view from a skybox whose four walls all show the same door image and whose top
 * and bottom are black. Setup puts the same door collision mask on every wall, and each wall's
 * trigger points at one shared view trigger. Clicking the door, whichever way the player faces,
 * therefore fades to black into View_8 with a door-opening sound. Reset brings back the cursor,
 * cursor updates and the inventory.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PELSARACore;
using SGSXML;

namespace Game.World.Cabin.Basement
{
    class View_7 : BasementView
    {
        public View_7(Game game, Area room) : base(game, room)
        {
            // Basic settings
            m_name = "View_7";

            // All four sides load the same View_4 front image, so the room looks the same in every
            // direction.
            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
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

            // One view trigger serves all four walls, so its sound and volume apply whichever wall
            // is clicked.
            ViewTrigger viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("View_8"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            viewtrigger.m_sound = m_game.m_door_open;
            viewtrigger.m_sound_vol = 0.2f;
            SkyBoxCursorTrigger sbct;

            // Each side needs its own cursor trigger, registered both on that skybox side and in
            // m_triggers.
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", viewtrigger, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddFrontTrigger(sbct);
            m_triggers.Add(sbct);

            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", viewtrigger, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(sbct);
            m_triggers.Add(sbct);

            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", viewtrigger, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddLeftTrigger(sbct);
            m_triggers.Add(sbct);

            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", viewtrigger, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddRightTrigger(sbct);
            m_triggers.Add(sbct);
        }
        public override void Reset()
        {
            base.Reset();

            // Reset sets only the cursor and inventory flags; m_input_enabled keeps whatever value
            // it already had.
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
