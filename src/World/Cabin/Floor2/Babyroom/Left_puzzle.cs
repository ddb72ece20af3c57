/*
 * Runs a blackboard puzzle in which seven letter tiles are reordered by swapping neighbours until
 * they reach one accepted order. A click on a tile raises one of seven events, and HandleEvent
 * passes it to onLetter, which hides the cursor and opens a Move Left / Abort / Move Right prompt.
 * Update drives that prompt from keyboard or gamepad, and Draw renders it under the tiles.
 * Confirming a move swaps two entries of m_letters, starts a fade on both slots and calls
 * CheckPositions, which arms a one-second timer when the order is solved. When that timer runs
 * out, Update records completion, plays sounds and leaves through the back trigger to View_1.
 */
using System;

using PELSARACore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Game.World.Cabin.Floor2.Babyroom;

namespace Game.World.Cabin.Floor2.Babyroom
{
    /// <summary>
    /// Update dereferences m_back_trigger, which only Setup creates, so Setup has to run before the
    /// first Update.
    /// </summary>
    class Left_puzzle : View
    {
        /// <summary>
        /// Played once when the puzzle completes.
        /// </summary>
        private SoundEffect m_sound;
        /// <summary>
        /// Played twice on completion; it is loaded from another room's sound folder.
        /// </summary>
        private SoundEffect m_sound2;

        /// <summary>
        /// True while the move prompt is open. Update then reads keys and buttons instead of the
        /// cursor, and Draw shows the three labels.
        /// </summary>
        private bool m_ask_move = false;
        /// <summary>
        /// Member order is relied on: the values run 0, 1, 2 from left to right, and Update steps
        /// them with -- and ++ and compares them against 0 and MOVE_RIGHT, so reordering them would
        /// break prompt navigation.
        /// </summary>
        private enum MOVE_STATE
        { MOVE_LEFT, ABORT, MOVE_RIGHT };
        /// <summary>
        /// Current highlight in the prompt; onLetter resets it to ABORT so each prompt starts on
        /// the choice that changes nothing.
        /// </summary>
        private MOVE_STATE m_move_state = MOVE_STATE.ABORT;

        /// <summary>
        /// Zero-based slot (0 to 6) whose tile was clicked; Update and Draw use it to block moves
        /// past either end of the row.
        /// </summary>
        private int m_selected_letter = 1;
        private SpriteFont m_font;
        /// <summary>
        /// Maps each slot to the index of the texture shown there; swaps only exchange entries, so
        /// it stays a permutation of 0 to 6.
        /// </summary>
        private int[] m_letters;
        private Texture2D[] m_letter_textures;
        /// <summary>
        /// Top-left draw position of each slot, filled in Setup; the index is the slot, not the
        /// texture.
        /// </summary>
        private Vector2[] m_letter_positions = new Vector2[7];
        /// <summary>
        /// Per-slot fade animation started by a swap, or null when that slot has none.
        /// </summary>
        private Animation2D[] m_letter_fades;
        /// <summary>
        /// Seconds left before completion is reported; above zero only between a solving swap and
        /// the end of that countdown.
        /// </summary>
        private float m_completed_timer;

        public Left_puzzle(Game game, Area room)
            : base(game, room)
        {
            m_name = "Left_puzzle";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path                                
                                 + "Left_puzzle/zoom_blackboard")));
            // Navigation is off and the HUD is put in its cancel state; the back trigger made in
            // Setup is the way out.
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.CANCEL;
            m_compass_dir = 0.0f;

            m_font = m_room.m_CL.LoadFont("Fonts/SpriteFont2");
            
            m_letter_textures = new Texture2D[7];
            m_letter_textures[0] = m_room.m_CL.LoadTexture(room.m_content_path
                                     + "Left_puzzle/letter_e");
            m_letter_textures[1] = m_room.m_CL.LoadTexture(room.m_content_path
                                     + "Left_puzzle/letter_s");
            m_letter_textures[2] = m_room.m_CL.LoadTexture(room.m_content_path
                                     + "Left_puzzle/letter_a");
            m_letter_textures[3] = m_room.m_CL.LoadTexture(room.m_content_path
                                     + "Left_puzzle/letter_c");
            m_letter_textures[4] = m_room.m_CL.LoadTexture(room.m_content_path
                                     + "Left_puzzle/letter_l");
            m_letter_textures[5] = m_room.m_CL.LoadTexture(room.m_content_path
                                     + "Left_puzzle/letter_e2");
            m_letter_textures[6] = m_room.m_CL.LoadTexture(room.m_content_path
                                     + "Left_puzzle/letter_h");

            // Identity order: slot i starts by showing texture i, which does not satisfy
            // CheckPositions.
            m_letters = new int[7];
            m_letters[0] = 0;
            m_letters[1] = 1;
            m_letters[2] = 2;
            m_letters[3] = 3;
            m_letters[4] = 4;
            m_letters[5] = 5;
            m_letters[6] = 6;

            m_letter_fades = new Animation2D[7];
            m_letter_fades[0] = null;
            m_letter_fades[1] = null;
            m_letter_fades[2] = null;
            m_letter_fades[3] = null;
            m_letter_fades[4] = null;
            m_letter_fades[5] = null;
            m_letter_fades[6] = null;

            m_sound = room.m_CL.LoadSound(room.m_content_path
                                     + "Sound/baby1");
            m_sound2 = room.m_CL.LoadSound("World/Cabin/Floor1/Room5/Sound/drop");
        }




        /////////////
        // Methods //
        /////////////

        public override void Clear()
        {
            // Releases everything this view holds before base.Clear runs; afterwards the arrays
            // are null, so Update, Draw or a reset event would fail on them.
            m_sound = null;
            m_sound2 = null;

            Array.Clear(m_letter_positions, 0, m_letter_positions.Length);
            m_letter_positions = null;
            for (int l = 0; l < m_letter_textures.Length; l++)
            {
                if (m_letter_textures[l] != null)
                {
                    // Each letter texture is disposed here, not just dropped.
                    m_letter_textures[l].Dispose();
                    m_letter_textures[l] = null;
                }
            }
            m_letter_textures = null;
            m_letters = null;
            for (int l = 0; l < m_letter_fades.Length; l++)
            {
                if (m_letter_fades[l] != null)
                {
                    // Fades are cleared through their own Clear before the references are
                    // released.
                    m_letter_fades[l].Clear();
                    m_letter_fades[l] = null;
                }
            }
            m_letter_fades = null;
            m_font = null;

            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();
            // Stores View_1 as the current view in the game data, turns the inventory off and
            // drops any pending completion countdown.
            m_game.m_game_data.m_view = "View_1";
            m_game.m_inventory_enabled = false;
            m_completed_timer = 0.0f;
        }

        public override void Setup()
        {
            // The back trigger returns to View_1 with a fade to black. Update enables it only when
            // no prompt is open, and the completion branch fires it directly.
            m_back_trigger
                = new ViewTrigger(m_game, this, m_room.GetView("View_1"),
                  ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_camera_rotation = new Vector2(0.047001f, -1.684757f);

            // Slots sit on one row at y = 304, 126 to 134 pixels apart, so the 120-pixel fade
            // squares drawn at these positions leave gaps of 6 to 14 pixels.
            m_letter_positions[0] = new Vector2(196, 304);
            m_letter_positions[1] = new Vector2(330, 304);
            m_letter_positions[2] = new Vector2(462, 304);
            m_letter_positions[3] = new Vector2(594, 304);
            m_letter_positions[4] = new Vector2(720, 304);
            m_letter_positions[5] = new Vector2(854, 304);
            m_letter_positions[6] = new Vector2(984, 304);

            CursorTrigger trigger;

            // The first two numbers of each trigger rectangle are half the matching draw position
            // (98 * 2 = 196, 152 * 2 = 304). Trigger N raises Letter_N, which maps to slot N - 1.
            trigger = new CursorTrigger(m_game, new Rectangle(98, 152, 154, 208),
                    "Floor2.Babyroom.Left_puzzle.Letter_1",
                    Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
            trigger = new CursorTrigger(m_game, new Rectangle(165, 152, 221, 208),
                    "Floor2.Babyroom.Left_puzzle.Letter_2",
                    Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
            trigger = new CursorTrigger(m_game, new Rectangle(231, 152, 287, 208),
                    "Floor2.Babyroom.Left_puzzle.Letter_3",
                    Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
            trigger = new CursorTrigger(m_game, new Rectangle(297, 152, 352, 208),
                    "Floor2.Babyroom.Left_puzzle.Letter_4",
                    Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
            trigger = new CursorTrigger(m_game, new Rectangle(360, 152, 417, 208),
                    "Floor2.Babyroom.Left_puzzle.Letter_5",
                    Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
            trigger = new CursorTrigger(m_game, new Rectangle(427, 152, 482, 208),
                    "Floor2.Babyroom.Left_puzzle.Letter_6",
                    Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
            trigger = new CursorTrigger(m_game, new Rectangle(492, 152, 548, 208),
                    "Floor2.Babyroom.Left_puzzle.Letter_7",
                    Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                // Puts the puzzle back in its starting state: timer off, textures loaded again,
                // identity order restored and all fades dropped.
                case "Floor2.Babyroom.Left_puzzle.onReset":
                    m_completed_timer = 0.0f;
                    m_letter_textures[0] = m_room.m_CL.LoadTexture(m_room.m_content_path
                                             + "Left_puzzle/letter_e");
                    m_letter_textures[1] = m_room.m_CL.LoadTexture(m_room.m_content_path
                                             + "Left_puzzle/letter_s");
                    m_letter_textures[2] = m_room.m_CL.LoadTexture(m_room.m_content_path
                                             + "Left_puzzle/letter_a");
                    m_letter_textures[3] = m_room.m_CL.LoadTexture(m_room.m_content_path
                                             + "Left_puzzle/letter_c");
                    m_letter_textures[4] = m_room.m_CL.LoadTexture(m_room.m_content_path
                                             + "Left_puzzle/letter_l");
                    m_letter_textures[5] = m_room.m_CL.LoadTexture(m_room.m_content_path
                                             + "Left_puzzle/letter_e2");
                    m_letter_textures[6] = m_room.m_CL.LoadTexture(m_room.m_content_path
                                             + "Left_puzzle/letter_h");
                    m_letters[0] = 0;
                    m_letters[1] = 1;
                    m_letters[2] = 2;
                    m_letters[3] = 3;
                    m_letters[4] = 4;
                    m_letters[5] = 5;
                    m_letters[6] = 6;
                    // Only a swap creates a fade, so after this loop the array is all null until
                    // the next move.
                    for (int l = 0; l < m_letter_fades.Length; l++)
                    {
                        if (m_letter_fades[l] != null)
                        {
                            m_letter_fades[l].Clear();
                            m_letter_fades[l] = null;
                        }
                    }
                    break;
                case "Floor2.Babyroom.Left_puzzle.Letter_1":
                    // Letter events are one-based while onLetter takes the zero-based slot, so
                    // Letter_1 selects slot 0.
                    Console.WriteLine("Letter_1");
                    onLetter(0);
                    break;
                case "Floor2.Babyroom.Left_puzzle.Letter_2":
                    Console.WriteLine("Letter_2");
                    onLetter(1);
                    break;
                case "Floor2.Babyroom.Left_puzzle.Letter_3":
                    Console.WriteLine("Letter_3");
                    onLetter(2);
                    break;
                case "Floor2.Babyroom.Left_puzzle.Letter_4":
                    Console.WriteLine("Letter_4");
                    onLetter(3);
                    break;
                case "Floor2.Babyroom.Left_puzzle.Letter_5":
                    Console.WriteLine("Letter_5");
                    onLetter(4);
                    break;
                case "Floor2.Babyroom.Left_puzzle.Letter_6":
                    Console.WriteLine("Letter_6");
                    onLetter(5);
                    break;
                case "Floor2.Babyroom.Left_puzzle.Letter_7":
                    Console.WriteLine("Letter_7");
                    onLetter(6);
                    break;
            }
            // The base view sees every event, including those handled above.
            base.HandleEvent(s_event);
        }

        /// <summary>
        /// Opens the move prompt for a slot. Cursor display and updates and the HUD are turned off
        /// so the arrow keys and A drive the prompt, and the highlight starts on ABORT.
        /// </summary>
        private void onLetter(int letter)
        {
            m_ask_move = true;
            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
            m_move_state = MOVE_STATE.ABORT;
            m_selected_letter = letter;
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Input is polled directly each frame rather than through the cursor.
            KeyboardState keyState = Keyboard.GetState();
            GamePadState gamepadState = GamePad.GetState(Game.PLAYER_INDEX);

            // Update animations
            for (int l = 0; l < m_letter_fades.Length; l++)
            {
                // Fades advance every frame, even during the prompt or the completion countdown.
                if (m_letter_fades[l] != null)
                {
                    m_letter_fades[l].Update(elapsed);
                }
            }

            // While the countdown runs, the prompt branch is skipped, so no more moves can be made
            // after a solving swap.
            if(m_completed_timer > 0.0f)
            {
                m_completed_timer -= (float)elapsed.TotalSeconds;
                if(m_completed_timer <= 0.0f)
                {
                    Console.WriteLine("Puzzle completed!");
                    // The completion flag is stored in game data and broadcast as an event before
                    // the sounds play and the view is left. This branch runs once, because the
                    // timer then stays at or below zero until CheckPositions arms it again.
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.Left_puzzle.Completed", "1");
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.Left_puzzle.Completed");
                    m_game.PlaySound(m_sound, 0.75f, -1.0f, 0.5f);
                    // The drop sound is played twice, and the two calls differ only in the last
                    // argument (1.0 and -1.0).
                    m_game.PlaySound(m_sound2, 1.0f, -1.0f, 1.0f);
                    m_game.PlaySound(m_sound2, 1.0f, -1.0f, -1.0f);
                    // The back trigger is forced on and fired with a fade speed of 0.5, taking the
                    // player back to View_1.
                    m_back_trigger.m_enabled = true;
                    m_back_trigger.m_fade_to_black_speed = 0.5f;
                    m_game.ActivateTrigger(m_back_trigger);
                }
            }
            else if (m_ask_move)
            {
                // While the prompt is open, the back trigger and general game input are off, so
                // only the keys read below act.
                m_back_trigger.m_enabled = false;
                m_game.m_input_enabled = false;

                // MOVE LEFT
                if (gamepadState.DPad.Left == ButtonState.Pressed
                    || gamepadState.ThumbSticks.Left.X <= -0.2f
                    || keyState.IsKeyDown(Keys.Left))
                {
                    // Edge detection through the shared m_d_left_pressed flag: holding the key
                    // moves one step per press, and the flag clears only on a frame where left is
                    // not held.
                    if (m_game.m_d_left_pressed == false)
                    {
                        m_game.m_d_left_pressed = true;

                        // Away from the left end the highlight may reach MOVE_LEFT. For example,
                        // from ABORT (1) one press gives MOVE_LEFT (0), and a further press does
                        // nothing.
                        if (m_selected_letter > 0)
                        {
                            if (m_move_state > 0)
                            {
                                m_move_state--;
                            }
                        }
                        else
                        {
                            // At slot 0 a left move is impossible, so the highlight can only come
                            // back from MOVE_RIGHT to ABORT and never goes below it.
                            if (m_move_state != MOVE_STATE.ABORT)
                            {
                                m_move_state--;
                            }
                        }
                    }
                }
                else
                {
                    m_game.m_d_left_pressed = false;
                }

                // MOVE RIGHT
                if (gamepadState.DPad.Right == ButtonState.Pressed
                    || gamepadState.ThumbSticks.Left.X >= 0.2f
                    || keyState.IsKeyDown(Keys.Right))
                {
                    if (m_game.m_d_right_pressed == false)
                    {
                        m_game.m_d_right_pressed = true;

                        // Mirror of the left case: MOVE_RIGHT is reachable only when a slot exists
                        // to the right, and at slot 6 the highlight stops at ABORT.
                        if (m_selected_letter < 6)
                        {
                            if (m_move_state < MOVE_STATE.MOVE_RIGHT)
                            {
                                m_move_state++;
                            }
                        }
                        else
                        {
                            if (m_move_state != MOVE_STATE.ABORT)
                            {
                                m_move_state++;
                            }
                        }
                    }
                }
                else
                {
                    m_game.m_d_right_pressed = false;
                }

                // SELECT
                if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed
                    || keyState.IsKeyDown(Keys.A))
                {
                    // A press closes the prompt whatever is highlighted and restores input, the
                    // cursor and the HUD's cancel state.
                    if (m_game.m_a_pressed == false)
                    {
                        m_game.m_a_pressed = true;
                        m_ask_move = false;
                        m_game.m_input_enabled = true;
                        m_game.m_show_cursor = true;
                        m_game.m_update_cursor = true;
                        m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;

                        // ABORT only closes the prompt. The two moves swap the selected slot with
                        // its neighbour, and the left/right guards keep both indices inside 0 to
                        // 6.
                        switch (m_move_state)
                        {
                            case MOVE_STATE.ABORT:
                            break;

                            case MOVE_STATE.MOVE_RIGHT:
                            // Fades still attached to the two slots are cleared first so they can
                            // be replaced.
                            if (m_letter_fades[m_selected_letter] != null)
                            {
                                m_letter_fades[m_selected_letter].Clear();
                                m_letter_fades[m_selected_letter] = null;
                            }
                            if (m_letter_fades[m_selected_letter + 1] != null)
                            {
                                m_letter_fades[m_selected_letter + 1].Clear();
                                m_letter_fades[m_selected_letter + 1] = null;
                            }
                            // exchange selected letter with the letter on the right
                            int t1 = m_letters[m_selected_letter];
                            int t2 = m_letters[m_selected_letter + 1];
                            // Swaps the texture indices of the two slots. For example, with
                            // m_letters = [0,1,2,3,...] and slot 2 selected, slots 2 and 3 become
                            // 3 and 2.
                            m_letters[m_selected_letter] = t2;
                            m_letters[m_selected_letter + 1] = t1;

                            // Each slot's new fade is built from the texture that was in that slot
                            // before the swap, which after the exchange sits in the other slot's
                            // entry.
                            m_letter_fades[m_selected_letter]
                                = new AlphaAnimation(m_game, 25, false,
                                                     m_letter_textures[
                                                     m_letters[m_selected_letter + 1]]);
                            m_letter_fades[m_selected_letter].Play();

                            m_letter_fades[m_selected_letter + 1]
                                = new AlphaAnimation(m_game, 25, false,
                                                     m_letter_textures[
                                                     m_letters[m_selected_letter]]);
                            m_letter_fades[m_selected_letter + 1].Play();

                            // The order is checked after every confirmed move, so the solving swap
                            // is the one that arms the countdown.
                            CheckPositions();
                            break;

                            case MOVE_STATE.MOVE_LEFT:
                            // Same as MOVE_RIGHT, using the left neighbour at slot - 1.
                            if (m_letter_fades[m_selected_letter] != null)
                            {
                                m_letter_fades[m_selected_letter].Clear();
                                m_letter_fades[m_selected_letter] = null;
                            }
                            if (m_letter_fades[m_selected_letter - 1] != null)
                            {
                                m_letter_fades[m_selected_letter - 1].Clear();
                                m_letter_fades[m_selected_letter - 1] = null;
                            }
                            // exchange selected letter with the letter on the left
                            int t3 = m_letters[m_selected_letter];
                            int t4 = m_letters[m_selected_letter - 1];
                            m_letters[m_selected_letter] = t4;
                            m_letters[m_selected_letter - 1] = t3;

                            m_letter_fades[m_selected_letter]
                                = new AlphaAnimation(m_game, 25, false,
                                                     m_letter_textures[
                                                     m_letters[m_selected_letter - 1]]);
                            m_letter_fades[m_selected_letter].Play();

                            m_letter_fades[m_selected_letter - 1]
                                = new AlphaAnimation(m_game, 25, false,
                                                     m_letter_textures[
                                                     m_letters[m_selected_letter]]);
                            m_letter_fades[m_selected_letter - 1].Play();
                            CheckPositions();
                            break;
                        }
                    }
                }
                else
                {
                    // Releasing A lets the next press select again.
                    m_game.m_a_pressed = false;
                }
            }
            else
            {
                // With no prompt open, the back trigger is usable again.
                m_back_trigger.m_enabled = true;
            }
        }

        /// <summary>
        /// Accepts one order only, slot by slot textures 3, 6, 0 or 5, 4, 1, 0 or 5, 2. Textures 0
        /// and 5 are interchangeable, so both placements of that pair count. On success the
        /// countdown is set to one second, the cursor is hidden and the HUD fades out.
        /// </summary>
        private void CheckPositions()
        {
            if (m_letters[0] == 3 && m_letters[1] == 6)
            {
                if (m_letters[2] == 0 || m_letters[2] == 5)
                {
                    if (m_letters[3] == 4 && m_letters[4] == 1)
                    {
                        if (m_letters[5] == 0 || m_letters[5] == 5)
                        {
                            if (m_letters[6] == 2)
                            {
                                m_completed_timer = 1.0f;
                                m_game.m_show_cursor = false;
                                m_game.m_hud.FadeOut();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the scene through base, then every tile at its slot at 2x scale, then any playing
        /// fades over their slots, then the prompt labels when the prompt is open.
        /// </summary>
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // Letters
            for (int l = 0; l < m_letter_textures.Length; l++)
            {
                // Letter
                SB.Draw(m_letter_textures[m_letters[l]],
                                    m_letter_positions[l], null,
                                    Color.White, 0.0f,
                                    Vector2.Zero, 2.0f,
                                    SpriteEffects.None, 0.0f);
            }
            SB.End();

            // Letter fades
            for (int l = 0; l < m_letter_fades.Length; l++)
            {
                if (m_letter_fades[l] != null)
                {
                    // Only playing fades are drawn; a fade that is not playing stays in the array
                    // but shows nothing.
                    if (m_letter_fades[l].m_state == Animation2D.ANIM_STATE.ANIM_STATE_PLAYING)
                    {
                        // A 60x60 source drawn into a 120x120 destination matches the 2x scale
                        // used for the tiles.
                        m_letter_fades[l].Draw(SB, new Rectangle((int)m_letter_positions[l].X,
                                                                 (int)m_letter_positions[l].Y,
                                                                 120,
                                                                 120),
                                               new Rectangle(0, 0, 60, 60), Color.White);
                    }
                }
            }

            if (m_ask_move)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                string s_l = "Move Left";
                string s_a = "Abort";
                string s_r = "Move Right";
                Vector2 s_l_s = m_font.MeasureString(s_l);
                Vector2 s_a_s = m_font.MeasureString(s_a);
                Vector2 s_r_s = m_font.MeasureString(s_r);
                float s_space = 20;
                // The three labels and their two 20-pixel gaps are centred across the view, with
                // their bottom edge at TS_AREA.Bottom. For example, labels 100, 60 and 110 wide
                // give a 310-wide row starting at (width - 310) / 2.
                Vector2 pos = new Vector2((Game.VIEW_RECT.Width
                                          - (s_l_s.X + s_space + s_a_s.X + s_space
                                            + s_r_s.X)) / 2.0f,
                                          Game.TS_AREA.Bottom - s_l_s.Y);
                // Red marks the highlighted choice, white an available one, and dim gray a move
                // blocked at the row's end.
                if (m_move_state == MOVE_STATE.MOVE_LEFT)
                {
                    SB.DrawString(m_font, s_l, pos, Color.Red);
                }
                else if (m_selected_letter != 0)
                {
                    SB.DrawString(m_font, s_l, pos, Color.White);
                }
                else
                {
                    SB.DrawString(m_font, s_l, pos, Color.DimGray);
                }

                // Advances past the drawn label and one gap.
                pos.X += s_l_s.X + s_space;

                if (m_move_state == MOVE_STATE.ABORT)
                {
                    SB.DrawString(m_font, s_a, pos, Color.Red);
                }
                else
                {
                    SB.DrawString(m_font, s_a, pos, Color.White);
                }

                pos.X += s_a_s.X + s_space;

                if (m_move_state == MOVE_STATE.MOVE_RIGHT)
                {
                    SB.DrawString(m_font, s_r, pos, Color.Red);
                }
                else if (m_selected_letter != 6)
                {
                    SB.DrawString(m_font, s_r, pos, Color.White);
                }
                else
                {
                    SB.DrawString(m_font, s_r, pos, Color.DimGray);
                }

                // Ends the batch opened for the prompt.
                SB.End();
            }
        }
    }
}
