/*
 * Runs an extras screen: a 4 by 4 grid of cells whose locked or unlocked state comes from the
 * game's settings, with a cursor moved by gamepad or keyboard. Reset places the cursor. Update
 * runs once per frame to read input, move the cell number and the cursor position together, open a
 * cell on A, and refresh the title and description for the current cell. Draw shows either the
 * grid or, once a cell is opened, DrawContent. Cells 1 to 8 open content inside this screen, while
 * cells 9 to 16 hand control back to the game through Game.SHOW_EXTRAS_ENDING and onContinueGame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game
{
    public class Extras
    {
        /// <summary>
        /// Header image drawn centred above the grid while in selection mode.
        /// </summary>
        Texture2D m_extras = null;
        /// <summary>
        /// Selected cell, numbered 1 to 16 row by row: 1 to 4 is the top row and 13 to 16 the
        /// bottom. Every move changes it together with m_pos so the cursor stays over that cell.
        /// </summary>
        int m_current_id = 1;

        Texture2D m_b_button = null;
        SpriteFont m_font = null, m_font2 = null;

        /// <summary>
        /// Shared game object. It supplies the unlock flags, the close and continue callbacks and
        /// the pressed flags used for edge detection.
        /// </summary>
        Game m_game = null;
        
        Texture2D m_locked = null, m_unlocked = null;
        Texture2D m_cursor = null;
        /// <summary>
        /// Cursor pixel position. It sits 28 px right of and 28 px below the top-left corner of the
        /// selected lock icon, since the icons start at X 498 and Y TS_AREA.Top + 128.
        /// </summary>
        Vector2 m_pos;

        /// <summary>
        /// Caption and hint for the selected cell, rebuilt at the end of every Update and drawn
        /// under the grid.
        /// </summary>
        string m_title = "", m_desc = "";

        /// <summary>
        /// Images 2 to 8 belong to cells 2 to 8 and are drawn full screen or centred by
        /// DrawContent.
        /// </summary>
        Texture2D m_image2 = null;
        Texture2D m_image3 = null;
        Texture2D m_image4 = null;
        Texture2D m_image5 = null;
        Texture2D m_image6 = null;
        Texture2D m_image7 = null;
        Texture2D m_image8 = null;

        /// <summary>
        /// True while the grid is shown and the cursor can move. False while an opened cell's
        /// content is shown; B then returns to the grid.
        /// </summary>
        bool m_selection = true;

        /// <summary>
        /// Gamertag and derived code shown on cell 1's content page. They are filled in when cell 1
        /// is opened.
        /// </summary>
        string m_tag = "", m_code = "";

        /// <summary>
        /// Loads all textures and fonts through the supplied loader up front, so Update and Draw
        /// never load anything.
        /// </summary>
        public Extras(Game game, PELSARACore.PELSARAContentLoader CL)
        {
            m_game = game;

            m_b_button = CL.LoadTexture("HUD/b_button");
            m_cursor = CL.LoadTexture("Cursor/Animations/Arrow/0001");
            m_locked = CL.LoadTexture("Extras/extras_lock_locked");
            m_unlocked = CL.LoadTexture("Extras/extras_lock_unlocked");
            m_font = CL.LoadFont("Fonts/SpriteFont2");
            m_font2 = CL.LoadFont("Fonts/SpriteFont1");

            m_image2 = CL.LoadTexture("Extras/handcuffs");
            m_image3 = CL.LoadTexture("Extras/borderline");
            m_image4 = CL.LoadTexture("Extras/baby");
            m_image5 = CL.LoadTexture("Extras/owhite");
            m_image6 = CL.LoadTexture("Extras/baby2");
            m_image7 = CL.LoadTexture("Extras/anne_soderlund");
            m_image8 = CL.LoadTexture("Extras/brunn");

            m_extras = CL.LoadTexture("StartMenu/extras");
        }
        /// <summary>
        /// Drops the loaded assets and the game reference. Update and Draw dereference these
        /// fields, so the instance cannot be used after Clear.
        /// </summary>
        public virtual void Clear()
        {
            m_extras = null;

            m_image2 = null;
            m_image3 = null;
            m_image4 = null;
            m_image5 = null;
            m_image6 = null;
            m_image7 = null;
            m_image8 = null;

            m_game = null;
            m_cursor = null;
            m_locked = null;
            m_unlocked = null;
            m_b_button = null;
            m_font = null;
            m_font2 = null;
        }

        /// <summary>
        /// Puts the cursor on cell 1, or on the ending cell the player just returned from, and
        /// shows the grid.
        /// </summary>
        public virtual void Reset()
        {
            // 526 = 498 + 28 and Top + 128 + 28, the cell 1 icon origin plus the cursor offset.
            m_pos = new Vector2(526, Game.TS_AREA.Top + 128 + 28);

            m_current_id = 1;

            m_selection = true;

            // A non-zero ending number means the player came back from an ending opened on cells 9
            // to 16, so the cursor returns to that cell.
            if (Game.SHOW_EXTRAS_ENDING != 0)
            {
                // Moves down two rows of 76 px to row 3. Ending 6, for example, ends as cell 14 at
                // (602, Top + 384).
                m_pos.Y += 152;

                switch (Game.SHOW_EXTRAS_ENDING)
                {
                    case 1:
                        m_current_id = 9; break;

                    case 2:
                        m_current_id = 10; m_pos.X += 76; break;

                    case 3:
                        m_current_id = 11; m_pos.X += 152; break;

                    case 4:
                        m_current_id = 12; m_pos.X += 228; break;

                    case 5:
                        m_current_id = 13; m_pos.Y += 76; break;

                    case 6:
                        m_current_id = 14; m_pos.Y += 76; m_pos.X += 76; break;

                    case 7:
                        m_current_id = 15; m_pos.Y += 76; m_pos.X += 152; break;

                    case 8:
                        m_current_id = 16; m_pos.Y += 76; m_pos.X += 228; break;
                }
            }
        }

        /// <summary>
        /// Each direction, B and A is edge-triggered: an action fires only on the frame the input
        /// becomes active, and its flag on m_game is cleared when the input is released. The stick
        /// counts beyond a 0.2 dead zone.
        /// </summary>
        public virtual void Update(TimeSpan elapsed)
        {
            KeyboardState newKeyboardState = Keyboard.GetState();

            if (Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).DPad.Left == ButtonState.Pressed ||
                Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X < -0.2f ||
                newKeyboardState.IsKeyDown(Keys.Left)) // Left
            {
				// The flag is set even when m_selection is false, so holding a direction while
				// content is shown does not move the cursor after returning to the grid.
				if (!m_game.m_left_pressed)
                {
					m_game.m_left_pressed = true;

					if (m_selection)
					{
						//   1     2     3     4
						//   5     6     7     8
						//   9     10    11    12
						//   13    14    15    16

						if (m_current_id == 1 || m_current_id == 5 || m_current_id == 9 || m_current_id == 13)
						{
							// Leaving the left column wraps to the right end of the same row: cell
							// 5 becomes cell 8, and X moves 228 px right.
							m_current_id += 3;
							m_pos.X += 76 * 3;
						}
						else
						{
							m_current_id--;
							m_pos.X -= 76;
						}
					}
				}
            }
            else
            {
				m_game.m_left_pressed = false;
            }

            if (Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed ||
                Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X > 0.2f ||
                newKeyboardState.IsKeyDown(Keys.Right)) // Right
            {
				if (!m_game.m_right_pressed)
				{
					m_game.m_right_pressed = true;

					if (m_selection)
					{
						//   1     2     3     4
						//   5     6     7     8
						//   9     10    11    12
						//   13    14    15    16

						if (m_current_id == 4 || m_current_id == 8 || m_current_id == 12 || m_current_id == 16)
						{
							// Leaving the right column wraps to the left end of the same row: cell
							// 12 becomes cell 9.
							m_current_id -= 3;
							m_pos.X -= 76 * 3;
						}
						else
						{
							m_current_id++;
							m_pos.X += 76;
						}
					}

				}
            }
            else
            {
				m_game.m_right_pressed = false;
            }

            if (Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).DPad.Up == ButtonState.Pressed ||
                Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y > 0.2f ||
                newKeyboardState.IsKeyDown(Keys.Up)) // Up
            {
				if (!m_game.m_up_pressed)
				{
					m_game.m_up_pressed = true;

					if (m_selection)
					{
						//   1     2     3     4
						//   5     6     7     8
						//   9     10    11    12
						//   13    14    15    16

						if (m_current_id == 1 || m_current_id == 2 || m_current_id == 3 || m_current_id == 4)
						{
							// Leaving the top row wraps to the bottom row in the same column: cell
							// 3 becomes cell 15, 228 px lower.
							m_current_id += 12;
							m_pos.Y += 76 * 3;
						}
						else
						{
							m_current_id -= 4;
							m_pos.Y -= 76;
						}
					}
				}
            }
            else
            {
				m_game.m_up_pressed = false;
            }

            if (Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).DPad.Down == ButtonState.Pressed ||
                Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y < -0.2f ||
                newKeyboardState.IsKeyDown(Keys.Down)) // Down
            {
				if (!m_game.m_down_pressed)
				{
					m_game.m_down_pressed = true;

					if (m_selection)
					{
						//   1     2     3     4
						//   5     6     7     8
						//   9     10    11    12
						//   13    14    15    16

						if (m_current_id == 13 || m_current_id == 14 || m_current_id == 15 || m_current_id == 16)
						{
							// Leaving the bottom row wraps to the top row: cell 14 becomes cell 2.
							m_current_id -= 12;
							m_pos.Y -= 76 * 3;
						}
						else
						{
							m_current_id += 4;
							m_pos.Y += 76;
						}
					}
				}
            }
            else
            {
				m_game.m_down_pressed = false;
            }

            if (Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed ||
                newKeyboardState.IsKeyDown(Keys.B)) // B
            {
				if (!m_game.m_b_pressed)
				{
					m_game.m_b_pressed = true;

					// On the grid, B closes the extras screen through the game. In content view it
					// only returns to the grid.
					if (m_selection)
					{
						m_game.onExtrasClosed();
					}
					else
					{
						m_selection = true;
					}
				}
            }
            else
            {
				m_game.m_b_pressed = false;
            }

            if (Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed ||
                        newKeyboardState.IsKeyDown(Keys.A)) // A
            {
				if (!m_game.m_a_pressed)
				{
					m_game.m_a_pressed = true;

					if (m_selection)
					{
						// Locked cells ignore A. Cells 1 to 8 switch to content view. Cells 9 to
						// 16 record which ending to show and let the game continue to it, and
						// Reset later reads that same number to put the cursor back.
						switch (m_current_id)
						{
							case 1:
								// A locked cell 1 leaves Update at once.
								if (!m_game.m_game_settings.m_extras1_unlocked) { return; }
								// Content view is entered before the gamertag lookup, so it stays
								// set even when no gamer matches.
								m_selection = false;
								try
								{
									int tag = 0;
									// Finds the signed-in profile for this controller's player
									// index.
									for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
									{
										if (Gamer.SignedInGamers[i].PlayerIndex == Game.PLAYER_INDEX)
										{
											string tx = Gamer.SignedInGamers[i].Gamertag;
											m_tag = tx;
											char[] gamertag_array = tx.ToCharArray();
											// The code is the sum of all character values, plus
											// four times the first character plus one, minus the
											// tag length. For "Ab": 65 + 261 + 98 - 2 = 422.
											for (int j = 0; j < gamertag_array.Length; j++)
											{
												int gamertag_char = gamertag_array[j];
												tag += gamertag_char;
												if (j == 0)
													tag += gamertag_char * 4 + 1;
											}
											tag -= tx.Length;
											m_code = tag.ToString();
											// Left-pads with the digit 1 to at least four
											// characters, so 422 becomes "1422". Longer sums are
											// left as they are.
											while (m_code.Length < 4)
											{
												m_code = "1" + m_code;
											}
											// Leaves Update once the code is built, so the title
											// switch below does not run this frame.
											return;
										}
									}

									// No profile matches this player index, so the screen is
									// closed and a message box is shown asynchronously.
									// onMessageFinished completes that message box.
									m_tag = "";
									m_code = "";
									m_game.onExtrasClosed();
									Guide.BeginShowMessageBox(
										Game.PLAYER_INDEX,
										"Message",
										"A signed in gamer profile is required for this feature.",
										new[] { "Ok" }, 0, MessageBoxIcon.None,
										new AsyncCallback(onMessageFinished), 0);
								}
								catch (Exception ex)
								{
									// Any failure here is only written to the console; the current
									// state stays as it is.
									Console.WriteLine("Extras.Reset: " + ex.Message);
								}
								break;

							case 2: if (!m_game.m_game_settings.m_extras2_unlocked) { break; } m_selection = false; break;
							case 3: if (!m_game.m_game_settings.m_extras3_unlocked) { break; } m_selection = false; break;
							case 4: if (!m_game.m_game_settings.m_extras4_unlocked) { break; } m_selection = false; break;
							case 5: if (!m_game.m_game_settings.m_extras5_unlocked) { break; } m_selection = false; break;
							case 6: if (!m_game.m_game_settings.m_extras6_unlocked) { break; } m_selection = false; break;
							case 7: if (!m_game.m_game_settings.m_extras7_unlocked) { break; } m_selection = false; break;
							case 8: if (!m_game.m_game_settings.m_extras8_unlocked) { break; } m_selection = false; break;
							case 9:
								if (!m_game.m_game_settings.m_extras_ending_1_unlocked) { break; }
								// The ending number equals the cell number minus 8.
								Game.SHOW_EXTRAS_ENDING = 1;
								m_game.onContinueGame();
								break;

							case 10:
								if (!m_game.m_game_settings.m_extras_ending_2_unlocked) { break; }
								Game.SHOW_EXTRAS_ENDING = 2;
								m_game.onContinueGame();
								break;

							case 11:
								if (!m_game.m_game_settings.m_extras_ending_3_unlocked) { break; }
								Game.SHOW_EXTRAS_ENDING = 3;
								m_game.onContinueGame();
								break;

							case 12:
								if (!m_game.m_game_settings.m_extras_ending_4_unlocked) { break; }
								Game.SHOW_EXTRAS_ENDING = 4;
								m_game.onContinueGame();
								break;

							case 13:
								if (!m_game.m_game_settings.m_extras_ending_5_unlocked) { break; }
								Game.SHOW_EXTRAS_ENDING = 5;
								m_game.onContinueGame();
								break;

							case 14:
								if (!m_game.m_game_settings.m_extras_ending_6_unlocked) { break; }
								Game.SHOW_EXTRAS_ENDING = 6;
								m_game.onContinueGame();
								break;

							case 15:
								if (!m_game.m_game_settings.m_extras_ending_7_unlocked) { break; }
								Game.SHOW_EXTRAS_ENDING = 7;
								m_game.onContinueGame();
								break;

							case 16:
								if (!m_game.m_game_settings.m_extras_ending_8_unlocked) { break; }
								Game.SHOW_EXTRAS_ENDING = 8;
								m_game.onContinueGame();
								break;
						}
					}
				}
            }
            else
            {
				m_game.m_a_pressed = false;
			}

            // Runs every frame, so the caption follows the cursor at once. Cells 3, 4 and 10 to 16
            // show "(secret)" until their unlock flag is set.
            switch (m_current_id)
            {
                case 1: m_title = "Coin Collector"; m_desc = "(collect all 10 coins)"; break;
                case 2: m_title = "Handcuffs Collector"; m_desc = "(collect all 4 handcuffs)"; break;
                case 3: m_title = "Left to Suffer"; m_desc = m_game.m_game_settings.m_extras3_unlocked == true ? "(use all handcuffs on Anne in the basement)" : "(secret)"; break;
                case 4: m_title = "Circus Master"; m_desc = m_game.m_game_settings.m_extras4_unlocked == true ? "(balance across the hole as true master)" : "(secret)"; break;
                case 5: m_title = "Bomb Expert"; m_desc = "(disarm in 40 seconds)"; break;
                case 6: m_title = "You got Balls"; m_desc = "(complete the \"balls puzzle\" in 60 moves)"; break;
                case 7: m_title = "Picture Solver"; m_desc = "(complete the \"picture puzzle\")"; break;
                case 8: m_title = "Symbol Solver"; m_desc = "(unlock the \"iron box\" in 10 moves)"; break;
                case 9: m_title = "The End"; m_desc = "(main ending)"; break;
                case 10: m_title = "Alternative Ending"; m_desc = m_game.m_game_settings.m_extras_ending_2_unlocked == true ? "(Remember Lisey)" : "(secret)"; break;
                case 11: m_title = "Alternative Ending"; m_desc = m_game.m_game_settings.m_extras_ending_3_unlocked == true ? "(Remember Emily)" : "(secret)"; break;
                case 12: m_title = "Alternative Ending"; m_desc = m_game.m_game_settings.m_extras_ending_4_unlocked == true ? "(Sadness)" : "(secret)"; break;
                case 13: m_title = "Alternative Ending"; m_desc = m_game.m_game_settings.m_extras_ending_5_unlocked == true ? "(No Hero)" : "(secret)"; break;
                case 14: m_title = "Alternative Ending"; m_desc = m_game.m_game_settings.m_extras_ending_6_unlocked == true ? "(Coward)" : "(secret)"; break;
                case 15: m_title = "Alternative Ending"; m_desc = m_game.m_game_settings.m_extras_ending_7_unlocked == true ? "(Spare Oswald White / Fooled)" : "(secret)"; break;
                case 16: m_title = "Alternative Ending"; m_desc = m_game.m_game_settings.m_extras_ending_8_unlocked == true ? "(Loser)" : "(secret)"; break;
            }
        }


        /// <summary>
        /// Draws the opened cell's content, then a shared batch with an optional caption and the
        /// BACK hint. Cells 9 to 16 never reach this method because A on them does not leave the
        /// grid.
        /// </summary>
        public virtual void DrawContent(SpriteBatch SB)
        {
            Vector2 pos = Vector2.Zero;
            Vector2 size = Vector2.Zero;

            string credits = "";

            // Each case draws its image in its own batch and sets credits; a non-empty credits
            // string becomes a caption at the bottom of the safe area.
            switch (m_current_id)
            {
                case 1:
                    credits = "EXTRAS CREDENTIALS:" +
                        "\n\r" +
                        "\n\rextras.example/part4/extras" +
                        "\n\rName: " + m_tag +
                        "\n\rCode: " + m_code;
                    // The credentials text is centred on the whole view.
                    size = m_font.MeasureString(credits);
                    pos.X = (Game.VIEW_RECT.Width - size.X) / 2;
                    pos.Y = (Game.VIEW_RECT.Height - size.Y) / 2;
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    SB.DrawString(m_font, credits, pos, Color.White);
                    SB.End();
                    // Cleared so the shared batch below does not draw the credentials again as a
                    // caption.
                    credits = "";
                    break;
                case 2:
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    SB.Draw(m_image2, Vector2.Zero, Color.White);
                    SB.End();
                    break;
                case 3:
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    // Centred horizontally and drawn from the top of the view; other images are
                    // drawn from the origin, apart from image 8, which is centred on both axes.
                    SB.Draw(m_image3, new Vector2((Game.VIEW_RECT.Width - m_image3.Width) / 2, 0), Color.White);
                    SB.End();
                    credits = "Concept Art - Anne Soderlund";
                    break;
                case 4:
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    SB.Draw(m_image4, Vector2.Zero, Color.White);
                    SB.End();
                    credits = "Concept Art - Baby";
                    break;
                case 5:
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    SB.Draw(m_image5, Vector2.Zero, Color.White);
                    SB.End();
                    credits = "Concept Art - Oswald White";
                    break;
                case 6:
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    SB.Draw(m_image6, Vector2.Zero, Color.White);
                    SB.End();
                    credits = "Concept Art - Baby";
                    break;
                case 7:
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    SB.Draw(m_image7, Vector2.Zero, Color.White);
                    SB.End();
                    credits = "Concept Art - Anne Soderlund";
                    break;
                case 8:
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    SB.Draw(m_image8, new Vector2((Game.VIEW_RECT.Width - m_image8.Width) / 2,
                        (Game.VIEW_RECT.Height - m_image8.Height) / 2), Color.White);
                    SB.End();
                    credits = "WIP Render - Well";
                    break;
            }

            // Runs for every case, so the BACK hint always appears over the content.
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            if (credits != "")
            {
                size = m_font.MeasureString(credits);
                pos.X = (Game.VIEW_RECT.Width - size.X) / 2;
                pos.Y = Game.TS_AREA.Bottom - size.Y;
                // A black copy offset by (1, 2) draws a drop shadow under the white text.
                SB.DrawString(m_font, credits, new Vector2(pos.X + 1, pos.Y + 2), Color.Black);
                SB.DrawString(m_font, credits, pos, Color.White);
            }

            const string pb_text = "BACK";
            size = m_font2.MeasureString(pb_text);
            pos.X = Game.TS_AREA.Right - size.X;
            pos.Y = Game.TS_AREA.Bottom - size.Y;
            SB.DrawString(m_font2, pb_text, new Vector2(pos.X + 1, pos.Y + 2), Color.Black);
            SB.DrawString(m_font2, pb_text, pos, Color.White);

            // Places the B button icon 10 px to the left of the BACK text, on the same baseline
            // row.
            pos.X -= m_b_button.Width + 10;
            SB.Draw(m_b_button, pos, Color.White);

            SB.End();
        }

        /// <summary>
        /// A null batch draws nothing. In content view the whole frame comes from DrawContent;
        /// otherwise the grid, cursor, caption and BACK hint are drawn in several batches.
        /// </summary>
        public virtual void Draw(SpriteBatch SB)
        {
            if (SB == null) { return; }

            if (!m_selection)
            {
                DrawContent(SB);
                return;
            }

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Header centred horizontally, 40 px below the top of the safe area.
            SB.Draw(m_extras, new Vector2((Game.VIEW_RECT.Width - m_extras.Width) / 2, Game.TS_AREA.Top + 40), Color.White);

            SB.End();

            Vector2 pos = Vector2.Zero;

            {
                // Top-left of the grid. Icons are spaced 76 px apart, matching the steps Update
                // uses to move m_pos.
                pos.X = 498;
                pos.Y = Game.TS_AREA.Top + 128;

                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                // Each icon shows its cell's unlock flag. The order is row by row, so it matches
                // the cell numbering in Update.
                if (m_game.m_game_settings.m_extras1_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras2_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras3_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras4_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); }

                pos.X = 498;
                pos.Y += 76;

                if (m_game.m_game_settings.m_extras5_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras6_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras7_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras8_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); }

                pos.X = 498;
                pos.Y += 76;

                if (m_game.m_game_settings.m_extras_ending_1_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras_ending_2_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras_ending_3_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras_ending_4_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); }

                pos.X = 498;
                pos.Y += 76;

                if (m_game.m_game_settings.m_extras_ending_5_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras_ending_6_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras_ending_7_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); } pos.X += 76;

                if (m_game.m_game_settings.m_extras_ending_8_unlocked) { SB.Draw(m_unlocked, pos, Color.White); }
                else { SB.Draw(m_locked, pos, Color.White); }


                // Drawn last in the same batch, so the cursor sits over the icons.
                SB.Draw(m_cursor, m_pos, Color.White);

                SB.End();
            }

            Vector2 size = Vector2.Zero;

            size = m_font.MeasureString(m_title);
            pos.X = (Game.VIEW_RECT.Width - size.X) / 2;
            // The title sits 80 px above the bottom of the safe area, and the description 24 px
            // below it.
            pos.Y = Game.TS_AREA.Bottom - 80 - size.Y;

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            SB.DrawString(m_font, m_title, new Vector2(pos.X + 1, pos.Y + 2), Color.Black);
            SB.DrawString(m_font, m_title, pos, Color.White);

            size = m_font2.MeasureString(m_desc);
            pos.X = (Game.VIEW_RECT.Width - size.X) / 2;
            pos.Y = Game.TS_AREA.Bottom - 80 - size.Y + 24;
            SB.DrawString(m_font2, m_desc, new Vector2(pos.X + 1, pos.Y + 2), Color.Black);
            SB.DrawString(m_font2, m_desc, pos, Color.LightGray);

            const string pb_text = "BACK";
            size = m_font2.MeasureString(pb_text);
            pos.X = Game.TS_AREA.Right - size.X;
            pos.Y = Game.TS_AREA.Bottom - size.Y;
            // Unlike in DrawContent, the BACK text here has no shadow copy.
            SB.DrawString(m_font2, pb_text, pos, Color.White);

            pos.X -= m_b_button.Width + 10;
            SB.Draw(m_b_button, pos, Color.White);

            SB.End();
        }

        /// <summary>
        /// Completion callback for the message box shown when no profile is signed in. It only ends
        /// the asynchronous call, and any exception from ending it is discarded.
        /// </summary>
        protected void onMessageFinished(IAsyncResult res)
        {
            try
            {
                Guide.EndShowMessageBox(res);
            }
            catch { }
        }
    }
}
