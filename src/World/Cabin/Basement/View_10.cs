/*
 * Sets up a basement view where all four walls reuse the View_4 front image, the ceiling and floor
 * are black, and a doll is drawn over the back wall. Setup hangs a door-shaped click area, loaded
 * from the same view_4_door mask, on every wall. The back one fades to View_11 and the other three
 * fade to View_4, each with the door sound at volume 0.2. Reset turns the cursor and inventory
 * back on, and the remaining overrides only pass through to BasementView.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World
{
    namespace Cabin.Basement
    {
        class View_10 : BasementView
        {
            public View_10(Game game, Area room)
                : base(game, room)
            {
                m_name = "View_10";

                // All four side faces get the same View_4 image, so the room looks alike whichever
                // way the player turns.
                m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
                m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
                m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
                m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));

                m_SBS.SetUpTexture(m_room.m_CL.LoadTexture("HUD/black"));
                m_SBS.SetDownTexture(m_room.m_CL.LoadTexture("HUD/black"));

                // The doll sits on the back face at x 590, y 582 and is 102 by 115 pixels.
                m_SBS.AddBackLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/doll"), new Rectangle(590, 582, 102, 115));

                m_scenes.Add(m_SBS);
                m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.FRONT);
            }

            override public void Clear()
            {
                base.Clear();
            }

            override public void Setup()
            {
                base.Setup();

                ViewTrigger vt;
                SkyBoxCursorTrigger t;

                // The back wall is the only way from here to View_11.
                vt = new ViewTrigger(m_game, this, m_room.GetView("View_11"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                vt.m_sound = m_game.m_door_open;
                vt.m_sound_vol = 0.2f;

                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddBackTrigger(t);

                m_triggers.Add(t);

                // This single ViewTrigger is shared by the front, left and right cursor triggers
                // below, so all three lead to View_4 with the same fade and sound.
                vt = new ViewTrigger(m_game, this, m_room.GetView("View_4"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                vt.m_sound = m_game.m_door_open;
                vt.m_sound_vol = 0.2f;

                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddFrontTrigger(t);

                m_triggers.Add(t);

                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddLeftTrigger(t);

                m_triggers.Add(t);

                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", vt, Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddRightTrigger(t);

                m_triggers.Add(t);
            }

            override public void Reset()
            {
                base.Reset();

                m_game.m_update_cursor = true;
                m_game.m_show_cursor = true;
                m_game.m_inventory_enabled = true;
            }

            override public void HandleEvent(string s_event)
            {
                base.HandleEvent(s_event);
            }

            override public bool HandleUseEvent(string s_event)
            {
                return base.HandleUseEvent(s_event);
            }
        }
    }
}
