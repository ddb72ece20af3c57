/*
 * A letter-plate puzzle view: ten plates start in a top row, and the player carries them one at a
 * time into ten squares below. HandleEvent receives the click events from the cursor triggers
 * built in Setup and switches between IDLE and MOVE_PLATE. EnablePlates and EnableEmptySquares
 * then choose which triggers accept clicks. While a plate is carried, Update makes it follow the
 * cursor and Draw paints it last. Each drop checks the squares' letters against a fixed answer,
 * and a match records completion and leaves through the last trigger.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Cabin.Basement
{
	class Left_puzzle : View
	{

		enum STATE
		{
			IDLE,
			MOVE_PLATE
		}

		/// <summary>
		/// IDLE means no plate is held; MOVE_PLATE means m_current_plate names the plate following
		/// the cursor.
		/// </summary>
		STATE m_state = STATE.IDLE;

		class Plate
		{
			public Texture2D m_texture = null;
			public Vector2 m_pos = new Vector2();
			/// <summary>
			/// Home position in the top row; EnablePlates treats a plate as still available only
			/// while m_pos equals this value exactly.
			/// </summary>
			public Vector2 m_start_pos = new Vector2();
			/// <summary>
			/// Squares store this letter, and the answer check compares letters rather than plate
			/// indices, so the two "e" plates are interchangeable.
			/// </summary>
			public string m_letter = "";

			public Plate(Texture2D texture, Vector2 pos, string letter)
			{
				m_texture = texture;
				m_pos = pos;
				m_start_pos = pos;
				m_letter = letter;
			}

			public void Clear()
			{
				// Drops only this plate's reference to the texture; the texture itself is owned by
				// the room's loader.
				m_texture = null;
			}

			public void Draw(SpriteBatch SB)
			{
				// Each plate opens and closes its own batch, so one plate's draw order against the
				// others is simply the call order in the view's Draw.
				SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
				SB.Draw(m_texture, m_pos, null, Color.White, 0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0f);
				SB.End();
			}
		}

		Plate[] m_plates = new Plate[10];

		class Square
		{
			public Vector2 m_pos = new Vector2();
			/// <summary>
			/// An empty string marks an empty square; EnableEmptySquares and the answer check both
			/// rely on that.
			/// </summary>
			public string m_letter = "";
			/// <summary>
			/// Index into m_plates of the plate resting here, or -1 when empty.
			/// </summary>
			public int m_plate = -1;

			public Square(Vector2 pos)
			{
				m_pos = pos;
			}
		}

		Square[] m_squares = new Square[10];

		/// <summary>
		/// -1 whenever no plate is held; Update and Draw index m_plates with it only in MOVE_PLATE.
		/// </summary>
		int m_current_plate = -1;

		public Left_puzzle(Game game, Area room)
			: base(game, room)
		{
			m_name = "Left_puzzle";

			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/bg")));

			m_enable_navigator = false;

			// No cursor
			m_hud_state = HUD.HUD_STATE.CANCEL;

			// Compass heading used by the base view; the value is kept as given.
			m_compass_dir = 2.172843f;

			
			// Plates sit 238 px down, squares 372 px down; array index i must match the digit in
			// trigger events "onPlate i" and "onSquare i".
			m_plates[0] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/letter_r"), new Vector2(186f, 238f), "r");
			m_plates[1] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/letter_m"), new Vector2(278f, 238f), "m");
			m_plates[2] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/letter_l"), new Vector2(372f, 238f), "l");
			m_plates[3] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/letter_e"), new Vector2(466f, 238f), "e");
			m_plates[4] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/letter_f"), new Vector2(556f, 238f), "f");
			m_plates[5] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/letter_e"), new Vector2(650f, 238f), "e");
			m_plates[6] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/letter_y"), new Vector2(744f, 238f), "y");
			m_plates[7] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/letter_o"), new Vector2(836f, 238f), "o");
			m_plates[8] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/letter_u"), new Vector2(930f, 238f), "u");
			m_plates[9] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/Left_puzzle/letter_s"), new Vector2(1032f, 238f), "s");
			

			m_squares[0] = new Square(new Vector2(172f, 372f));
			m_squares[1] = new Square(new Vector2(274f, 372f));
			m_squares[2] = new Square(new Vector2(372f, 372f));
			m_squares[3] = new Square(new Vector2(466f, 372f));
			m_squares[4] = new Square(new Vector2(558f, 372f));
			m_squares[5] = new Square(new Vector2(650f, 372f));
			m_squares[6] = new Square(new Vector2(742f, 372f));
			m_squares[7] = new Square(new Vector2(832f, 372f));
			m_squares[8] = new Square(new Vector2(928f, 372f));
			m_squares[9] = new Square(new Vector2(1024f, 372f));
			
		}

		public override void Clear()
		{
			if( m_plates != null )
			{
				for (int c = 0; c < m_plates.Length; c++)
				{
					if (m_plates[c] != null)
					{
						m_plates[c].Clear();
						m_plates[c] = null;
					}
				}

				// After Clear the arrays are null, so Draw, Update and HandleEvent must not run on
				// this view again.
				m_plates = null;
			}

			if( m_squares != null )
			{
				Array.Clear(m_squares, 0, m_squares.Length);
				m_squares = null;
			}
			

			base.Clear();
		}

		public override void Setup()
		{
			// Back
			m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
			m_back_trigger.m_camera_rotation = new Vector2(0.43125f, -1.3f);

			// Trigger order fixes the indices used elsewhere: 0-9 plates, 10-19 squares, 20 the
			// whole plate row, 21 the exit view. EnablePlates, EnableEmptySquares and the
			// completion step index m_triggers by these positions, so adding or reordering a
			// trigger here breaks them.
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(93, 119, 132, 158), "Basement.Left_puzzle.onPlate0", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(139, 119, 178, 158), "Basement.Left_puzzle.onPlate1", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(186, 119, 225, 158), "Basement.Left_puzzle.onPlate2", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(233, 119, 272, 158), "Basement.Left_puzzle.onPlate3", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(278, 119, 317, 158), "Basement.Left_puzzle.onPlate4", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(325, 119, 363, 158), "Basement.Left_puzzle.onPlate5", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(372, 119, 410, 158), "Basement.Left_puzzle.onPlate6", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(418, 119, 456, 158), "Basement.Left_puzzle.onPlate7", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(465, 119, 504, 158), "Basement.Left_puzzle.onPlate8", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(516, 119, 554, 158), "Basement.Left_puzzle.onPlate9", Trigger.TRIGGER_TYPE.USE));

			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(86, 186, 124, 224), "Basement.Left_puzzle.onSquare0", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(137, 186, 175, 224), "Basement.Left_puzzle.onSquare1", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(186, 186, 224, 224), "Basement.Left_puzzle.onSquare2", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(233, 186, 271, 224), "Basement.Left_puzzle.onSquare3", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(279, 186, 317, 224), "Basement.Left_puzzle.onSquare4", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(325, 186, 363, 224), "Basement.Left_puzzle.onSquare5", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(371, 186, 408, 224), "Basement.Left_puzzle.onSquare6", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(416, 186, 454, 224), "Basement.Left_puzzle.onSquare7", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(464, 186, 502, 224), "Basement.Left_puzzle.onSquare8", Trigger.TRIGGER_TYPE.USE));
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(512, 186, 549, 224), "Basement.Left_puzzle.onSquare9", Trigger.TRIGGER_TYPE.USE));

			// Starts disabled; EnablePlates turns it on only while a plate is carried, so a click
			// anywhere on the plate row sends the held plate home.
			m_triggers.Add(new CursorTrigger(m_game, new Rectangle(93, 119, 554, 158), "Basement.Left_puzzle.Plates", Trigger.TRIGGER_TYPE.USE) { m_enabled = false });
			// Fired directly by HandleEvent on a solved puzzle, with a fade speed of 1 instead of
			// the back trigger's default.
			m_triggers.Add(new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK) { m_fade_to_black_speed = 1f, m_camera_rotation = new Vector2(0.43125f, -1.3f) });
		}

		public override void Reset()
		{
			base.Reset();

			// Records View_1 as the current view in game data.
			m_game.m_game_data.m_view = "View_1";
			m_state = STATE.IDLE;
			m_current_plate = -1;
			
			// Returns to the idle trigger layout: plates still at home are clickable, and so are
			// the filled squares (EnableEmptySquares(false) enables occupied squares).
			EnablePlates(true);
			EnableEmptySquares(false);
		}

		/// <summary>
		/// A plate's trigger follows enable only while the plate is at its home spot; a plate
		/// sitting in a square stays unclickable here and is picked up through its square instead.
		/// </summary>
		void EnablePlates(bool enable)
		{
			// m_triggers [0-9]
			for (int c = 0; c < 10; c++)
			{
				if (m_plates[c].m_pos == m_plates[c].m_start_pos)
				{
					m_triggers[c].m_enabled = enable;
				}
				else
				{
					m_triggers[c].m_enabled = false;
				}
			}

			// m_triggers[20]
			m_triggers[20].m_enabled = !enable;
		}

		/// <summary>
		/// Empty squares get enable and filled ones get its opposite, so false makes occupied
		/// squares clickable for pickup and true makes empty squares clickable for dropping.
		/// </summary>
		void EnableEmptySquares(bool enable)
		{
			// m_triggers [10-19]
			for (int c = 10; c < 20; c++)
			{
				if( m_squares[c-10].m_letter == "" )
				{
					m_triggers[c].m_enabled = enable;
				}
				else
				{
					m_triggers[c].m_enabled = !enable;
				}
			}
		}

		public override void HandleEvent(string s_event)
		{
			if (s_event.IndexOf("Basement.Left_puzzle.onPlate") == 0)
			{
				// "Basement.Left_puzzle.onPlate" is 28 characters, so index 28 is the plate digit;
				// this parse only supports single-digit indices 0-9.
				string s = s_event.Substring(28, 1);
				int index = Int32.Parse(s);
				m_current_plate = index;
				m_state = STATE.MOVE_PLATE;
				
				EnablePlates(false);
				EnableEmptySquares(true);
				return;
			}

			if(s_event.IndexOf("Basement.Left_puzzle.onSquare") == 0)
			{
				// "Basement.Left_puzzle.onSquare" is 29 characters, so index 29 holds the square
				// digit.
				string s = s_event.Substring(29, 1);
				int index = Int32.Parse(s);

				switch (m_state)
				{
					case STATE.IDLE:

						// Idle click on a filled square lifts its plate; the square is emptied
						// now, so dropping it elsewhere or sending it home leaves no stale entry.
						m_current_plate = m_squares[index].m_plate;
						m_squares[index].m_plate = -1;
						m_squares[index].m_letter = "";
						m_state = STATE.MOVE_PLATE;

						EnablePlates(false);
						EnableEmptySquares(true);

						break;
					case STATE.MOVE_PLATE:

						// Drop snaps the plate to the square's position, which ends its match with
						// m_start_pos and keeps its row trigger disabled.
						m_plates[m_current_plate].m_pos = m_squares[index].m_pos;
						m_squares[index].m_letter = m_plates[m_current_plate].m_letter;
						m_squares[index].m_plate = m_current_plate;
						m_state = STATE.IDLE;

						// Re-enable triggers
						EnablePlates(true);
						EnableEmptySquares(false);

						m_current_plate = -1;

						// Check answer
						if (
							m_squares[0].m_letter == "f" &&
							m_squares[1].m_letter == "r" &&
							m_squares[2].m_letter == "e" &&
							m_squares[3].m_letter == "e" &&
							m_squares[4].m_letter == "m" &&
							m_squares[5].m_letter == "y" &&
							m_squares[6].m_letter == "s" &&
							m_squares[7].m_letter == "o" &&
							m_squares[8].m_letter == "u" &&
							m_squares[9].m_letter == "l") 
						{
							// Completion is saved in game data before the event, so listeners see
							// the state already set.
							m_game.m_game_data.SetState("Cabin.Basement.Left_puzzle.Completed", "1");
							m_game.HandleEvent("Cabin.Basement.Left_puzzle.Completed");
							// Index 21 is the ViewTrigger added last in Setup, so a solved puzzle
							// returns to View_1 with a fade.
							m_game.ActivateTrigger(m_triggers[21]);
						}

						break;
				}

				return;
			}

			switch (s_event)
			{
				case "Basement.Left_puzzle.Plates":

					// Held plate goes back to its home spot; if it came from a square, that square
					// was already emptied at pickup.
					m_plates[m_current_plate].m_pos = m_plates[m_current_plate].m_start_pos;
					m_state = STATE.IDLE;

					// Re-enable triggers
					EnablePlates(true);
					EnableEmptySquares(false);

					m_current_plate = -1;

					break;

				case "Basement.Left_puzzle.onReset":

					// Puts plates and squares back to their start but leaves m_state and trigger
					// enables alone.
					for (int c = 0; c < m_plates.Length; c++)
					{
						if (m_plates[c] != null)
						{
							m_plates[c].m_pos = m_plates[c].m_start_pos;
						}
					}

					for (int c = 0; c < m_squares.Length; c++)
					{
						if (m_squares[c] != null)
						{
							m_squares[c].m_plate = -1;
							m_squares[c].m_letter = "";
						}
					}

					break;
			}

			// Only events not handled above reach the base view; plate and square clicks return
			// earlier.
			base.HandleEvent(s_event);
		}

		public override bool HandleUseEvent(string s_event)
		{
			return base.HandleUseEvent(s_event);
		}

		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);

			switch (m_state)
			{
				case STATE.IDLE:
					m_game.m_inventory_enabled = true;
					// Back navigation and inventory stay off while a plate is held, so the view
					// can't be left mid-move.
					m_back_trigger.m_enabled = true;
					break;
				case STATE.MOVE_PLATE:
					m_game.m_inventory_enabled = false;
					m_back_trigger.m_enabled = false;

					// Plate's top-left is placed 10 px above and left of the cursor each frame,
					// e.g. cursor (400, 300) puts the plate at (390, 290).
					m_plates[m_current_plate].m_pos = m_game.m_cursor.m_pos;
					m_plates[m_current_plate].m_pos.X -= 10f;
					m_plates[m_current_plate].m_pos.Y -= 10f;

					KeyboardState kb_state = Keyboard.GetState();
			
					if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || kb_state.IsKeyDown(Keys.B))
					{
						// m_b_pressed is a game-wide latch, so holding B cancels only once; it
						// resets when B is released.
						if (!m_game.m_b_pressed)
						{
							m_game.m_b_pressed = true;
							m_game.HandleEvent("Basement.Left_puzzle.Plates");
						}
					}
					else
					{
						m_game.m_b_pressed = false;
					}

					break;
			}

			
			
		}

		public override void Draw(SpriteBatch SB)
		{
			base.Draw(SB);

			// Draw plates
			for (int c = 0; c < m_plates.Length; c++)
			{
				// The held plate is skipped here and drawn after the loop so it appears above the
				// others.
				if (m_plates[c] != null && m_current_plate != c)
				{
					m_plates[c].Draw(SB);
				}
			}

			// Current plate on top of everything
			if (m_state == STATE.MOVE_PLATE)
			{
				m_plates[m_current_plate].Draw(SB);
			}
		}
	}
}
