/*
 * Sets up a basement view whose four sides all reuse the View_4 front image, with black top and
 * bottom textures. Setup builds one ViewTrigger to View_7. It then attaches a separate cursor
 * trigger, built from the same door collision mask, to each side, and all four share that
 * ViewTrigger. Reset turns the cursor and inventory back on after the base reset.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using PELSARACore;


namespace Game.World.Cabin.Basement
{
    class View_6 : BasementView
    {
        public View_6(Game game, Area room)
            : base(game, room)
        {
            m_name = "View_6";

            // setup skybox
            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_scenes.Add(m_SBS);

            // The front face is marked as north for this skybox.
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.FRONT);
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();

            // One transition is shared by all four side triggers. It fades through black to View_7
            // and plays the door-open sound at a fifth of full volume.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("View_7"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_sound = m_game.m_door_open;
            vt.m_sound_vol = 0.2f;

            // Four separate instances are built from the same collision mask, one per side. Each
            // is also added to m_triggers alongside the side it belongs to.
            SkyBoxCursorTrigger c = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddFrontTrigger(c);
            m_triggers.Add(c);

            c = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(c);
            m_triggers.Add(c);

            c = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddLeftTrigger(c);
            m_triggers.Add(c);

            c = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddRightTrigger(c);
            m_triggers.Add(c);
        }

        /// <summary>
        /// Runs base.Reset first, then forces cursor updating, cursor display and the inventory on,
        /// whatever state the previous view left them in.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
        }

        public override void HandleEvent(String s_event)
        {
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }
    }
}
