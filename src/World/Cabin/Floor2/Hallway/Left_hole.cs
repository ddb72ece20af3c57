/*
 * Shows a close-up of a hole in the floor where one cursor trigger over the whole view only
 * displays a hint line, and using a Plank is the one action that advances. The plank is taken from
 * the inventory, the Cabin.Floor2.Hallway.Left_hole.Plank event is sent to the game, and the back
 * trigger is fired to return to View_1. The remaining overrides only defer to View.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using SGSXML;

namespace Game.World.Cabin.Floor2.Hallway
    {
        class Left_hole : View
        {
            public Left_hole(Game game, Area room) : base (game, room)
            {
                m_name = "Left_hole";

                m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_hole")));

                m_enable_navigator = false;

                m_hud_state = HUD.HUD_STATE.BACK;

                m_compass_dir = -1.750002f;
            }

            public override void Clear()
            {
                base.Clear();
            }

            public override void Setup()
            {
                m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                m_back_trigger.m_camera_rotation = new Vector2(0.2625f, -1.750002f);

                // Covers Game.VIEW_RECT, so a click anywhere on the close-up raises onHole, which
                // HandleEvent turns into the hint text.
                CursorTrigger hole = new CursorTrigger(m_game, Game.VIEW_RECT, "Hallway.Left_hole.onHole", Trigger.TRIGGER_TYPE.ZOOM);
                m_triggers.Add(hole);
            }

            public override void Reset()
            {
                base.Reset();
            }

            public override void HandleEvent(string s_event)
            {
                switch (s_event)
                {
                    case "Hallway.Left_hole.onHole":
                        {
                            m_game.m_hud.ShowText("I need to find a way to get to the other side ...", false);
                            break;
                        }
                }

                base.HandleEvent(s_event);
            }

            public override bool HandleUseEvent(string s_event)
            {
                switch (s_event)
                {
                    case "Plank":
                        {
                            // Removes the item by the same name it arrived with, then fires the
                            // back trigger and returns true without reaching the base handler;
                            // every other item goes to the base handler.
                            m_game.m_inventory.RemoveItem(s_event);
                            m_game.HandleEvent("Cabin.Floor2.Hallway.Left_hole.Plank");

                            m_game.ActivateTrigger(m_back_trigger);
                            return true;
                        }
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
            }
        }
    }
