/*
 * Sets up a basement view whose four walls all show the View_4 front image, with plain black above
 * and below, so every direction faces the same door. Setup builds one fade-to-black ViewTrigger to
 * View_6 with a quiet door sound. It attaches that trigger through four cursor triggers, one per
 * wall, all using the same door collision shape. Reset switches the cursor and inventory back on,
 * and the other overrides just pass through to BasementView.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
    namespace World.Cabin.Basement
    {
        class View_5 : BasementView
        {
            public View_5(Game game, Area room)
                : base(game, room)
            {
                m_name = "View_5";
                
                m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "View_4/front"));
                m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "View_4/front"));
                m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "View_4/front"));
                m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "View_4/front"));

                // Up and down load a shared HUD image rather than one from the room's content
                // path.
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
                // Base setup runs first, before this view's door triggers are added to m_triggers.
                base.Setup();
                
                /* go back */
                ViewTrigger VT = new ViewTrigger(m_game,
                                                 this,
                                                 m_room.GetView("View_6"),
                                                 ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                // The door sound plays at 20% volume during the fade.
                VT.m_sound = m_game.m_door_open;
                VT.m_sound_vol = 0.20f;
                                                        
                // Each wall gets its own cursor trigger, but all four share VT and the same
                // collision file, matching the identical image on every wall.
                SkyBoxCursorTrigger SBT = new SkyBoxCursorTrigger(m_game,
                                                                  m_room.m_CL,
                                                                  m_room.m_content_path +
                                                                  "Collision/view_4_door",
                                                                  VT,
                                                                  Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddFrontTrigger(SBT);
                m_triggers.Add(SBT);

                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/view_4_door",
                                              VT,
                                              Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddBackTrigger(SBT);
                m_triggers.Add(SBT);

                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/view_4_door",
                                              VT,
                                              Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddLeftTrigger(SBT);
                m_triggers.Add(SBT);

                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/view_4_door",
                                              VT,
                                              Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddRightTrigger(SBT);
                m_triggers.Add(SBT);
            }

            public override void Reset()
            {
                base.Reset();
                // Cursor tracking, cursor display and inventory are switched on at every reset so
                // the player can pick the door.
                m_game.m_update_cursor = true;
                m_game.m_show_cursor = true;
                m_game.m_inventory_enabled = true;
            }

            public override void HandleEvent(string s_event)
            {
                // No events of its own; everything goes to BasementView.
                base.HandleEvent(s_event);
            }

            public override bool HandleUseEvent(string s_event)
            {
                return base.HandleUseEvent(s_event);
            }
        }
    }
}
