/*
 * View_11 is a basement skybox view with one texture on all four walls, black on the top and
 * bottom, and a doll image on the right wall. The door area on the right wall raises
 * Basement.View_11.onDoor, which moves the game to area Start, view View_1. The same door area on
 * the other three walls shares one fade to View_4 with the door sound. Reset turns the cursor and
 * inventory back on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace Game.World.Cabin.Basement
{
    internal class View_11 : BasementView
    {
        public View_11(Game game, Area room)
            : base(game, room)
        {
            m_name = "View_11";

            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture("HUD/black"));

            // The doll is a layer on the right face only, placed by the given rectangle on that
            // face.
            m_SBS.AddRightLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/doll"), new Rectangle(590, 582, 102, 115));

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

            // Each trigger is added both to its skybox face and to m_triggers. The right face
            // raises an event, while the other faces use a view trigger.
            SkyBoxCursorTrigger sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door",  "Basement.View_11.onDoor", Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddRightTrigger(sbct);
            m_triggers.Add(sbct);

            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("View_4"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_sound = m_game.m_door_open;
            vt.m_sound_vol = 0.2f;
            // The three remaining faces all hold the same ViewTrigger object, so a setting changed
            // on vt applies to every one of them.
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddFrontTrigger(sbct);
            m_triggers.Add(sbct);

            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddLeftTrigger(sbct);
            m_triggers.Add(sbct);

            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(sbct);
            m_triggers.Add(sbct);
        }

        public override void Reset()
        {
            base.Reset();
            // Turns the cursor, cursor updates and the inventory back on after the base reset,
            // undoing any lock left by an earlier view.
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Basement.View_11.onDoor":
                    m_game.ChangeArea("Start", "View_1", true);
                    break;
            }
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }
    }
}
