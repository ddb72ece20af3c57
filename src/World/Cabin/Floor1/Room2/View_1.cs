/*
 * Builds one skybox view of a room: the constructor loads the six face textures plus overlay
 * images, and Setup adds the clickable triggers and then replays saved progress so the view
 * matches the game state. Later progress arrives as events through HandleEvent, which calls the
 * same private handlers that Setup uses. Those handlers add overlay images and switch the two
 * front triggers by their list index. Door events call ChangeArea, and unhandled events and item
 * uses fall through to the base class.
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
				namespace Room2
				{
					class View_1 : SkyboxView
					{
						/// <summary>
						/// Overlay textures are loaded once in the constructor but are only drawn
						/// when a matching state is reached; Clear drops these references before
						/// the base cleanup.
						/// </summary>
						private Texture2D m_pipe;
						private Texture2D m_front_fluid;
						private Texture2D m_left_fluid;
						private Texture2D m_left_removed;

						public View_1(Game game, Area room) : base(game, room, 1280)
						{
							m_name = "View_1";

							// Each face texture comes from the room's content path plus a fixed
							// suffix; the overlays are loaded next to their face but held back
							// until a handler places them.
							m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "front"));
							m_front_fluid = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_fluid");
							m_pipe = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_pipe");
							m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "back"));
							m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "left"));
							m_left_fluid = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_fluid");
							m_left_removed = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_removed");
							m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "right"));
							m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "up"));
							m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "down"));
							m_scenes.Add(m_SBS);

							// The left face is marked as north here, while the Room5 view uses its
							// right face.
							m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.LEFT);
						}

						public override void Clear()
						{
							m_pipe = null;
							m_front_fluid = null;
							m_left_fluid = null;
							m_left_removed = null;
							base.Clear();
						}

						public override void Setup()
						{
							SkyBoxCursorTrigger scbt;
							// Trigger order matters: HandlePipe and HandlePuzzleCompleted reach
							// the two front triggers as m_triggers[0] and [1], which only holds if
							// the list is empty before Setup adds them.
							ViewTrigger vtrigger = new ViewTrigger(m_game, this, m_room.GetView("Front_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

							scbt = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/front", vtrigger, Trigger.TRIGGER_TYPE.ZOOM);

							m_SBS.AddFrontTrigger(scbt);
							m_triggers.Add(scbt);

							// The second front trigger uses the same collision mask as the first
							// but leads to VolumePuzzle; it starts disabled so only one of the two
							// responds, and HandlePipe swaps them.
							vtrigger = new ViewTrigger(m_game, this, m_room.GetView("VolumePuzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
							scbt = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/front", vtrigger, Trigger.TRIGGER_TYPE.ZOOM);
							scbt.m_enabled = false;

							m_SBS.AddFrontTrigger(scbt);
							m_triggers.Add(scbt);

							// Door triggers raise a named event instead of changing view;
							// HandleEvent maps the event to ChangeArea.
							scbt = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_door", "Room2.onBackDoor", Trigger.TRIGGER_TYPE.USE);
							m_SBS.AddBackTrigger(scbt);
							m_triggers.Add(scbt);

							vtrigger = new ViewTrigger(m_game, this, m_room.GetView("Left_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
							scbt = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left", vtrigger, Trigger.TRIGGER_TYPE.ZOOM);

							m_SBS.AddLeftTrigger(scbt);
							m_triggers.Add(scbt);

							scbt = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_door", "Room2.onRightDoor", Trigger.TRIGGER_TYPE.USE);
							m_SBS.AddRightTrigger(scbt);
							m_triggers.Add(scbt);

							// Saved progress is replayed in order: if Pipe and PuzzleCompleted are
							// both "1", HandlePipe enables trigger 1 and HandlePuzzleCompleted
							// then disables both, leaving no front zoom.
							if (m_game.m_game_data.GetState("Cabin.Floor1.Room2.Pipe") == "1")
							{
								HandlePipe();
							}
							if (m_game.m_game_data.GetState("Cabin.Floor1.Room2.PuzzleCompleted") == "1")
							{
								HandlePuzzleCompleted();
							}
							if (m_game.m_game_data.GetState("Cabin.Floor1.Room2.LightbulbRemoved") == "1")
							{
								HandleLightbulbRemoved();
							}
						}

						/// <summary>
						/// After the base reset, this turns cursor updating, cursor display and the
						/// inventory back on.
						/// </summary>
						public override void Reset()
						{
							base.Reset();
							m_game.m_update_cursor = true;
							m_game.m_show_cursor = true;
							m_game.m_inventory_enabled = true;
						}

						/// <summary>
						/// Places the fluid overlays at fixed pixel positions on the front and left
						/// faces, each rectangle sized to its own texture, and turns off both front
						/// triggers.
						/// </summary>
						private void HandlePuzzleCompleted()
						{
							m_SBS.AddFrontLayerImage(m_front_fluid, new Rectangle(468, 615, m_front_fluid.Width, m_front_fluid.Height));
							m_SBS.AddLeftLayerImage(m_left_fluid, new Rectangle(699, 737, m_left_fluid.Width, m_left_fluid.Height));
							m_triggers[0].m_enabled = false;
							m_triggers[1].m_enabled = false;
						}

						/// <summary>
						/// Stores the pipe state itself, so the event path and the Setup replay end
						/// with the same saved value. It then draws the pipe and moves the front
						/// zoom from trigger 0 to the puzzle trigger 1.
						/// </summary>
						private void HandlePipe()
						{
							m_game.m_game_data.SetState("Cabin.Floor1.Room2.Pipe", "1");
							m_SBS.AddFrontLayerImage(m_pipe, new Rectangle(591, 660, m_pipe.Width, m_pipe.Height));
							m_triggers[0].m_enabled = false;
							m_triggers[1].m_enabled = true;
						}

						private void HandleLightbulbRemoved()
						{
							m_SBS.AddLeftLayerImage(m_left_removed, new Rectangle(856, 757, m_left_removed.Width, m_left_removed.Height));
						}

						public override void HandleEvent(string s_event)
						{
							switch (s_event)
							{
								case "Room2.onBackDoor":
									// The back door leads to Room1 with a vector whose second
									// component is π/2 (about 1.5708).
									m_game.ChangeArea("Cabin.Floor1.Room1", "View_1", true, new Vector2(0.0f, (float)(Math.PI/2.0)));
									break;
								case "Room2.onRightDoor":
									m_game.ChangeArea("Cabin.Floor1.Room3", "View_1", true);
									break;
								case "Cabin.Floor1.Room2.PuzzleCompleted":
									HandlePuzzleCompleted();
									break;
								case "Cabin.Floor1.Room2.Pipe":
									HandlePipe();
									break;
								case "PickupLightbulb":
									HandleLightbulbRemoved();
									break;
							}

							// The base handler runs for every event, including those already
							// handled above.
							base.HandleEvent(s_event);
						}

						public override bool HandleUseEvent(string s_event)
						{
							switch (s_event)
							{
								// Only the Pipe item gets an answer here; other items go to the
								// base handler, and its result is returned.
								case "Pipe":
									m_game.m_hud.ShowText("This looks similar to the water pipes in this room ...", false);
									return true;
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
