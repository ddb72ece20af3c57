/*
 * Runs a plate-alignment puzzle view: five plate textures stacked over a background each carry an
 * angle, and turning a chosen plate by a pi/4 step also turns one linked plate. Update drives a
 * small state machine: pick a plate with left/right, press A to enter turn mode, push left/right
 * to animate a step, and press A or B to go back. Every frame it counts plates within 0.05 rad of
 * zero; when all five are, it snaps them to zero and marks the puzzle done. The next Update raises
 * the box-open event and fires the first trigger made in Setup, while Draw stacks the plates,
 * brightens the selected one and shows control hints.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using SGSXML;

namespace Game.World.Cabin.Floor2.Hallway
    {
        class Puzzle1 : View
        {
            /// <summary>
            /// Modes of Update: SELECT_PLATE moves the cursor between plates, ROTATE_PLATE waits
            /// for a turn direction, the two ROTATING states animate one step, and COMPLETED hands
            /// off to the opened box.
            /// </summary>
            enum PUZZLE_STATE
            {
                SELECT_PLATE,
                ROTATE_PLATE,
                ROTATING_PLATE_LEFT,
                ROTATING_PLATE_RIGHT,
                COMPLETED
            }
            /// <summary>
            /// Number of turn steps started since Reset; a solve in ten or fewer unlocks the extras
            /// bonus.
            /// </summary>
            int m_counter = 0;

            /// <summary>
            /// One layer of the puzzle; its angle is changed only through the RotatePlateN methods
            /// and the snapping in Update.
            /// </summary>
            class Plate
            {
                public Texture2D m_texture;
                /// <summary>
                /// Angle in radians, wrapped into 0..2pi after each finished step.
                /// </summary>
                public float m_rotation;

                Vector2 m_origin;
                Vector2 m_pos;

                public Plate(Texture2D texture)
                {
                    m_texture = texture;
                    // Texture point that stays fixed while rotating; with m_pos and the scale of 2
                    // used in Draw it lands on screen point (640,360).
                    m_origin = new Vector2(320, 180);
                    m_pos = new Vector2(640, 360);
                }

                public void Clear()
                {
                    m_texture = null;
                }

                /// <summary>
                /// Draws the plate rotated by m_rotation about its pivot; index picks a small
                /// per-plate nudge to position and pivot, and an index outside 0..4 draws nothing.
                /// It opens and closes its own sprite batch, so it must not be called inside
                /// another Begin/End.
                /// </summary>
                public void Draw(SpriteBatch SB, int index)
                {
                    SB.Begin();

                    switch (index)
                    {
                        case 0:
                            SB.Draw(m_texture, m_pos + new Vector2(-1, -2.5f), null, Color.White, m_rotation, m_origin + new Vector2(-1, 0), 2.0f, SpriteEffects.None, 0.0f);
                            break;

                        case 1:
                            SB.Draw(m_texture, m_pos + new Vector2(-1, -2.5f), null, Color.White, m_rotation, m_origin + new Vector2(0, 0), 2.0f, SpriteEffects.None, 0.0f);
                            break;

                        case 2:
                            SB.Draw(m_texture, m_pos + new Vector2(-1, -2.5f), null, Color.White, m_rotation, m_origin + new Vector2(0.75f, 0.25f), 2.0f, SpriteEffects.None, 0.0f);
                            break;

                        case 3:
                            SB.Draw(m_texture, m_pos + new Vector2(-1, -2.5f), null, Color.White, m_rotation, m_origin + new Vector2(-0.75f, 0.75f), 2.0f, SpriteEffects.None, 0.0f);
                            break;

                        case 4:
                            SB.Draw(m_texture, m_pos + new Vector2(-1.5f, -2), null, Color.White, m_rotation, m_origin + new Vector2(0, 0), 2.0f, SpriteEffects.None, 0.0f);
                            break;
                    }

                    SB.End();
                }

                /// <summary>
                /// Same geometry as Draw, but additive blending with 40 % white adds a glow on top
                /// of the plate already drawn there.
                /// </summary>
                public void DrawSelected(SpriteBatch SB, int index)
                {
                    Color color = Color.White * 0.4f;
                    SB.Begin(SpriteSortMode.Deferred, BlendState.Additive);

                    switch (index)
                    {
                        case 0:
                            SB.Draw(m_texture, m_pos + new Vector2(-1, -2.5f), null, color, m_rotation, m_origin + new Vector2(-1, 0), 2.0f, SpriteEffects.None, 0.0f);
                            break;

                        case 1:
                            SB.Draw(m_texture, m_pos + new Vector2(-1, -2.5f), null, color, m_rotation, m_origin + new Vector2(0, 0), 2.0f, SpriteEffects.None, 0.0f);
                            break;

                        case 2:
                            SB.Draw(m_texture, m_pos + new Vector2(-1, -2.5f), null, color, m_rotation, m_origin + new Vector2(0.75f, 0.25f), 2.0f, SpriteEffects.None, 0.0f);
                            break;

                        case 3:
                            SB.Draw(m_texture, m_pos + new Vector2(-1, -2.5f), null, color, m_rotation, m_origin + new Vector2(-0.75f, 0.75f), 2.0f, SpriteEffects.None, 0.0f);
                            break;

                        case 4:
                            SB.Draw(m_texture, m_pos + new Vector2(-1.5f, -2), null, color, m_rotation, m_origin + new Vector2(0, 0), 2.0f, SpriteEffects.None, 0.0f);
                            break;
                    }

                    SB.End();
                }
            }

            /// <summary>
            /// Always five plates; index order matches the RotatePlateN links and the cursor
            /// positions in Update.
            /// </summary>
            Plate[] m_plates = new Plate[5];
            int m_current_plate;
            /// <summary>
            /// Radians per second; one step of m_rotation_dist = pi/4 (about 0.785 rad) therefore
            /// takes about 0.79 s.
            /// </summary>
            float m_rotation_speed = 1.0f;
            float m_rotation_dist = MathHelper.PiOver4;
            /// <summary>
            /// Target angle of the selected plate for the step in progress, set when the step
            /// starts.
            /// </summary>
            float m_rotation_stop;

            Puzzle1.PUZZLE_STATE m_state;

            /// <summary>
            /// Base volume of the rolling loop, multiplied by the settings volume and 0.1 wherever
            /// it is applied.
            /// </summary>
            float m_sfx_vol = 0.25f;
            SoundEffect m_sfx;
            SoundEffectInstance m_sfx_inst;
            SoundEffect m_open_sound;

            Texture2D m_LS;
            Texture2D m_a_button;

            public Puzzle1(Game game, Area room) : base (game, room)
            {
                m_name = "Puzzle1";

                m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Puzzle1/bg")));

                m_enable_navigator = false;

                m_hud_state = HUD.HUD_STATE.CANCEL;

                // Textures plate1..plate5 fill indices 0..4.
                m_plates[0] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "Puzzle1/plate1"));
                m_plates[1] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "Puzzle1/plate2"));
                m_plates[2] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "Puzzle1/plate3"));
                m_plates[3] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "Puzzle1/plate4"));
                m_plates[4] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "Puzzle1/plate5"));

                // Scrambles from all zero: the linked turns leave plates 0..4 at pi/2, pi/2,
                // 3pi/4, pi/4 and pi. Plate 2, for example, gets +pi/4 from RotatePlate1, +3pi/4
                // from RotatePlate3 and -pi/4 from RotatePlate4.
                RotatePlate1(MathHelper.PiOver4);
                RotatePlate2(MathHelper.PiOver4);
                RotatePlate3(3.0f * MathHelper.PiOver4);
                RotatePlate4(MathHelper.PiOver4);
                RotatePlate5(MathHelper.PiOver4);

                m_LS = m_room.m_CL.LoadTexture("HUD/LS");
                m_a_button = m_room.m_CL.LoadTexture("HUD/a_button");

                m_compass_dir = -1.483296f;

                m_sfx = m_room.m_CL.LoadSound("Sound/roll");
                // One looping instance is reused for every step; Play starts it when a step begins
                // and Stop ends it when the step lands.
                m_sfx_inst = m_sfx.CreateInstance();
                m_sfx_inst.IsLooped = true;
                // With a settings volume of 4 this gives 0.25 * 4 * 0.1 = 0.1; VolumeChanged
                // recomputes the same product. A pitch of -0.5 plays it half an octave low.
                m_sfx_inst.Volume = m_sfx_vol * m_game.m_game_settings.m_sound_volume * 0.1f;
                m_sfx_inst.Pitch = -0.5f;

                m_open_sound = m_room.m_CL.LoadSound("World/Outside/Sound/gnissel");
            }

            public override void Clear()
            {
                m_open_sound = null;

                // The instance is disposed before the effect reference is dropped. Plates are
                // cleared one by one and the array itself set to null, so no method that walks
                // m_plates may run after Clear.
                if (m_sfx_inst != null)
                {
                    m_sfx_inst.Dispose();
                    m_sfx_inst = null;
                }
                m_sfx = null;

                for (int i = 0; i < m_plates.Length; i++)
                {
                    if (m_plates[i] != null)
                    {
                        m_plates[i].Clear();
                        m_plates[i] = null;
                    }
                }
                m_plates = null;

                m_LS = null;
                m_a_button = null;

                base.Clear();
            }

            public override void Setup()
            {
                // Back trigger to View_1; Update disables it in turn mode and enables it again on
                // A or B.
                m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                m_back_trigger.m_camera_rotation = new Vector2(0.15f, 0.0875f);

                // Must stay the first entry in m_triggers: the COMPLETED case in Update activates
                // m_triggers[0] to fade to the opened-box view with the open sound at pitch -1.
                ViewTrigger open = new ViewTrigger(m_game, this, m_room.GetView("Front_box_open"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                open.m_fade_to_black_speed = 1.0f;
                open.m_sound = m_open_sound;
                open.m_sound_pitch = -1.0f;
                m_triggers.Add(open);
            }

            public override void Reset()
            {
                base.Reset();

                // Stores View_1, not this view, as the current view in game data.
                m_game.m_game_data.m_view = "View_1";

                // Selection starts at index 4, the rightmost cursor position (X 640).
                m_current_plate = 4;
                m_state = PUZZLE_STATE.SELECT_PLATE;

                // The cursor is shown but not moved by the game; Update sets its X to the selected
                // plate. Inventory is switched off.
                m_game.m_update_cursor = false;
                m_game.m_show_cursor = true;
                m_game.m_inventory_enabled = false;

                m_counter = 0;
            }

            /// <summary>
            /// Each RotatePlateN turns plate N-1 and one linked plate by the same amount: 1 drags
            /// plate 2, 2 drags 0, 3 drags 4, 5 drags 1, and 4 turns plate 2 the opposite way. The
            /// selected plate is always the first one changed, and Update measures step progress on
            /// it.
            /// </summary>
            void RotatePlate1(float rotation)
            {
                m_plates[0].m_rotation += rotation;
                m_plates[2].m_rotation += rotation;
            }

            void RotatePlate2(float rotation)
            {
                m_plates[1].m_rotation += rotation;
                m_plates[0].m_rotation += rotation;
            }

            void RotatePlate3(float rotation)
            {
                m_plates[2].m_rotation += rotation;
                m_plates[4].m_rotation += rotation;
            }

            /// <summary>
            /// Turns plate 2 against plate 3: +pi/4 here gives plate 3 +pi/4 and plate 2 -pi/4.
            /// </summary>
            void RotatePlate4(float rotation)
            {
                m_plates[3].m_rotation += rotation;
                m_plates[2].m_rotation -= rotation;
            }

            void RotatePlate5(float rotation)
            {
                m_plates[4].m_rotation += rotation;
                m_plates[1].m_rotation += rotation;
            }

            /// <summary>
            /// Routes an angle change to the link method of the selected plate; an index outside
            /// 0..4 changes nothing.
            /// </summary>
            void RotatePlate(float rotation)
            {
                switch (m_current_plate)
                {
                    case 0:
                        RotatePlate1(rotation);
                        break;

                    case 1:
                        RotatePlate2(rotation);
                        break;

                    case 2:
                        RotatePlate3(rotation);
                        break;

                    case 3:
                        RotatePlate4(rotation);
                        break;

                    case 4:
                        RotatePlate5(rotation);
                        break;
                }
            }

            public override void HandleEvent(string s_event)
            {
                switch (s_event)
                {

                    case "Game.Pause":
                        {
                            // Pauses the rolling loop; the ROTATING states call Play again once
                            // they find it paused.
                            m_sfx_inst.Pause();
                            break;
                        }

                    case "VolumeChanged":
                        {
                            m_sfx_inst.Volume = m_sfx_vol * m_game.m_game_settings.m_sound_volume * 0.1f;
                            break;
                        }

                    case "Floor2.Hallway.Puzzle1.onReset":
                        {
                            // Zeroes all plates and replays the constructor's scramble, restoring
                            // the same start angles; m_counter and m_state are left as they are.
                            for (int i = 0; i < m_plates.Length; i++)
                            {
                                m_plates[i].m_rotation = 0;
                            }

                            RotatePlate1(MathHelper.PiOver4);
                            RotatePlate2(MathHelper.PiOver4);
                            RotatePlate3(3.0f * MathHelper.PiOver4);
                            RotatePlate4(MathHelper.PiOver4);
                            RotatePlate5(MathHelper.PiOver4);
                            break;
                        }

                }
                base.HandleEvent(s_event);
            }

            public override bool HandleUseEvent(string s_event)
            {
                return base.HandleUseEvent(s_event);
            }

            public override void Update(TimeSpan elapsed)
            {
                base.Update(elapsed);
                // Keyboard state is read once per frame; gamepad state is polled in each check.
                KeyboardState ks = Keyboard.GetState();

                switch (m_state)
                {
                    case PUZZLE_STATE.COMPLETED:
                        {
                            // Runs on every Update while completed: raises the box-open event and
                            // activates the first trigger, which Setup made the fade to
                            // Front_box_open. Returning here also skips the alignment check below.
                            m_game.HandleEvent("Cabin.Floor2.Hallway.BoxOpen");
                            m_game.ActivateTrigger(m_triggers[0]);
                            return;
                        }

                    case PUZZLE_STATE.SELECT_PLATE:
                        {
                            // Left on the D-pad, a stick push of at least 0.2, or the Left key.
                            // The shared m_left_pressed latch makes one press move the selection
                            // once, wrapping 0 back to 4.
                            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Left == ButtonState.Pressed || 
                                GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.2f || ks.IsKeyDown(Keys.Left))
                            {
                                if (!m_game.m_left_pressed)
                                {
                                    m_game.m_left_pressed = true;

                                    m_current_plate--;
                                    if (m_current_plate < 0)
                                        m_current_plate = 4;
                                }
                            }
                            else 
                                m_game.m_left_pressed = false;

                            // Same for right, wrapping 4 back to 0.
                            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed || 
                                GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.2f || ks.IsKeyDown(Keys.Right))
                            {
                                if (!m_game.m_right_pressed)
                                {
                                    m_game.m_right_pressed = true;

                                    m_current_plate++;
                                    if (m_current_plate > 4)
                                        m_current_plate = 0;
                                }
                            }
                            else 
                                m_game.m_right_pressed = false;

                            // Places the cursor over the selected plate; only X is set.
                            switch (m_current_plate)
                            {
                                case 0:
                                    m_game.m_cursor.m_pos.X = 410;
                                    break;

                                case 1:
                                    m_game.m_cursor.m_pos.X = 470;
                                    break;

                                case 2:
                                    m_game.m_cursor.m_pos.X = 520;
                                    break;

                                case 3:
                                    m_game.m_cursor.m_pos.X = 580;
                                    break;

                                case 4:
                                    m_game.m_cursor.m_pos.X = 640;
                                    break;
                            }

                            // A enters turn mode: the back trigger is disabled, game input
                            // switched off and the cursor hidden. The latch stays set until A is
                            // released, so the same press does not drop straight back out in
                            // ROTATE_PLATE.
                            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || ks.IsKeyDown(Keys.A))
                            {
                                if (!m_game.m_a_pressed)
                                {
                                    m_game.m_a_pressed = true;

                                    m_state = PUZZLE_STATE.ROTATE_PLATE;
                                    m_back_trigger.m_enabled = false;
                                    m_game.m_input_enabled = false;
                                    m_game.m_show_cursor = false;
                                }
                            }
                            else 
                                m_game.m_a_pressed = false;

                            break;
                        }

                    case PUZZLE_STATE.ROTATE_PLATE:
                        {
                            // Turning has no latch: holding a direction starts a new step each
                            // time the previous one lands, and each started step counts toward the
                            // bonus.
                            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Left == ButtonState.Pressed || 
                                GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.2f || ks.IsKeyDown(Keys.Left))
                            {
                                m_sfx_inst.Play();
                                m_state = PUZZLE_STATE.ROTATING_PLATE_LEFT;
                                // Target is one step below the selected plate's current angle,
                                // e.g. 3pi/4 becomes pi/2.
                                m_rotation_stop = m_plates[m_current_plate].m_rotation - m_rotation_dist;
                                m_counter++;
                            }

                            // Checked after left, so if both are held in one frame the right step
                            // replaces the left one while m_counter still rises by two.
                            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed || 
                                GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.2f || ks.IsKeyDown(Keys.Right))
                            {
                                m_sfx_inst.Play();
                                m_state = PUZZLE_STATE.ROTATING_PLATE_RIGHT;
                                m_rotation_stop = m_plates[m_current_plate].m_rotation + m_rotation_dist;
                                m_counter++;
                            }

                            // A or B leaves turn mode and restores the back trigger, input and
                            // cursor.
                            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || ks.IsKeyDown(Keys.A))
                            {
                                if (!m_game.m_a_pressed)
                                {
                                    m_game.m_a_pressed = true;

                                    m_state = PUZZLE_STATE.SELECT_PLATE;
                                    m_back_trigger.m_enabled = true;
                                    m_game.m_input_enabled = true;
                                    m_game.m_show_cursor = true;
                                }
                            }
                            else
                                m_game.m_a_pressed = false;

                            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || ks.IsKeyDown(Keys.B))
                            {
                                if (!m_game.m_b_pressed)
                                {
                                    m_game.m_b_pressed = true;

                                    m_state = PUZZLE_STATE.SELECT_PLATE;
                                    m_back_trigger.m_enabled = true;
                                    m_game.m_input_enabled = true;
                                    m_game.m_show_cursor = true;
                                }
                            }
                            else
                                m_game.m_b_pressed = false;

                            break;
                        }

                    case PUZZLE_STATE.ROTATING_PLATE_LEFT:
                        {
                            if (m_sfx_inst.State == SoundState.Paused)
                            {
                                m_sfx_inst.Play();
                            }

                            // Moves the selected plate and its linked plate by speed times frame
                            // time; at 60 frames per second that is about 0.0167 rad per frame.
                            RotatePlate(-m_rotation_speed * (float)elapsed.TotalSeconds);

                            // Once the plate passes the target, the overshoot is undone through
                            // the same link method, so the linked plate gets the same correction
                            // and both end exactly one step from where they began.
                            if (m_plates[m_current_plate].m_rotation <= m_rotation_stop)
                            {
                                RotatePlate(m_rotation_stop - m_plates[m_current_plate].m_rotation);

                                // Wraps every plate back into 0..2pi, e.g. -pi/4 becomes 7pi/4;
                                // one adjustment suffices because a step moves a plate at most
                                // pi/4 outside that range. A value of exactly 2pi stays as it is,
                                // and the alignment check accepts it.
                                for (int i = 0; i < m_plates.Length; i++)
                                {
                                    if (m_plates[i] != null)
                                    {
                                        if (m_plates[i].m_rotation > MathHelper.TwoPi)
                                            m_plates[i].m_rotation -= MathHelper.TwoPi;

                                        if (m_plates[i].m_rotation < 0)
                                            m_plates[i].m_rotation = MathHelper.TwoPi + m_plates[i].m_rotation;
                                    }
                                }

                                // Stops the loop; the next step's Play restarts it.
                                m_sfx_inst.Stop();

                                m_state = PUZZLE_STATE.ROTATE_PLATE;
                            }

                            break;
                        }

                    case PUZZLE_STATE.ROTATING_PLATE_RIGHT:
                        {
                            if (m_sfx_inst.State == SoundState.Paused)
                            {
                                m_sfx_inst.Play();
                            }

                            RotatePlate(m_rotation_speed * (float)elapsed.TotalSeconds);

                            // Mirror of the left step with the target above the start; the same
                            // overshoot correction and wrapping apply.
                            if (m_plates[m_current_plate].m_rotation >= m_rotation_stop)
                            {
                                RotatePlate(m_rotation_stop - m_plates[m_current_plate].m_rotation);

                                for (int i = 0; i < m_plates.Length; i++)
                                {
                                    if (m_plates[i] != null)
                                    {
                                        if (m_plates[i].m_rotation > MathHelper.TwoPi)
                                            m_plates[i].m_rotation -= MathHelper.TwoPi;

                                        if (m_plates[i].m_rotation < 0)
                                            m_plates[i].m_rotation = MathHelper.TwoPi + m_plates[i].m_rotation;
                                    }
                                }

                                m_sfx_inst.Stop();

                                m_state = PUZZLE_STATE.ROTATE_PLATE;
                            }

                            break;
                        }
                }

                // Runs every frame in all states but COMPLETED, including mid-step. A plate counts
                // as aligned within 0.05 rad of 0 or 2pi, and with all five aligned every angle is
                // snapped to exactly 0.
                int count = 0;
                for (int i = 0; i < m_plates.Length; i++)
                {
                    if (m_plates[i] != null)
                    {
                        if (m_plates[i].m_rotation >= MathHelper.TwoPi - 0.05f || m_plates[i].m_rotation <= 0.05f)
                            count++;
                    }
                }

                if (count == 5)
                {
                    for (int i = 0; i < m_plates.Length; i++)
                    {
                        if (m_plates[i] != null)
                        {
                            m_plates[i].m_rotation = 0;
                        }
                    }

                    m_sfx_inst.Stop();

                    m_state = PUZZLE_STATE.COMPLETED;
                    m_game.m_hud.FadeOut();

                    // Bonus for ten or fewer started steps since Reset, granted once; this branch
                    // also turns game input back on, which turn mode had switched off.
                    if (m_counter <= 10 && !m_game.m_game_settings.m_extras8_unlocked)
                    {
                        m_game.m_game_settings.m_extras8_unlocked = true;
                        m_game.m_input_enabled = true;
                        m_game.m_hud.ShowText("Extras Unlocked: Symbol Solver", true);
                    }
                }
            }

            public override void Draw(SpriteBatch SB)
            {
                base.Draw(SB);

                // Plates are drawn in index order, so plate 4 lies on top. The glow goes on right
                // after its own plate, and only while unsolved and while the game is in its SCENE
                // state.
                for (int i = 0; i < m_plates.Length; i++)
                {
                    if (m_plates[i] != null)
                    {
                        m_plates[i].Draw(SB, i);

                        if (m_state != PUZZLE_STATE.COMPLETED)
                        {
                            if (i == m_current_plate)
                            {
                                if (m_game.m_state == Game.GAME_STATE.SCENE)
                                {
                                    m_plates[m_current_plate].DrawSelected(SB, i);
                                }
                            }
                        }
                    }
                }


                switch (m_state)
                {
                    case PUZZLE_STATE.SELECT_PLATE:
                    case PUZZLE_STATE.ROTATE_PLATE:
                    case PUZZLE_STATE.ROTATING_PLATE_LEFT:
                    case PUZZLE_STATE.ROTATING_PLATE_RIGHT:
                        {
                            // Control hints show while the HUD is not in its NONE state, faded
                            // with the HUD's colour and alpha.
                            if (m_game.m_hud.m_state != HUD.HUD_STATE.NONE)
                            {
                                Vector2 temp = Vector2.Zero;
                                temp.X = Game.TS_AREA.Left;
                                // Two rows at the left of TS_AREA: Y starts at Bottom - LS height
                                // - 10 - A height, gains 7 for the label, then LS height + 10 - 7,
                                // so the A button ends at the area's bottom with a 10 px gap above
                                // it.
                                temp.Y = Game.TS_AREA.Bottom - m_LS.Height - 10 - m_a_button.Height;

                                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                                SB.Draw(m_LS, temp, m_game.m_hud.m_color * m_game.m_hud.m_alpha);

                                SB.End();

                                temp.X += m_LS.Width + 10;
                                temp.Y += 7;
                                m_game.m_hud.DrawText(SB, "SELECT/ROTATE", temp, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
                                // Centres the A button under the stick icon; the offset is an
                                // integer division, e.g. widths 64 and 40 give 12.
                                temp.X = Game.TS_AREA.Left + ((m_LS.Width - m_a_button.Width) / 2);
                                temp.Y += m_LS.Height + 10 - 7;

                                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                                SB.Draw(m_a_button, temp, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
                                
                                SB.End();

                                // Adds the offset again plus 10, so the USE label starts at Left +
                                // LS width + 10, the same X as the SELECT/ROTATE label (one pixel
                                // less when the width difference is odd).
                                temp.X += m_a_button.Width + ((m_LS.Width - m_a_button.Width) / 2) + 10;
                                m_game.m_hud.DrawText(SB, "USE", temp, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
                            }
                            break;
                        }
                }
            }
        }
    }
