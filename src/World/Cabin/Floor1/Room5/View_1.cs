/*
 * Builds the skybox view for a second room, where coin and ring overlays on the left face follow
 * saved state and a flashlight can start a labyrinth puzzle. Setup adds six triggers in a fixed
 * order, and the handlers and the flashlight check refer to them by index. HandleCoin and
 * HandleRing read the saved state each time they run, so Setup and several events share them. They
 * add or remove an overlay and keep its layer handle for later removal.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#region SGD
	using SGSXML;
#endregion

namespace Game
{
	namespace World
	{
		namespace Cabin
		{
			namespace Floor1 
			{
				namespace Room5
				{
					class View_1 : SkyboxView
					{
						/// <summary>
						/// m_coin_id and m_ring_id hold the handle returned by AddLeftLayerImage,
						/// or -1 while no overlay is shown; the remove branch passes the handle
						/// back.
						/// </summary>
						private Texture2D m_left_coin;
						private Texture2D m_left_ring;
						private int m_coin_id = -1;
						private int m_ring_id = -1;

						public View_1(Game game, Area room) : base(game, room, 1280)
						{
							m_name = "View_1";

							m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "front"));
							m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "back"));
							m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "left"));
							m_left_coin = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_coin");
							m_left_ring = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_ring");
							m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "right"));
							m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "up"));
							m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "down"));
							m_scenes.Add(m_SBS);

							m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.RIGHT);
						}

						public override void Clear()
						{
							m_left_coin = null;
							m_left_ring = null;
							base.Clear();
						}

						public override void Setup()
						{
							SkyBoxCursorTrigger scbt;
							// The coin and ring triggers share one Left_zoom view trigger and
							// start disabled. HandleCoin and HandleRing enable them by the fixed
							// indices 0 and 1, so they must be the first two triggers added.
							ViewTrigger vtrigger = new ViewTrigger(m_game, this, m_room.GetView("Left_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

							scbt = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_coin", vtrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
							scbt.m_enabled = false;
							m_SBS.AddLeftTrigger(scbt);
							m_triggers.Add(scbt);

							scbt = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_ring", vtrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
							scbt.m_enabled = false;
							m_SBS.AddLeftTrigger(scbt);
							m_triggers.Add(scbt);

							vtrigger = new ViewTrigger(m_game, this, m_room.GetView("Front_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
							// This front trigger becomes index 2; HandleUseEvent compares the
							// hovered trigger against it.
							scbt = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/front", vtrigger, Trigger.TRIGGER_TYPE.ZOOM);

							m_SBS.AddFrontTrigger(scbt);
							m_triggers.Add(scbt);

							scbt = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_door", "Room5.onBackDoor", Trigger.TRIGGER_TYPE.USE);
							m_SBS.AddBackTrigger(scbt);
							m_triggers.Add(scbt);

							scbt = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_door", "Room5.onLeftDoor", Trigger.TRIGGER_TYPE.USE);
							m_SBS.AddLeftTrigger(scbt);
							m_triggers.Add(scbt);

							// Index 5 is kept only in m_triggers and is not added to any skybox
							// face; it is started through ActivateTrigger when the flashlight is
							// used. Its event resets the labyrinth puzzle, and the fade speed is
							// set explicitly.
							vtrigger = new ViewTrigger(m_game, this, m_room.GetView("LabyrinthPuzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
							vtrigger.m_event = "Room5.LabyrinthPuzzle.onReset";
							vtrigger.m_fade_to_black_speed = 1.0f;
							m_triggers.Add(vtrigger);

							// Any non-empty saved value calls the handler, which then reads the
							// value itself: "1" takes the add branch and any other value takes the
							// remove branch.
							if (m_game.m_game_data.GetState("Cabin.Floor1.Room5.Left_zoom.Coin") != "")
							{
								HandleCoin();
							}
							if (m_game.m_game_data.GetState("Cabin.Floor1.Room5.Left_zoom.Ring") != "")
							{
								HandleRing();
							}
						}

						/// <summary>
						/// After the base reset, this restores the visible cursor, normal cursor
						/// speed, inventory and input, and sets both gamepad vibration motors to
						/// zero.
						/// </summary>
						public override void Reset()
						{
							base.Reset();
							m_game.m_cursor.m_visible = true;
							m_game.m_cursor.m_force_speed = false;
							m_game.m_update_cursor = true;
							m_game.m_show_cursor = true;
							m_game.m_inventory_enabled = true;
							m_game.m_input_enabled = true;
							GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
						}

						/// <summary>
						/// Example: with the state at "1", the coin is added at (949, 986), sized
						/// to its texture, its handle is stored and trigger 0 is enabled. A later
						/// event with the state at "0" removes that handle, sets it back to -1 and
						/// disables trigger 0.
						/// </summary>
						private void HandleCoin()
						{
							if (m_game.m_game_data.GetState("Cabin.Floor1.Room5.Left_zoom.Coin") == "1")
							{
								m_coin_id = m_SBS.AddLeftLayerImage(m_left_coin, new Rectangle(949, 986, m_left_coin.Width, m_left_coin.Height));
								m_triggers[0].m_enabled = true;
							}
							else
							{
								m_SBS.RemoveLeftLayerImage(m_coin_id);
								m_coin_id = -1;
								m_triggers[0].m_enabled = false;
							}
						}

						private void HandleRing()
						{
							if (m_game.m_game_data.GetState("Cabin.Floor1.Room5.Left_zoom.Ring") == "1")
							{
								m_ring_id = m_SBS.AddLeftLayerImage(m_left_ring, new Rectangle(1004, 1000, m_left_ring.Width, m_left_ring.Height));
								m_triggers[1].m_enabled = true;
							}
							else
							{
								m_SBS.RemoveLeftLayerImage(m_ring_id);
								m_ring_id = -1;
								m_triggers[1].m_enabled = false;
							}
						}

						public override void HandleEvent(string s_event)
						{
							switch (s_event)
							{
								// Drop events and state-key events lead to the same handler, since
								// it decides from the stored state and not from which event
								// arrived.
								case "Room5.DropCoin":
								case "Cabin.Floor1.Room5.Left_zoom.Coin":
									HandleCoin();
									break;
								case "Room5.DropRing":
								case "Cabin.Floor1.Room5.Left_zoom.Ring":
									HandleRing();
									break;
								case "Room5.onBackDoor":
									// The back door leads to Room1 with -π/2 as the second
									// component, the opposite sign of the Room2 back door.
									m_game.ChangeArea("Cabin.Floor1.Room1", "View_1", true, new Vector2(0.0f, (float)(-Math.PI/2.0)));
									break;
								case "Room5.onLeftDoor":
									m_game.ChangeArea("Cabin.Floor1.Room6", "View_1", true);
									break;
							}

							base.HandleEvent(s_event);
						}

						public override bool HandleUseEvent(string s_event)
						{
							switch (s_event)
							{
								case "Flashlight":
									// A flashlight used over the front trigger (index 2) starts
									// the labyrinth trigger (index 5); anywhere else it only shows
									// text. Both paths report the item as handled.
									if (m_game.m_over_trigger == m_triggers[2])
									{
										m_game.ActivateTrigger(m_triggers[5]);
										return true;
									}
									else
									{
										m_game.m_hud.ShowText("It's rather dark in this room ...", m_use_text_fade);
										return true;
									}
							}

							return base.HandleUseEvent(s_event);
						}

						/// <summary>
						/// Update and Draw add nothing and delegate wholly to the base class.
						/// </summary>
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
		}
	}
}
