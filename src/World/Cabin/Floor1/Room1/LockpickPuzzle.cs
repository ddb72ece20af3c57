/*
 * Runs a two-thumbstick lock-picking puzzle as a full-screen view. In PICKING, each stick must sit
 * within 0.2 of a goal direction on both axes. A tick and a short rumble mark each pin entering or
 * leaving its spot. In UNLOCK_PLATE, one plate slides out and a new goal pair is set; after seven
 * rounds, COMPLETED raises a game event and fires the back trigger. Update writes the pin angles
 * and the pin and plate origins that Draw reads. The "LockpickPuzzle.Reset" event must run before
 * play, since it sets the pin origins and first goals Update compares against.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using PELSARACore;

namespace Game.World.Cabin.Floor1.Room1
{
	class LockpickPuzzle : View
	{
		/// <summary>
		/// The tick plays whenever a pin moves in or out of its spot and when a plate starts to
		/// unlock; the other sound plays once on completion.
		/// </summary>
		SoundEffect m_tick_sound;
		SoundEffect m_gnissel_sound;

		////////////////////////////
		// Puzzle Data
		////////////////////////////

		enum PUZZLE_STATE
		{
			PICKING,
			UNLOCK_PLATE,

			COMPLETED,
			DONE
		}
		/// <summary>
		/// Starts as PICKING, the enum's zero value, so a new instance begins in the picking phase.
		/// </summary>
		PUZZLE_STATE m_state;

		/// <summary>
		/// One quarter of a plate ring: all four entries of an array share one texture and differ
		/// only in their fixed rotation.
		/// </summary>
		private class Plate
		{
			Texture2D m_texture;
			float m_rotation;
			/// <summary>
			/// Public because Update slides a plate out by growing this origin each frame; rotation
			/// never changes after construction.
			/// </summary>
			public Vector2 m_origin;

			public Plate(Texture2D texture, Vector2 origin, float rotation)
			{
				m_texture = texture;
				m_origin = origin;
				m_rotation = rotation;
			}

			public void Clear()
			{
				m_texture = null;
			}

			public void Draw(SpriteBatch SB)
			{
				// Drawn at the view centre at scale 2, so a change of N in the origin moves the
				// sprite 2N screen pixels along the plate's rotated axes.
				SB.Draw(m_texture, new Vector2(Game.VIEW_RECT.Width / 2, Game.VIEW_RECT.Height / 2), null, Color.White, m_rotation, m_origin, 2.0f, SpriteEffects.None, 0);
			}

		};

		private Texture2D m_ring;
		private Texture2D m_overlay;
		private Texture2D m_pin;
		private Texture2D m_pin_small;
		private Texture2D m_outer_plate;
		private Texture2D m_inner_plate;
		private Texture2D m_mask;

		/// <summary>
		/// Index i is drawn rotated by i quarter turns (0, 90, 180, 270 degrees), set in the
		/// constructor.
		/// </summary>
		private Plate[] m_outer_plates = new Plate[4];
		private Plate[] m_inner_plates = new Plate[4];

		/// <summary>
		/// Left pin rests at 0 and right pin at PI when its stick is near the centre; Update
		/// overwrites both every PICKING frame.
		/// </summary>
		float m_pin1_rotation;
		float m_pin2_rotation			= ((float)Math.PI);

		/// <summary>
		/// The Y of each origin toggles by 5 between a rest value and a pressed value; Update
		/// compares against these exact values to detect a change.
		/// </summary>
		Vector2 m_pin1_origin;
		Vector2 m_pin2_origin;

		Texture2D m_LS;
		Texture2D m_RS;

		////////////////////////////
		// Puzzle Logic
		////////////////////////////

		Vector2 m_ls_goal				= Vector2.Zero;
		/// <summary>
		/// Goal directions for the two sticks in thumbstick space, where Y is positive upward; each
		/// plate round replaces both.
		/// </summary>
		Vector2 m_rs_goal				= Vector2.Zero;

		/// <summary>
		/// Seconds left in the current 0.15 s tick rumble per side; also blocks a second tick on
		/// that side until it runs out.
		/// </summary>
		float m_left_vibration_timer;
		float m_right_vibration_timer;

		/// <summary>
		/// Plate slide speed in texture pixels per second of origin change.
		/// </summary>
		float m_plate_speed				= 200;
		/// <summary>
		/// Which plate unlocks next, 0 to 6; 7 after the last round.
		/// </summary>
		int m_current_plate;

		////////////////////////////
		// Methods
		////////////////////////////

		public LockpickPuzzle(Game game, Area room)
			: base(game, room)
		{
			m_name = "LockpickPuzzle";

			// A black backdrop scene with navigation and the view HUD turned off, so only the lock
			// graphics show.
			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture("HUD/black")));
			m_enable_navigator = false;
			m_hud_state = HUD.HUD_STATE.NONE;

			////////////////////////////
			// Generate Puzzle
			////////////////////////////

			m_ring					= m_room.m_CL.LoadTexture(m_room.m_content_path + "Lockpick/ring");
			m_overlay				= m_room.m_CL.LoadTexture(m_room.m_content_path + "Lockpick/overlay");
			m_pin					= m_room.m_CL.LoadTexture(m_room.m_content_path + "Lockpick/pin");
			m_pin_small				= m_room.m_CL.LoadTexture(m_room.m_content_path + "Lockpick/pin_small");
			m_outer_plate			= m_room.m_CL.LoadTexture(m_room.m_content_path + "Lockpick/outer_plate");
			m_inner_plate			= m_room.m_CL.LoadTexture(m_room.m_content_path + "Lockpick/inner_plate");
			m_mask					= m_room.m_CL.LoadTexture(m_room.m_content_path + "Lockpick/mask");

			// Outer plates start with their origin 20 pixels in from the texture's bottom-right
			// corner; unlocking grows it to 10 past the corner, a travel of 30.
			m_outer_plates[0] = new Plate(m_outer_plate, new Vector2(m_outer_plate.Width - 20, m_outer_plate.Height - 20), 0);
			m_outer_plates[1] = new Plate(m_outer_plate, new Vector2(m_outer_plate.Width - 20, m_outer_plate.Height - 20), MathHelper.PiOver2);
			m_outer_plates[2] = new Plate(m_outer_plate, new Vector2(m_outer_plate.Width  - 20, m_outer_plate.Height - 20), MathHelper.Pi);
			m_outer_plates[3] = new Plate(m_outer_plate, new Vector2(m_outer_plate.Width  - 20, m_outer_plate.Height - 20), MathHelper.PiOver2 * 3);

			// Inner plates start 40 in, so they travel 50 pixels when unlocked.
			m_inner_plates[0] = new Plate(m_inner_plate, new Vector2(m_inner_plate.Width - 40, m_inner_plate.Height - 40), 0);
			m_inner_plates[1] = new Plate(m_inner_plate, new Vector2(m_inner_plate.Width - 40, m_inner_plate.Height - 40), MathHelper.PiOver2);
			m_inner_plates[2] = new Plate(m_inner_plate, new Vector2(m_inner_plate.Width - 40, m_inner_plate.Height - 40), MathHelper.Pi);
			m_inner_plates[3] = new Plate(m_inner_plate, new Vector2(m_inner_plate.Width - 40, m_inner_plate.Height - 40), MathHelper.PiOver2 * 3);

			////////////////////////////
			// Generate Hud Items
			////////////////////////////

			m_LS = m_room.m_CL.LoadTexture("HUD/LS");
			m_RS = m_room.m_CL.LoadTexture("HUD/RS");

			////////////////////////////
			// Load Sound
			////////////////////////////

			m_tick_sound			= m_room.m_CL.LoadSound("World/Cabin/Floor1/Room4/Sound/korri_combinationlock_sound");
			m_gnissel_sound			= m_room.m_CL.LoadSound("World/Outside/Sound/gnissel");
		}

		/// <summary>
		/// Drops every texture and sound reference, clears each plate's texture, then lets the base
		/// view clean up; the arrays are null afterwards.
		/// </summary>
		public override void Clear()
		{
			m_tick_sound			= null;
			m_gnissel_sound			= null;

			m_ring					= null;
			m_overlay				= null;
			m_pin					= null;
			m_pin_small				= null;
			m_outer_plate			= null;
			m_inner_plate			= null;
			m_mask					= null;

			for (int i = 0; i < m_outer_plates.Length; i++)
			{
				if (m_outer_plates[i] != null)
				{
					m_outer_plates[i].Clear();
					m_outer_plates[i] = null;
				}
			}

			Array.Clear(m_outer_plates, 0, m_outer_plates.Length);
			m_outer_plates = null;

			for (int i = 0; i < m_inner_plates.Length; i++)
			{
				if (m_inner_plates[i] != null)
				{
					m_inner_plates[i].Clear();
					m_inner_plates[i] = null;
				}
			}

			Array.Clear(m_inner_plates, 0, m_inner_plates.Length);
			m_inner_plates = null;

			m_LS = null;
			m_RS = null;

			base.Clear();
		}
	
		public override void Setup()
		{
			////////////////////////////
			// Setup Back Trigger
			////////////////////////////

			m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Hole_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
			// Camera angle used when fading back to the view "Hole_zoom", whether by cancelling or
			// by finishing the puzzle.
			m_back_trigger.m_camera_rotation = new Vector2(0.246636f, 0.168777f);
		}

		/// <summary>
		/// On entering the view, hides and freezes the cursor and disables the inventory so the
		/// sticks drive only the puzzle.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			m_game.m_update_cursor = false;
			m_game.m_show_cursor = false;
			m_game.m_inventory_enabled = false;

			// Shows the cancel prompt, which fades in.
			m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
			m_game.m_hud.FadeIn();
		}

		////////////////////////////
		// EventHandler
		////////////////////////////

		public override void HandleEvent(string s_event)
		{
			// Full restart of the puzzle: plates, pins, goals, timers and plate index, so a second
			// entry starts at plate 0.
			if (s_event == "LockpickPuzzle.Reset")
			{
				// Restores all eight plate origins to their closed values from the constructor.
				m_state = PUZZLE_STATE.PICKING;
				for (int i = 0; i < 4; i++)
				{
					m_outer_plates[i].m_origin = new Vector2(m_outer_plate.Width - 20, m_outer_plate.Height - 20);
					m_inner_plates[i].m_origin = new Vector2(m_inner_plate.Width - 40, m_inner_plate.Height - 40);
				}
				m_game.m_update_cursor = false;
				m_game.m_show_cursor = false;
				m_game.m_inventory_enabled = false;

				////////////////////////////
				// Reset Pins
				////////////////////////////

				m_pin1_rotation = 0;
				// After these four lines both pin rotations are 0; the first PICKING frame sets
				// them from the sticks.
				m_pin2_rotation = (float)Math.PI;
				m_pin1_rotation -= 0;
				m_pin2_rotation -= (float)Math.PI;

				// Rest origins: the large pin sits 70 and the small one 45 below its texture
				// bottom, as Update expects.
				m_pin1_origin = new Vector2(m_pin.Width / 2, m_pin.Height + 70);
				m_pin2_origin = new Vector2(m_pin_small.Width / 2, m_pin_small.Height + 45);

				////////////////////////////
				// Generate Goal
				////////////////////////////

				m_ls_goal = new Vector2(-0.48f, 0.97f);
				// Normalized to unit length, e.g. (-0.48, 0.97) has length about 1.082, giving
				// about (-0.444, 0.896); the stick must then read X in about [-0.64, -0.24] and Y
				// in about [0.70, 1.10].
				m_ls_goal.Normalize();

				m_rs_goal = new Vector2(1.0f, -0.125f);
				m_rs_goal.Normalize();

				m_left_vibration_timer		= 0;
				m_right_vibration_timer		= 0;

				m_current_plate				= 0;
			}

			base.HandleEvent(s_event);
		}

		public override bool HandleUseEvent(string s_event)
		{
			return base.HandleUseEvent(s_event);
		}

		/// <summary>
		/// Per-frame state machine; the HUD and pin fields change here and Draw only renders them.
		/// </summary>
		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);

			KeyboardState kb = Keyboard.GetState();

			switch (m_state)
			{
				// Raises the completion event, plays the sound and starts the fade back to
				// "Hole_zoom".
				case PUZZLE_STATE.COMPLETED:
					{
						m_game.HandleEvent("Room1.LockpickPuzzle.Completed");
						m_game.PlaySound(m_gnissel_sound, 1.0f, 0, -1);
						m_game.ActivateTrigger(m_back_trigger);
						// Once: DONE waits out the fade back with nothing to do.
						m_state = PUZZLE_STATE.DONE;

						break;
					}

				case PUZZLE_STATE.PICKING:
					{
						////////////////////////////
						// Rotate Pins
						////////////////////////////

						Vector2 ls = Vector2.Zero;
						Vector2 rs = Vector2.Zero;

						// Left stick drives the large pin, right stick the small pin.
						ls = Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left;
						rs = Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Right;

						float ThresholdX		= 0.2f;
						float ThresholdY		= 0.2f;

						////////////////////////////
						// Vibration
						////////////////////////////

						float left_vibration_strength	= 0.0f;
						float right_vibration_strength	= 0.0f;

						////////////////////////////
						// Pin Logic
						////////////////////////////

						int completed_pins = 0;

						// Box test, not an angle test: each axis must be within 0.2 of the goal.
						// For example, with goal (0.9, -0.41) a reading of (0.75, -0.55) passes.
						if (ls.X >= m_ls_goal.X - ThresholdX && ls.X <= m_ls_goal.X + ThresholdX && ls.Y >= m_ls_goal.Y - ThresholdY && ls.Y <= m_ls_goal.Y + ThresholdY)
						{
							// Snaps the reading to the goal so the pin is drawn exactly on target
							// while inside the box.
							ls = m_ls_goal;
							++completed_pins;

							// Ticks only on the rest-to-pressed change and only if the previous
							// rumble has ended; the pressed origin is set regardless.
							if (m_pin1_origin.Y == m_pin.Height + 70 && m_left_vibration_timer <= 0)
							{
								m_game.PlaySound(m_tick_sound, 0.5f, 0, 1.0f);
								m_left_vibration_timer = 0.15f;
							}

							m_pin1_origin.Y = m_pin.Height + 75;
						}
						else
						{
							// Leaving the spot ticks too, so the player feels both edges.
							if (m_pin1_origin.Y == m_pin.Height + 75 && m_left_vibration_timer <= 0)
							{
								m_game.PlaySound(m_tick_sound, 0.5f, 0, 1.0f);
								m_left_vibration_timer = 0.15f;
							}

							m_pin1_origin.Y = m_pin.Height + 70;
						}

						// Angle is 0 for the stick straight up: (0, 1) gives atan2(1, 0) - PI/2 =
						// 0, and (1, 0) gives PI - PI/2 = PI/2, a quarter turn clockwise on
						// screen. Readings of length 0.5 or less leave the pin at rest.
						if (ls.Length() > 0.5f)
						{
							m_pin1_rotation = (float)Math.Atan2(ls.Y, -ls.X) - MathHelper.PiOver2;
						}
						else
						{
							m_pin1_rotation = 0;
						}

						// Counts down by frame time; strength stays 0.25 until the timer goes to
						// zero or below.
						if (m_left_vibration_timer > 0)
						{
							m_left_vibration_timer -= (float)elapsed.TotalSeconds;
							left_vibration_strength = 0.25f;
						}

						// Same steps as the left pin, with the small pin's 45 and 50 offsets.
						if (rs.X >= m_rs_goal.X - ThresholdX && rs.X <= m_rs_goal.X + ThresholdX && rs.Y >= m_rs_goal.Y - ThresholdY && rs.Y <= m_rs_goal.Y + ThresholdY)
						{
							rs = m_rs_goal;
							++completed_pins;

							if (m_pin2_origin.Y == m_pin_small.Height + 45 && m_right_vibration_timer <= 0)
							{
								m_game.PlaySound(m_tick_sound, 0.5f, 0, 1.0f);
								m_right_vibration_timer = 0.15f;
							}

							m_pin2_origin.Y = m_pin_small.Height + 50;
						}
						else
						{
							if (m_pin2_origin.Y == m_pin_small.Height + 50 && m_right_vibration_timer <= 0)
							{
								m_game.PlaySound(m_tick_sound, 0.5f, 0, 1.0f);
								m_right_vibration_timer = 0.15f;
							}

							m_pin2_origin.Y = m_pin_small.Height + 45;
						}

						if (rs.Length() > 0.5f)
						{
							m_pin2_rotation = (float)Math.Atan2(rs.Y, -rs.X) - MathHelper.PiOver2;
						}
						else
						{
							m_pin2_rotation = (float)Math.PI;
						}

						if (m_right_vibration_timer > 0)
						{
							m_right_vibration_timer -= (float)elapsed.TotalSeconds;
							right_vibration_strength = 0.25f;
						}

						// Set every PICKING frame, so rumble stops on the first frame both timers
						// have run out.
						Microsoft.Xna.Framework.Input.GamePad.SetVibration(Game.PLAYER_INDEX, left_vibration_strength, right_vibration_strength);

						// Both pins must be in place on the same frame, and both rumbles must have
						// ended, so a fresh tick always finishes before the plate moves.
						if (m_left_vibration_timer <= 0 && m_right_vibration_timer <= 0 && completed_pins >= 2)
						{
							m_game.PlaySound(m_tick_sound, 0.25f, 0, -0.75f);
							m_state = PUZZLE_STATE.UNLOCK_PLATE;
						}

						break;
					}

				case PUZZLE_STATE.UNLOCK_PLATE:
					{
						// Rumble is cleared here because the PICKING branch that normally sets it
						// does not run.
						Microsoft.Xna.Framework.Input.GamePad.SetVibration(Game.PLAYER_INDEX, 0, 0);

						// Unlock order: outer 0, outer 2, inner 0, outer 1, inner 2, inner 1, then
						// outer 3 and inner 3 together. Each case returns to PICKING with new
						// goals once its plate is out.
						switch (m_current_plate)
						{
							case 0:
								{
									// At 200 px/s an outer plate covers its 30-pixel travel in
									// 0.15 s; both axes grow equally.
									m_outer_plates[0].m_origin.X += (float)elapsed.TotalSeconds * m_plate_speed;
									m_outer_plates[0].m_origin.Y += (float)elapsed.TotalSeconds * m_plate_speed;

									// Clamped to the end value so frame-time overshoot does not
									// leave the plate past its open position.
									if (m_outer_plates[0].m_origin.X >= m_outer_plate.Width + 10 && m_outer_plates[0].m_origin.Y >= m_outer_plate.Height + 10)
									{
										m_outer_plates[0].m_origin.X = m_outer_plate.Width + 10;
										m_outer_plates[0].m_origin.Y = m_outer_plate.Height + 10;
										m_current_plate = 1;
										m_state = PUZZLE_STATE.PICKING;
										m_ls_goal = new Vector2(0.9f, -0.41f);
										m_rs_goal = new Vector2(0.46f, -0.77f);
									}
									break;
								}

							case 1:
								{
									m_outer_plates[2].m_origin.X += (float)elapsed.TotalSeconds * m_plate_speed;
									m_outer_plates[2].m_origin.Y += (float)elapsed.TotalSeconds * m_plate_speed;

									if (m_outer_plates[2].m_origin.X >= m_outer_plate.Width + 10 && m_outer_plates[2].m_origin.Y >= m_outer_plate.Height + 10)
									{
										m_outer_plates[2].m_origin.X = m_outer_plate.Width + 10;
										m_outer_plates[2].m_origin.Y = m_outer_plate.Height + 10;
										m_current_plate = 2;
										m_state = PUZZLE_STATE.PICKING;
										m_ls_goal = new Vector2(0.98f, 0.42f);
										m_rs_goal = new Vector2(-0.9f, 0.58f);
									}

									break;
								}

							case 2:
								{
									// Inner plates travel 50 pixels, about 0.25 s.
									m_inner_plates[0].m_origin.X += (float)elapsed.TotalSeconds * m_plate_speed;
									m_inner_plates[0].m_origin.Y += (float)elapsed.TotalSeconds * m_plate_speed;

									if (m_inner_plates[0].m_origin.X >= m_inner_plate.Width + 10 && m_inner_plates[0].m_origin.Y >= m_inner_plate.Height + 10)
									{
										m_inner_plates[0].m_origin.X = m_inner_plate.Width + 10;
										m_inner_plates[0].m_origin.Y = m_inner_plate.Height + 10;
										m_current_plate = 3;
										m_state = PUZZLE_STATE.PICKING;
										m_ls_goal = new Vector2(0.28f, 1);
										m_rs_goal = new Vector2(-0.28f, -0.9f);
									}

									break;
								}

							case 3:
								{
									m_outer_plates[1].m_origin.X += (float)elapsed.TotalSeconds * m_plate_speed;
									m_outer_plates[1].m_origin.Y += (float)elapsed.TotalSeconds * m_plate_speed;

									if (m_outer_plates[1].m_origin.X >= m_outer_plate.Width + 10 && m_outer_plates[1].m_origin.Y >= m_outer_plate.Height + 10)
									{
										m_outer_plates[1].m_origin.X = m_outer_plate.Width + 10;
										m_outer_plates[1].m_origin.Y = m_outer_plate.Height + 10;
										m_current_plate = 4;
										m_state = PUZZLE_STATE.PICKING;
										m_ls_goal = new Vector2(-0.97f, -0.24f);
										m_rs_goal = new Vector2(0.9f, -0.44f);
									}

									break;
								}

							case 4:
								{
									m_inner_plates[2].m_origin.X += (float)elapsed.TotalSeconds * m_plate_speed;
									m_inner_plates[2].m_origin.Y += (float)elapsed.TotalSeconds * m_plate_speed;

									if (m_inner_plates[2].m_origin.X >= m_inner_plate.Width + 10 && m_inner_plates[2].m_origin.Y >= m_inner_plate.Height + 10)
									{
										m_inner_plates[2].m_origin.X = m_inner_plate.Width + 10;
										m_inner_plates[2].m_origin.Y = m_inner_plate.Height + 10;
										m_current_plate = 5;
										m_state = PUZZLE_STATE.PICKING;
										m_ls_goal = new Vector2(-0.36f, -0.93f);
										m_rs_goal = new Vector2(1.0f, 0.23f);
									}

									break;
								}

							case 5:
								{
									m_inner_plates[1].m_origin.X += (float)elapsed.TotalSeconds * m_plate_speed;
									m_inner_plates[1].m_origin.Y += (float)elapsed.TotalSeconds * m_plate_speed;

									if (m_inner_plates[1].m_origin.X >= m_inner_plate.Width + 10 && m_inner_plates[1].m_origin.Y >= m_inner_plate.Height + 10)
									{
										m_inner_plates[1].m_origin.X = m_inner_plate.Width + 10;
										m_inner_plates[1].m_origin.Y = m_inner_plate.Height + 10;
										m_current_plate = 6;
										m_state = PUZZLE_STATE.PICKING;
										m_ls_goal = new Vector2(-0.7f, -0.65f);
										m_rs_goal = new Vector2(-0.9f, -0.31f);
									}

									break;
								}

							case 6:
								{
									// The last round moves both remaining plates at once.
									m_outer_plates[3].m_origin.X += (float)elapsed.TotalSeconds * m_plate_speed;
									m_outer_plates[3].m_origin.Y += (float)elapsed.TotalSeconds * m_plate_speed;

									m_inner_plates[3].m_origin.X += (float)elapsed.TotalSeconds * m_plate_speed;
									m_inner_plates[3].m_origin.Y += (float)elapsed.TotalSeconds * m_plate_speed;

									// Only the inner plate is tested; the outer one reaches its
									// end first, keeps moving until the inner one arrives, and is
									// then clamped too.
									if (m_inner_plates[3].m_origin.X >= m_inner_plate.Width + 10 && m_inner_plates[3].m_origin.Y >= m_inner_plate.Height + 10)
									{
										m_inner_plates[3].m_origin.X = m_inner_plate.Width + 10;
										m_inner_plates[3].m_origin.Y = m_inner_plate.Height + 10;
										m_outer_plates[3].m_origin.X = m_outer_plate.Width + 10;
										m_outer_plates[3].m_origin.Y = m_outer_plate.Height + 10;
										m_current_plate = 7;
										// COMPLETED runs its block on the next Update, once.
										m_state = PUZZLE_STATE.COMPLETED;
										m_game.m_hud.FadeOut();
									}

									break;
								}
						}

						break;
					}
			}
		}

		/// <summary>
		/// Later batches draw on top: plates, then mask, ring, pins, overlay, and the HUD prompt
		/// last.
		/// </summary>
		public override void Draw(SpriteBatch SB)
		{
			base.Draw(SB);

			SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			// Inner plates go down first so the outer ones cover them where they overlap.
			for (int i = 0; i < m_inner_plates.Length; i++)
			{
				if (m_inner_plates[i] != null)
				{
					m_inner_plates[i].Draw(SB);
				}
			}

			for (int i = 0; i < m_outer_plates.Length; i++)
			{
				if (m_outer_plates[i] != null)
				{
					m_outer_plates[i].Draw(SB);
				}
			}

			SB.End();

			SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
			SB.Draw(m_mask, Game.VIEW_RECT, Color.White);
			SB.End();

			SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
			SB.Draw(m_ring, Game.VIEW_RECT, Color.White);
			SB.End();

			SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
			// Both pins rotate about the view centre; their origins sit below the texture, so the
			// sprite is drawn away from the centre in the direction of rotation.
			SB.Draw(m_pin, new Vector2(Game.VIEW_RECT.Width / 2, Game.VIEW_RECT.Height / 2), null, Color.White, m_pin1_rotation, m_pin1_origin, 2.0f, SpriteEffects.None, 0);
			SB.Draw(m_pin_small, new Vector2(Game.VIEW_RECT.Width / 2, Game.VIEW_RECT.Height / 2), null, Color.White, m_pin2_rotation, m_pin2_origin, 2.0f, SpriteEffects.None, 0);
			SB.End();

			SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
			SB.Draw(m_overlay, Game.VIEW_RECT, Color.White);
			SB.End();

			////////////////////////////
			// Hud Items
			////////////////////////////

			if (m_game.m_hud.m_state != HUD.HUD_STATE.NONE)
			{
				Vector2 pos = Vector2.Zero;
				string txt = "";
				Vector2 size;

				////////////////////////////
				// LS
				////////////////////////////

				pos.X = Game.TS_AREA.X;
				// Lays out "[LS] + [RS] UNLOCK" left to right from the safe area's left edge;
				// icons sit 7 pixels lower than flush with the bottom, and each step adds the
				// item's width plus 10.
				pos.Y = Game.TS_AREA.Bottom - m_LS.Height + 7;

				txt = "+";
				size = m_game.m_hud.m_font.MeasureString(txt);

				SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
				// Tinted by the HUD colour times its alpha, so the prompt fades with the HUD.
				SB.Draw(m_LS, pos, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
				SB.End();
				pos.X += m_LS.Width + 10;

				// Text is aligned so its measured height ends at the safe area's bottom.
				pos.Y = Game.TS_AREA.Bottom - size.Y;
				m_game.m_hud.DrawText(SB, txt, pos, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
				pos.X += size.X + 10;

				pos.Y = Game.TS_AREA.Bottom - m_LS.Height + 7;
				SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
				SB.Draw(m_RS, pos, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
				SB.End();

				txt = "UNLOCK";
				size = m_game.m_hud.m_font.MeasureString(txt);

				pos.X += m_RS.Width + 10;
				pos.Y = Game.TS_AREA.Bottom - size.Y;
				m_game.m_hud.DrawText(SB, txt, pos, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
			}
		}
	}
}
