/*
 * Sets up the ground-floor room's skybox view: six face textures, overlay images for the coin and
 * the diary page, and cursor triggers for stairs, doors, coin, note, carpet and hatch hole. The
 * order in which Setup adds triggers fixes their indices in m_triggers, and the Handle helpers
 * switch triggers on and off by those indices. Each Handle helper changes the picture and triggers
 * for one story step. Setup calls them from saved game state so a revisit shows earlier progress,
 * and HandleEvent calls them when the matching pickup or puzzle event arrives. Other events open a
 * confirm prompt, start an item pickup or change area.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
    namespace World.Cabin.Floor1.Room1
    {
        class View_1 : SkyboxView
        {
            /// <summary>
            /// Overlay images held until the carpet is moved or the hatch unlocked;
            /// HandleCarpetMoved and HandleHatchUnlocked read their Width and Height, so they must
            /// be loaded before those run.
            /// </summary>
            Texture2D m_front_carpet_moved;
            Texture2D m_front_hatch_open;
            /// <summary>
            /// Id returned by AddFrontLayerImage for the note overlay, -1 until the constructor
            /// sets it; HandleNoteRemoved removes the overlay by this id.
            /// </summary>
            int m_front_note_id = -1;

            public View_1(Game game, Area room)
                : base(game, room, 1280)
            {
                m_name = "View_1";
                
                m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "front"));
                // The note is a 72 by 32 overlay at (363, 843) on the front face, so it can be
                // taken away later without replacing the whole front texture.
                m_front_note_id = m_SBS.AddFrontLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                                   "front_note_small"),
                                                                                   new Rectangle(363,
                                                                                                 843,
                                                                                                 72,
                                                                                                 32));
                m_front_carpet_moved = (m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "front_carpet_moved"));
                m_front_hatch_open = (m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                              "front_hatch_open"));

                // The back face itself has no coin; the coin is drawn as a 16 by 16 overlay at
                // (638, 504), the first and only back layer image, which HandleCoinRemoved removes
                // by index 0.
                m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "back_nocoin"));
                m_SBS.AddBackLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "back_coin"),
                                                                new Rectangle(638,
                                                                              504,
                                                                              16,
                                                                              16));
                m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "left"));
                m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "right"));
                m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "up"));
                m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path +
                                                                "down"));
                m_scenes.Add(m_SBS);
                m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.BACK);
            }

            public override void Clear()
            {
                m_front_carpet_moved = null;
                
                base.Clear();
            }

            /// <summary>
            /// Trigger order matters: stairs 0, back door 1, coin 2, carpet 3, hole 4, front-left
            /// door 5, left door 6, front-right door 7, right door 8, note 9. The Handle helpers
            /// address 2, 3, 4 and 9 directly, so inserting or reordering triggers here means
            /// updating those indices.
            /// </summary>
            public override void Setup()
            {
                //stairs
                SkyBoxCursorTrigger SBT = new SkyBoxCursorTrigger(m_game,
                                                                  m_room.m_CL,
                                                                  m_room.m_content_path +
                                                                  "Collision/front_stairs",
                                                                  "Floor1.Room1.onStairs",
                                                                  Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddFrontTrigger(SBT);
                m_triggers.Add(SBT);

                //door outside
                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/back_door",
                                              "Floor1.Room1.onBackDoor",
                                              Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddBackTrigger(SBT);
                m_triggers.Add(SBT);

                //coin
                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/back_coin",
                                              "Coin",
                                              Trigger.TRIGGER_TYPE.USE_SMALL);
                m_SBS.AddBackTrigger(SBT);
                m_triggers.Add(SBT);

                //carpet
                ViewTrigger VT = new ViewTrigger(m_game,
                                                 this,
                                                 m_room.GetView("Hole_zoom"),
                                                 ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);                
                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/front_carpet",
                                              VT,
                                              Trigger.TRIGGER_TYPE.ZOOM);
                m_SBS.AddFrontTrigger(SBT);
                m_triggers.Add(SBT);

                //hole
                VT = new ViewTrigger(m_game,
                                     this,
                                     m_room.GetView("Hole_zoom"),
                                     ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/front_hole",
                                              VT,
                                              Trigger.TRIGGER_TYPE.ZOOM);
                // The hole starts disabled; HandleCarpetMoved or HandleHatchUnlocked switches it
                // on and disables the carpet at index 3.
                SBT.m_enabled = false;
                m_SBS.AddFrontTrigger(SBT);
                m_triggers.Add(SBT);

                //front left door
                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/front_left_door",
                                              "Floor1.Room1.onLeftDoor",
                                              Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddFrontTrigger(SBT);
                m_triggers.Add(SBT);

                //left door
                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/left_door",
                                              "Floor1.Room1.onLeftDoor",
                                              Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddLeftTrigger(SBT);
                m_triggers.Add(SBT);

                //front right door
                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/front_right_door",
                                              "Floor1.Room1.onRightDoor",
                                              Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddFrontTrigger(SBT);
                m_triggers.Add(SBT);

                //right door
                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/right_door",
                                              "Floor1.Room1.onRightDoor",
                                              Trigger.TRIGGER_TYPE.USE);
                m_SBS.AddRightTrigger(SBT);
                m_triggers.Add(SBT);

                //note
                SBT = new SkyBoxCursorTrigger(m_game,
                                              m_room.m_CL,
                                              m_room.m_content_path +
                                              "Collision/front_note",
                                              "DiaryPage01",
                                              Trigger.TRIGGER_TYPE.USE_SMALL);
                m_SBS.AddFrontTrigger(SBT);
                m_triggers.Add(SBT);

                //did we take coin?
                if (m_game.m_game_data.GetState("Cabin.Floor1.Room1.Coin_zoom.CoinRemoved") == "1")
                {
                    HandleCoinRemoved();
                }
                //did we move carpet?
                if (m_game.m_game_data.GetState("Cabin.Floor1.Room1.CarpetMoved") == "1")
                {                    
                    HandleCarpetMoved();
                }
                //did we unlock hatch?
                if (m_game.m_game_data.GetState("Cabin.Floor1.Room1.HatchUnlocked") == "1")
                {
                    HandleHatchUnlocked();
                }
                //did we take note?
                if (m_game.m_game_data.GetState("Cabin.Floor1.Room1.NoteRemoved") == "1")
                {
                    HandleNoteRemoved();
                }
            }

            public override void Reset()
            {
                base.Reset();
                // This view is explored freely, so cursor tracking, cursor display and inventory
                // are switched on at every reset.
                m_game.m_update_cursor = true;
                m_game.m_show_cursor = true;
                m_game.m_inventory_enabled = true;
            }

            /* coin is removed */
            void HandleCoinRemoved()
            {
                // Writing the flag makes the pickup persist for later visits; when Setup calls
                // this from saved state, it rewrites the same value.
                m_game.m_game_data.SetState("Cabin.Floor1.Room1.Coin_zoom.CoinRemoved", "1");
                //remove it from the skybox
                m_SBS.RemoveBackLayerImage(0);
                // Index 2 is the coin trigger, disabled so the coin can't be picked up again.
                m_triggers[2].m_enabled = false;
            }

            /* carpet moved */
            void HandleCarpetMoved()
            {
                // The overlay rectangle at (366, 790) takes the texture's own size, so the image
                // dimensions come from the asset rather than from this code.
                m_SBS.AddFrontLayerImage(m_front_carpet_moved,
                                         new Rectangle(366, 790,
                                         m_front_carpet_moved.Width,
                                         m_front_carpet_moved.Height));
                                         
                //hide carpet
                m_triggers[3].m_enabled = false;
                //enable hole
                m_triggers[4].m_enabled = true;                
            }

            /* hatch unlocked */
            void HandleHatchUnlocked()
            {
                // Placed at (650, 690) with the image's own size; the trigger changes repeat those
                // in HandleCarpetMoved, so restoring an unlocked hatch leaves the hole usable even
                // if the carpet helper has not run.
                m_SBS.AddFrontLayerImage(m_front_hatch_open,
                                         new Rectangle(650, 690,
                                         m_front_hatch_open.Width,
                                         m_front_hatch_open.Height));

                //hide carpet
                m_triggers[3].m_enabled = false;
                //enable hole
                m_triggers[4].m_enabled = true;
            }

            /* note removed */
            void HandleNoteRemoved()
            {
                // Saves the flag, removes the overlay by its stored id and disables trigger 9, the
                // note, so the page can't be taken twice.
                m_game.m_game_data.SetState("Cabin.Floor1.Room1.NoteRemoved", "1");
                //remove it from the skybox
                m_SBS.RemoveFrontLayerImage(m_front_note_id);
                m_triggers[9].m_enabled = false;
            }
                      
            public override void HandleEvent(string s_event)
            {
                switch (s_event)
                {
                    case ("Floor1.Room1.onStairs"):
                        {
                            // Only opens a confirm prompt whose confirm event is onUseStairs,
                            // handled just below.
                            m_game.m_hud.ShowAsk("", "GO UPSTAIRS", "CANCEL", "Floor1.Room1.onUseStairs", "", m_use_text_fade);
                        }
                        break;
                    case ("Floor1.Room1.onUseStairs"):
                        {
                            m_game.FadeOutMusic();
                            // The music fades before the move to the upstairs hallway's View_1.
                            m_game.ChangeArea("Cabin.Floor2.Hallway", "View_1", false);
                        }
                        break;
                    case ("Floor1.Room1.onBackDoor"):
                        {
                            m_game.m_hud.ShowAsk("", "GO OUTSIDE", "CANCEL", "Floor1.Room1.onUseBackDoor", "", m_use_text_fade);
                        }
                        break;
                    case ("Floor1.Room1.onUseBackDoor"):
                        {
                            m_game.FadeOutMusic();
                            // Enters Outside_2 at View_2, passing true and the vector (0, π) along
                            // with the area change.
                            m_game.ChangeArea("Outside.Outside_2", "View_2", true, new Vector2(0.00f, (float)Math.PI));
                        }
                        break;
                    case ("Floor1.Room1.onLeftDoor"):
                        {                            
                            // Side doors change area without fading the music.
                            m_game.ChangeArea("Cabin.Floor1.Room2", "View_1", true);
                        }
                        break;
                    case ("Floor1.Room1.onRightDoor"):
                        {
                            m_game.ChangeArea("Cabin.Floor1.Room5", "View_1", true);
                        }
                        break;
                    // Both items go through the inventory's AskPickup with the event name passed
                    // as is; the matching Pickup events below update this view.
                    case ("Coin"):
                    case ("DiaryPage01"):
                        {
                            m_game.m_inventory.AskPickup(s_event);
                        }
                        break;
                    case ("PickupCoin"):
                        {
                            HandleCoinRemoved();
                        }
                        break;
                    // Shows the moved carpet and swaps the carpet trigger for the hole trigger.
                    case ("Cabin.Floor1.Room1.CarpetMoved"):
                        {
                            HandleCarpetMoved();
                        }
                        break;
                    // A completed lockpick puzzle adds the open-hatch overlay.
                    case ("Room1.LockpickPuzzle.Completed"):
                        {
                            HandleHatchUnlocked();
                        }
                        break;
                    case ("PickupDiaryPage01"):
                        {
                            HandleNoteRemoved();
                        }
                        break;
                }
                
                // Every event, handled above or not, is passed on to the base view afterwards.
                base.HandleEvent(s_event);
            }

            public override bool HandleUseEvent(string s_event)
            {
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
}
