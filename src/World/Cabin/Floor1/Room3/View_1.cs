/*
 * Runs a room view that holds a lamp puzzle: each of four wall lamps toggles a lit overlay and
 * adds a letter to a press history (left N, front E, back W, right S). When the history equals
 * NSWEEWN, input is locked and a fade to the Shelf view plays. A later ShelfMoved event draws the
 * shelf, forces the right lamp on, freezes the lamp triggers and opens the hole leading to Room4.
 * The left lamp can only be pressed after the left-lamp event swaps its zoom trigger for a press
 * trigger. Both unlocks are saved in game state and replayed by Setup.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World
{
    namespace Cabin.Floor1.Room3
    {
        class View_1 : SkyboxView
        {
            SoundEffect m_button_sound;
            
            /// <summary>
            /// Overlay images drawn on top of the base faces: the lit bulbs, the fitted left lamp
            /// and the moved shelf.
            /// </summary>
            Texture2D m_front_lit;
            Texture2D m_back_lit;
            Texture2D m_left_lit;
            Texture2D m_right_lit;
            Texture2D m_left_lamp;
            Texture2D m_front_shelf;
            Texture2D m_right_shelf;

            /// <summary>
            /// Handle returned by the Add*LayerImage call for each lit overlay, or -1 while that
            /// lamp is dark; the same handle is passed back to remove it.
            /// </summary>
            int m_front_index = -1;
            int m_back_index = -1;
            int m_left_index = -1;
            int m_right_index = -1;

            /// <summary>
            /// Letters of the lamp presses since all lamps were last dark or the view was last
            /// reset.
            /// </summary>
            string m_combination = "";

            public View_1(Game game, Area room)
                : base(game, room, 1280)
            {
                m_name = "View_1";

                m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "front"));
                m_front_lit = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_lit_small");
                m_front_shelf = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_shelf");

                m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "back"));
                m_back_lit = m_room.m_CL.LoadTexture(m_room.m_content_path + "back_lit_small");

                m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "left"));
                m_left_lit = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_lit_small");
                m_left_lamp = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_lamp_small");

                m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "right"));
                m_right_lit = m_room.m_CL.LoadTexture(m_room.m_content_path + "right_lit_small");
                m_right_shelf = m_room.m_CL.LoadTexture(m_room.m_content_path + "right_shelf");

                m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "up"));
                m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "down"));

                m_scenes.Add(m_SBS);
                m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.BACK);

                m_button_sound = m_room.m_CL.LoadSound("Sound/button");
            }

            override public void Clear()
            {
                // Drops the references loaded in the constructor before the base clear runs.
                m_button_sound = null;

                m_front_lit = null;
                m_back_lit = null;
                m_left_lit = null;
                m_right_lit = null;
                m_left_lamp = null;
                m_front_shelf = null;
                m_right_shelf = null;

                base.Clear();
            }

            override public void Setup()
            {
                SkyBoxCursorTrigger t;
                ViewTrigger vt;

                // Trigger positions in m_triggers matter: HandleShelfMoved, HandleLeftLamp and
                // CheckSolution reach them as 0 for the hole, 2 for the left zoom, 3 for the left
                // press, 4 to 6 for the front, back and right lamps, and 7 for the shelf fade.
                // Adding or reordering triggers here shifts those numbers. The hole starts
                // disabled until the shelf is moved.
                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_hole", "Room3.onAskHole", Trigger.TRIGGER_TYPE.ZOOM);
                t.m_enabled = false;
                m_SBS.AddRightTrigger(t);

                m_triggers.Add(t);

                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_door", "Room3.onBackDoor", Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddBackTrigger(t);

                m_triggers.Add(t);

                vt = new ViewTrigger(m_game, this, m_room.GetView("Left_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                // Before the bulb is fitted, clicking the left lamp zooms into Left_zoom instead
                // of pressing it.
                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_lamp", vt, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
                m_SBS.AddLeftTrigger(t);
                m_triggers.Add(t);

                // Shares the left_lamp mask with the zoom trigger; HandleLeftLamp swaps which of
                // the two is enabled.
                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_lamp", "Room3.onLeftLamp", Trigger.TRIGGER_TYPE.USE_SMALL);
                t.m_enabled = false;
                m_SBS.AddLeftTrigger(t);

                m_triggers.Add(t);

                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/front_lamp", "Room3.onFrontLamp", Trigger.TRIGGER_TYPE.USE_SMALL);
                m_SBS.AddFrontTrigger(t);

                m_triggers.Add(t);

                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_lamp", "Room3.onBackLamp", Trigger.TRIGGER_TYPE.USE_SMALL);
                m_SBS.AddBackTrigger(t);

                m_triggers.Add(t);

                t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_lamp", "Room3.onRightLamp", Trigger.TRIGGER_TYPE.USE_SMALL);
                m_SBS.AddRightTrigger(t);

                m_triggers.Add(t);

                // Not attached to any skybox face; CheckSolution activates it directly by its
                // position in the list.
                vt = new ViewTrigger(m_game, this, m_room.GetView("Shelf"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                vt.m_fade_to_black_speed = 1f;
                m_triggers.Add(vt);

                // Saved state is replayed in this order because HandleShelfMoved disables the left
                // press trigger that HandleLeftLamp enables. The reverse order would leave the
                // left lamp pressable after the puzzle is solved.
                if (m_game.m_game_data.GetState("Cabin.Floor1.Room3.LeftLamp") == "1")
                {
                    HandleLeftLamp();
                }

                if (m_game.m_game_data.GetState("Cabin.Floor1.Room3.ShelfMoved") == "1")
                {
                    HandleShelfMoved();
                }
            }

            override public void Reset()
            {
                base.Reset();

                m_game.m_update_cursor = true;
                m_game.m_show_cursor = true;
                m_game.m_inventory_enabled = true;

                m_combination = "";
            }

            /// <summary>
            /// Applies the solved state: saves it, draws the moved shelf across the front and right
            /// faces, and lights the right lamp at the spot its press uses unless it is already
            /// lit. Then the hole is enabled and all four lamp press triggers are disabled, so the
            /// lamps stay as they are.
            /// </summary>
            void HandleShelfMoved()
            {
                m_game.m_game_data.SetState("Cabin.Floor1.Room3.ShelfMoved", "1");

                m_SBS.AddFrontLayerImage(m_front_shelf, new Rectangle(992, 432, m_front_shelf.Width, m_front_shelf.Height));
                m_SBS.AddRightLayerImage(m_right_shelf, new Rectangle(0, 430, m_right_shelf.Width, m_right_shelf.Height));

                if (m_right_index == -1)
                {
                    m_right_index = m_SBS.AddRightLayerImage(m_right_lit, new Rectangle(417, 77, m_right_lit.Width, m_right_lit.Height));
                }

                m_triggers[0].m_enabled = true;
                m_triggers[3].m_enabled = false;
                m_triggers[4].m_enabled = false;
                m_triggers[5].m_enabled = false;
                m_triggers[6].m_enabled = false;
            }

            /// <summary>
            /// Saves the fitted bulb, draws the lamp on the left face and replaces the left zoom
            /// trigger with the press trigger.
            /// </summary>
            void HandleLeftLamp()
            {
                m_game.m_game_data.SetState("Cabin.Floor1.Room3.LeftLamp", "1");

                m_SBS.AddLeftLayerImage(m_left_lamp, new Rectangle(539, 540, m_left_lamp.Width, m_left_lamp.Height));
                m_triggers[2].m_enabled = false;
                m_triggers[3].m_enabled = true;
            }

            /// <summary>
            /// Runs after every press, once that lamp's overlay has toggled. If all four lamps are
            /// now dark, the history restarts. Otherwise it must equal NSWEEWN exactly, so a wrong
            /// press can only be undone by switching every lamp off. Example: turn on left, right,
            /// back and front, then turn off front, back and left. That gives N S W E E W N, and
            /// after the last press the right lamp is still lit, so the history is kept and
            /// matches.
            /// </summary>
            void CheckSolution()
            {
                if (m_front_index == -1 && m_back_index == -1 && m_left_index == -1 && m_right_index == -1)
                {
                    m_combination = "";
                }
                else if (m_combination == "NSWEEWN")
                {
                    // Cursor, inventory and input are locked before the fade to the Shelf view
                    // starts.
                    m_game.m_show_cursor = false;
                    m_game.m_inventory_enabled = false;
                    m_game.m_input_enabled = false;
                    m_game.ActivateTrigger(m_triggers[7]);
                }
            }

            override public void HandleEvent(string s_event)
            {
                switch (s_event)
                {
                    case "Cabin.Floor1.Room3.ShelfMoved":
                        HandleShelfMoved();
                        break;

                    case "Room3.onAskHole":

                        // Accepting the prompt raises Room3.onEnterHole, which is handled below.
                        m_game.m_hud.ShowAsk("", "ENTER", "CANCEL", "Room3.onEnterHole", "", m_use_text_fade);

                        break;

                    case "Room3.onEnterHole":

                        m_game.ChangeArea("Cabin.Floor1.Room4", "View_1", false);

                        break;

                    case "Room3.onBackDoor":

                        m_game.ChangeArea("Cabin.Floor1.Room2", "View_1", true, new Vector2(0.0f, -MathHelper.PiOver2));
                        break;

                    case "Cabin.Floor1.Room3.LeftLamp":
                        
                        HandleLeftLamp();
                        break;

                    // Each lamp case follows the same pattern: play the button sound, add its
                    // letter, toggle its overlay through its stored handle, then check the
                    // solution. The letters do not follow the face names: left gives N, front E,
                    // back W and right S.
                    case "Room3.onLeftLamp":
                        
                        m_game.PlaySound(m_button_sound, 0.15f, 0f, 0.5f);
                        m_combination += "N";

                        if (m_left_index == -1)
                        {
                            m_left_index = m_SBS.AddLeftLayerImage(m_left_lit, new Rectangle(250, 0, m_left_lit.Width, m_left_lit.Height));
                        }
                        else
                        {
                            m_SBS.RemoveLeftLayerImage(m_left_index);
                            m_left_index = -1;
                        }

                        CheckSolution();
                        break;

                    case "Room3.onFrontLamp":

                        m_game.PlaySound(m_button_sound, 0.15f, 0f, 0.5f);
                        m_combination += "E";

                        if (m_front_index == -1)
                        {
                            m_front_index = m_SBS.AddFrontLayerImage(m_front_lit, new Rectangle(418, 403, m_front_lit.Width, m_front_lit.Height));
                        }
                        else
                        {
                            m_SBS.RemoveFrontLayerImage(m_front_index);
                            m_front_index = -1;
                        }

                        CheckSolution();
                        break;

                    case "Room3.onBackLamp":

                        m_game.PlaySound(m_button_sound, 0.15f, 0f, 0.5f);
                        m_combination += "W";

                        if (m_back_index == -1)
                        {
                            m_back_index = m_SBS.AddBackLayerImage(m_back_lit, new Rectangle(145, 399, m_back_lit.Width, m_back_lit.Height));
                        }
                        else
                        {
                            m_SBS.RemoveBackLayerImage(m_back_index);
                            m_back_index = -1;
                        }

                        CheckSolution();
                        break;

                    case "Room3.onRightLamp":

                        m_game.PlaySound(m_button_sound, 0.15f, 0f, 0.5f);
                        m_combination += "S";

                        if (m_right_index == -1)
                        {
                            // Same rectangle that HandleShelfMoved uses, so a forced-on right lamp
                            // looks the same as a pressed one.
                            m_right_index = m_SBS.AddRightLayerImage(m_right_lit, new Rectangle(417, 77, m_right_lit.Width, m_right_lit.Height));
                        }
                        else
                        {
                            m_SBS.RemoveRightLayerImage(m_right_index);
                            m_right_index = -1;
                        }

                        CheckSolution();
                        break;
                }

                // Every event, whether handled here or not, is also passed to the base view.
                base.HandleEvent(s_event);
            }

            override public bool HandleUseEvent(string s_event)
            {
                switch (s_event)
                {
                    case "Lightbulb":

                        // Using a light bulb in this view only shows a hint, and returning true
                        // keeps the base view from handling it.
                        m_game.m_hud.ShowText("One of the lamps in this room seems to be missing a light bulb.", m_use_text_fade);

                        return true;
                }

                return base.HandleUseEvent(s_event);
            }

            override public void Update(TimeSpan elapsed)
            {
                base.Update(elapsed);
            }

            override public void Draw(SpriteBatch SB)
            {
                base.Draw(SB);
            }
        }
    }
}
