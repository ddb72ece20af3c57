/*
 * A three-wheel combination lock screen. The constructor loads sounds, arrow and digit textures
 * and sets each wheel's starting digit and position; Reset arms the puzzle and Setup adds the back
 * and briefcase triggers. While armed, Update polls keyboard and gamepad each frame: up and down
 * cycle the selected wheel's digit, left and right move the selection, and B leaves through the
 * back trigger. Each digit or wheel change goes through UpdateLockNumbers, which refreshes the
 * digit textures and, on 4-2-3, disarms the puzzle, records the briefcase as unlocked and fires
 * the briefcase trigger. Draw shows the digits and, while armed, arrows around the selected wheel.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Cabin.Floor1.Room4
{
    class Front_lock : View
    {
        /// <summary>
        /// A value type held in an array, so m_lock_numbers[i].m_number-- edits the stored element
        /// in place; copying an element to a local first would change only the copy.
        /// </summary>
        struct LockNumber
        {
            public Texture2D m_texture;
            public int m_number;
            public Vector2 m_pos;
        }

        private SoundEffect m_tick_sound;
        private SoundEffect m_open_sound;
        private Texture2D m_arrow;
        private Texture2D m_arrow_green;
        private Texture2D m_up_arrow;
        private Texture2D m_down_arrow;
        private RenderTarget2D m_RT = null;
        /// <summary>
        /// Digit textures indexed by digit, 0 to 9; m_number is used directly as an index into this
        /// list, so it must stay within that range.
        /// </summary>
        private List<Texture2D> m_lock_textures = new List<Texture2D>(10);
        private LockNumber[] m_lock_numbers;

        /// <summary>
        /// Selected wheel, 0 to 2; left and right wrap it around.
        /// </summary>
        private int m_current_lock_index = 0;

        /// <summary>
        /// True from Reset until the combination is solved or the cancel event arrives; gates input
        /// handling in Update and the arrows in Draw.
        /// </summary>
        private bool m_update_puzzle = false;

        public Front_lock(Game game, Area room)
            : base(game, room)
        {
            m_name = "Front_lock";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Lock/bg")));

            m_tick_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/solmeno_combinationlock_sound");
            m_open_sound = m_room.m_CL.LoadSound("Sound/locker_open");

            m_arrow = m_room.m_CL.LoadTexture("Inventory/arrow");
            m_arrow_green = m_room.m_CL.LoadTexture("Inventory/arrow_green");

            // Both arrows start as the plain texture; Update swaps one to the green texture while
            // its direction is held. They alias m_arrow and m_arrow_green, which is why Clear only
            // nulls them.
            m_up_arrow = m_arrow;
            m_down_arrow = m_arrow;

            for (int i = 0; i < 10; i++ )
            {
                m_lock_textures.Add(m_room.m_CL.LoadTexture(m_room.m_content_path + "Lock/" + i));
            }

            // Starting combination 7-4-8, all at y 280, with x 434, 588 and 744; Draw uses the
            // same x values to place each wheel's arrows.
            m_lock_numbers = new LockNumber[3];
            m_lock_numbers[0].m_number = 7;
            m_lock_numbers[0].m_pos.X = (434);
            m_lock_numbers[0].m_pos.Y = (280);

            m_lock_numbers[1].m_number = 4;
            m_lock_numbers[1].m_pos.X = (588);
            m_lock_numbers[1].m_pos.Y = (280);

            m_lock_numbers[2].m_number = 8;
            m_lock_numbers[2].m_pos.X = (744);
            m_lock_numbers[2].m_pos.Y = (280);

            // Fills each wheel's texture before the first Draw. The starting digits must not
            // already read 4-2-3, because this runs before Setup has added the briefcase trigger
            // that a match activates.
            UpdateLockNumbers();

            m_enable_navigator = false;

            //Temp fix so you can't open the text log while you're doing this puzzle
            m_hud_state = HUD.HUD_STATE.CANCEL;
        }

        public override void Clear() 
        {
            // The two sounds are released by nulling only; the textures below are disposed.
            m_tick_sound = null;
            m_open_sound = null;
            m_lock_numbers = null;

            for (int i = 0; i < m_lock_textures.Count; i++ )
            {
                if (m_lock_textures[i] != null)
                {
                    m_lock_textures[i].Dispose();
                    m_lock_textures[i] = null;
                }
            }

            m_lock_textures.Clear();
            m_lock_textures = null;

            // Only nulled, since they point at m_arrow or m_arrow_green, which are disposed just
            // below; disposing through them too would dispose the same texture twice.
            m_up_arrow = null;
            m_down_arrow = null;

            if (m_arrow != null)
            {
                m_arrow.Dispose();
                m_arrow = null;
            }

            if (m_arrow_green != null)
            {
                m_arrow_green.Dispose();
                m_arrow_green = null;
            }

            if (m_RT != null)
            {
                m_RT.Dispose();
                m_RT = null;
            }

            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();

            // Turns off the game's general input, inventory and cursor, leaving the lock's own
            // polling in Update as the only input while it is shown.
            m_game.m_input_enabled = false;
            m_game.m_inventory_enabled = false;
            m_game.m_show_cursor = false;

            // Game data records View_1 as the current view rather than this lock view.
            m_game.m_game_data.m_view = "View_1";

            // Arms the puzzle; Update returns early and Draw skips the arrows until this is set.
            m_update_puzzle = true;
        }

        public override void Setup() 
        {
            // Leaving goes back to View_1 with a fade. Its m_event is the cancel case in
            // HandleEvent that disarms the puzzle, and the camera is given a fixed rotation on
            // arrival.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_event = "Room4.Front_lock.Cancel";

            m_back_trigger.m_camera_rotation.X = 0.509557f;
            m_back_trigger.m_camera_rotation.Y = 0.178319f;

            ViewTrigger briefcase_view_trigger = new ViewTrigger(m_game, this, m_room.GetView("Briefcase_open"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            briefcase_view_trigger.m_sound = m_open_sound;
            briefcase_view_trigger.m_sound_pitch = 0.5f;
            briefcase_view_trigger.m_fade_to_black_speed = 1.0f;
            // Must stay the first entry in m_triggers, because UpdateLockNumbers activates
            // m_triggers[0] when the code is right. It plays the open sound at pitch 0.5 during
            // the fade.
            m_triggers.Add(briefcase_view_trigger);
        }

        private void UpdateLockNumbers()
        {
            for (int i = 0; i < m_lock_numbers.Length; i++)
            {
                // Each wheel shows the texture for its current digit; for example, a wheel at 7
                // draws m_lock_textures[7].
                m_lock_numbers[i].m_texture = m_lock_textures[m_lock_numbers[i].m_number];
            }

            if (m_lock_numbers[0].m_number == 4
                && m_lock_numbers[1].m_number == 2
                && m_lock_numbers[2].m_number == 3)
            {
                // Disarms first so no further input is read, then stores the unlocked flag,
                // announces it game-wide and fades into the open briefcase view.
                m_update_puzzle = false;

                m_game.m_game_data.SetState("Cabin.Floor1.Room4.BriefcaseUnlocked", "1");
                m_game.HandleEvent("Cabin.Floor1.Room4.BriefcaseUnlocked");

                m_game.ActivateTrigger(m_triggers[0]);
            }

        }

        public override void HandleEvent(string s_event) 
        {
            switch (s_event)
            {
                // The back trigger's m_event; disarms the puzzle.
                case "Room4.Front_lock.Cancel":
                    {
                        m_update_puzzle = false;
                        break;
                    }
            }

            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed) 
        {
            base.Update(elapsed);

            // Nothing below runs unless armed, so after solving or cancelling the held-key flags
            // are no longer updated here.
            if (!m_update_puzzle) 
            {
                return;
            }

            // Reapplied every frame while armed, so these stay off even if something else sets
            // them between frames.
            m_game.m_input_enabled = false;
            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;

            KeyboardState ks = Keyboard.GetState();
            GamePadState gs = GamePad.GetState(Game.PLAYER_INDEX);

            // B works as a one-shot press: the game-wide m_b_pressed flag blocks repeats until B
            // is released, and each direction below uses the same pattern with its own flag.
            if (gs.Buttons.B == ButtonState.Pressed || ks.IsKeyDown(Keys.B))
            {
                if (m_game.m_b_pressed == false)
                {
                    m_game.m_b_pressed = true;

                    m_game.ActivateTrigger(m_back_trigger);
                }
            }
            else
            {
                m_game.m_b_pressed = false;
            }

            // Down.
            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Down == ButtonState.Pressed
                || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y <= -0.2f
                || ks.IsKeyDown(Keys.Down))
            {
                // The down arrow stays green for as long as down is held, not just on the first
                // frame; a stick tilt of 0.2 or more counts as held.
                m_down_arrow = m_arrow_green;
                if (m_game.m_d_down_pressed == false)
                {
                    m_game.PlaySound(m_tick_sound, 0.2f);

                    m_game.m_d_down_pressed = true;

                    // Wraps below zero: 0 becomes -1 and is reset to 9. The tick plays only for
                    // digit changes, not for moving between wheels.
                    m_lock_numbers[m_current_lock_index].m_number--;

                    if (m_lock_numbers[m_current_lock_index].m_number < 0)
                        m_lock_numbers[m_current_lock_index].m_number = 9;

                    UpdateLockNumbers();
                }
            }
            else
            {
                m_down_arrow = m_arrow;
                m_game.m_d_down_pressed = false;
            }

            // Up.
            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Up == ButtonState.Pressed
                || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y >= 0.2f
                || ks.IsKeyDown(Keys.Up))
            {
                m_up_arrow = m_arrow_green;
                if (m_game.m_d_up_pressed == false)
                {
                    m_game.PlaySound(m_tick_sound, 0.2f);

                    m_game.m_d_up_pressed = true;

                    // Wraps above nine: 9 becomes 10 and is reset to 0.
                    m_lock_numbers[m_current_lock_index].m_number++;

                    if (m_lock_numbers[m_current_lock_index].m_number > 9)
                        m_lock_numbers[m_current_lock_index].m_number = 0;

                    UpdateLockNumbers();
                }
            }
            else
            {
                m_up_arrow = m_arrow;
                m_game.m_d_up_pressed = false;
            }

            // Left.
            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Left == ButtonState.Pressed
                || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.2f
                || ks.IsKeyDown(Keys.Left))
            {
                if (m_game.m_d_left_pressed == false)
                {
                    m_game.m_d_left_pressed = true;

                    // Wraps to the last wheel: from 0, index -1 becomes 2; right wraps 2 back to
                    // 0.
                    m_current_lock_index--;

                    if (m_current_lock_index < 0)
                        m_current_lock_index = 2;

                    UpdateLockNumbers();
                }
            }
            else
            {
                m_game.m_d_left_pressed = false;
            }

            // Right.
            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed
                || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.2f
                || ks.IsKeyDown(Keys.Right))
            {
                if (m_game.m_d_right_pressed == false)
                {
                    m_game.m_d_right_pressed = true;

                    m_current_lock_index++;

                    if (m_current_lock_index > 2)
                        m_current_lock_index = 0;

                    UpdateLockNumbers();
                }
            }
            else
            {
                m_game.m_d_right_pressed = false;
            }
        }

        public override void Draw(SpriteBatch SB) 
        {
            base.Draw(SB);

            // Digits are drawn at twice their texture size, from their top-left at each wheel's
            // position.
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            for (int i = 0; i < m_lock_numbers.Length; i++ )
            {
                SB.Draw(m_lock_numbers[i].m_texture,
                        m_lock_numbers[i].m_pos,
                        null,
                        Color.White,
                        0,
                        Vector2.Zero,
                        2,
                        SpriteEffects.None,
                        0);
            }

            // Arrows appear only while armed, around the selected wheel; the three cases differ
            // only in the wheel's x value.
            if (m_update_puzzle)
            {
                switch (m_current_lock_index)
                {
                    case 0:
                        {
                            // Rotation is 90° about the rectangle's top-left, which swings the
                            // sprite left by its height, so adding Height to x brings it back to
                            // start 13 pixels right of the wheel's x. The up arrow ends 40 pixels
                            // above y 280 and is mirrored horizontally before rotating, unlike the
                            // down arrow.
                            SB.Draw(m_up_arrow,
                                    new Rectangle(434 + m_up_arrow.Height + 13,
                                        280 - m_up_arrow.Width - 40,
                                        m_arrow.Width,
                                        m_arrow.Height),
                                    null,
                                    Color.White,
                                    MathHelper.ToRadians(90),
                                    Vector2.Zero,
                                    SpriteEffects.FlipHorizontally,
                                    0);

                            // The down arrow uses the same x; its top edge sits at 500 plus the
                            // arrow's width, below the digits.
                            SB.Draw(m_down_arrow,
                                    new Rectangle(434 + m_down_arrow.Height + 13,
                                        470 + m_down_arrow.Width + 30,
                                        m_arrow.Width,
                                        m_arrow.Height),
                                    null,
                                    Color.White,
                                    MathHelper.ToRadians(90),
                                    Vector2.Zero,
                                    SpriteEffects.None,
                                    0);
                        }
                        break;

                    case 1:
                        {
                            SB.Draw(m_up_arrow,
                                    new Rectangle(588 + m_up_arrow.Height + 13,
                                        280 - m_up_arrow.Width - 40,
                                        m_arrow.Width,
                                        m_arrow.Height),
                                    null,
                                    Color.White,
                                    MathHelper.ToRadians(90),
                                    Vector2.Zero,
                                    SpriteEffects.FlipHorizontally,
                                    0);

                            SB.Draw(m_down_arrow,
                                    new Rectangle(588 + m_down_arrow.Height + 13,
                                        470 + m_down_arrow.Width + 30,
                                        m_arrow.Width,
                                        m_arrow.Height),
                                    null,
                                    Color.White,
                                    MathHelper.ToRadians(90),
                                    Vector2.Zero,
                                    SpriteEffects.None,
                                    0);
                        }
                        break;

                    case 2:
                        {
                            SB.Draw(m_up_arrow,
                                    new Rectangle(744 + m_up_arrow.Height + 13,
                                        280 - m_up_arrow.Width - 40,
                                        m_arrow.Width,
                                        m_arrow.Height),
                                    null,
                                    Color.White,
                                    MathHelper.ToRadians(90),
                                    Vector2.Zero,
                                    SpriteEffects.FlipHorizontally,
                                    0);

                            SB.Draw(m_down_arrow,
                                    new Rectangle(744 + m_down_arrow.Height + 13,
                                        470 + m_down_arrow.Width + 30,
                                        m_arrow.Width,
                                        m_arrow.Height),
                                    null,
                                    Color.White,
                                    MathHelper.ToRadians(90),
                                    Vector2.Zero,
                                    SpriteEffects.None,
                                    0);
                        }
                        break;
                }
            }

            SB.End();
        }
    }
}
