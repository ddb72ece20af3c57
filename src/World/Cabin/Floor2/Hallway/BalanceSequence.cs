/*
 * Runs a timed balance minigame in the hallway. After a one-second pause the meter fades in, and
 * the player then steers a drifting balance value with the left and right keys or the left
 * thumbstick while a non-looping walk animation plays. HandleEvent sets the walking direction and
 * zeroes the balance state. Reset hides the cursor and inventory and starts the wait. Update
 * advances a small state machine that runs only while the game is in SCENE state. Finishing the
 * walk animation completes the sequence and fades to the view on the far side. Pushing the balance
 * past 1.4 either way switches to the fall scene, rumbles the pad and then fires the game-over
 * trigger. Draw shows the meter, a marker rotated by the balance value and a BALANCE prompt only
 * during fade-in and walking.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Game.World.Cabin.Floor2.Hallway
{
    class BalanceSequence : View
    {
        /// <summary>
        /// Order of play is WAIT_START, FADE_IN_METER and WALKING, then either COMPLETED, or FAILED
        /// followed by FAILED_WAIT.
        /// </summary>
        private enum STATE
        {
            WAIT_START,
            FADE_IN_METER,
            WALKING,
            FAILED,
            FAILED_WAIT,
            COMPLETED,
        }

        /// <summary>
        /// Stays true only while the balance never leaves the range -0.5 to 0.5; a completed walk
        /// with it still set unlocks the Circus Master extra.
        /// </summary>
        private bool m_master;
        private SoundEffect m_failed_sound;
        private SoundEffect m_wood_sound;
        private SoundEffectInstance m_wood_sound_inst;
        private TextureAnimation m_balance_anim;
        private TextureAnimation m_fall_anim;

        private STATE m_state;
        /// <summary>
        /// True when the walk was started from View_2; it picks both the view name stored in Reset
        /// and the trigger fired on completion.
        /// </summary>
        private bool m_go_back;

        private Texture2D m_meter;
        private Texture2D m_marker;
        /// <summary>
        /// Signed tilt, also used directly as the marker rotation in radians; a magnitude above 1.4
        /// fails the walk.
        /// </summary>
        private float m_balance;
        /// <summary>
        /// Signed push added to m_balance on each update, scaled by 0.01.
        /// </summary>
        private float m_force;
        /// <summary>
        /// Counts down at ten units per second while walking; when it runs out, the force may flip
        /// sign.
        /// </summary>
        private float m_flip_force_timer;
        /// <summary>
        /// Meter opacity from 0 to 1.
        /// </summary>
        private float m_alpha;
        /// <summary>
        /// Shared countdown in seconds for the start delay, the meter fade and the wait after a
        /// fall.
        /// </summary>
        private float m_timer;

        private Texture2D m_LS;

        public BalanceSequence(Game game, Area room)
            : base(game, room)
        {
            m_name = "BalanceSequence";

            // scenes
            SceneAnimation a;
            // Scene 0 is the walk; its animation plays once at 5 fps, so the walk lasts as long as
            // its frames take to show.
            a = new SceneAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "BalanceSequence/Animations/Balance/"), Animation2D.LOOP_TYPE.NO_LOOP);
            a.m_animation.SetFPS(5.0);

            m_balance_anim = (TextureAnimation)a.m_animation;

            m_scenes.Add(a);

            // Scene 1 is the fall, selected by ChangeScene(1) on failure and played once at 20
            // fps.
            a = new SceneAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "BalanceSequence/Animations/Fall/"), Animation2D.LOOP_TYPE.NO_LOOP);
            a.m_animation.SetFPS(20.0);

            m_fall_anim = (TextureAnimation)a.m_animation;

            m_scenes.Add(a);
            a = null;

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;

            m_meter = m_room.m_CL.LoadTexture(m_room.m_content_path + "BalanceSequence/meter");
            m_marker = m_room.m_CL.LoadTexture(m_room.m_content_path + "BalanceSequence/marker");
            // Held paused until the meter has faded in.
            m_balance_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;

            m_LS = m_room.m_CL.LoadTexture("HUD/LS");

            m_failed_sound = m_room.m_CL.LoadSound("Sound/scare2");
            m_wood_sound = m_room.m_CL.LoadSound("Sound/repljud");
            m_wood_sound_inst = m_wood_sound.CreateInstance();
        }

        public override void Clear()
        {
            // Only the sound instance is disposed here; the other assets are just dropped.
            if (m_wood_sound_inst != null)
            {
                m_wood_sound_inst.Dispose();
                m_wood_sound_inst = null;
            }
            m_failed_sound = null;
            m_wood_sound = null;
            m_meter = null;
            m_marker = null;
            
            m_balance_anim = null;
            m_fall_anim = null;
            m_LS = null;

            base.Clear();
        }

        public override void Setup()
        {
            // triggers
            ViewTrigger t = new ViewTrigger(m_game, this, m_room.GetView("GameOver"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // Trigger indices follow this order: 0 goes to GameOver at fade speed 1, 1 to View_2,
            // and 2 to View_1 with a quarter-turn camera rotation. Update refers to them by index.
            t.m_fade_to_black_speed = 1f;
            m_triggers.Add(t);

            t = new ViewTrigger(m_game, this, m_room.GetView("View_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_triggers.Add(t);

            t = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            t.m_camera_rotation = new Vector2(0, MathHelper.PiOver2);
            m_triggers.Add(t);
        }

        public override void Reset()
        {
            base.Reset();
            m_master = true;
            m_game.m_update_cursor = false;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;

            // Gives the force a starting sign; FADE_IN_METER calls RandomForce again before
            // walking begins.
            RandomForce();

            m_balance_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;

            m_state = STATE.WAIT_START;
            m_timer = 1f;

            // Stores View_2 in the game data when m_go_back is set, and View_1 otherwise.
            if (m_go_back)
            {
                m_game.m_game_data.m_view = "View_2";
            }
            else
            {
                m_game.m_game_data.m_view = "View_1";
            }
            
        }

        private void RandomForce()
        {
            // Only results 0 and 1 set the force, to -0.5 or 0.5; any other value leaves m_force
            // unchanged.
            int r = m_game.GetRandom(0, 1);

            switch(r)
            {
                case 0:
                    m_force = -0.5f;
                    break;
                case 1:
                    m_force = 0.5f;
                    break;
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "VolumeChanged":
                    // Keeps the creaking loop in step with the settings; for example, a sound
                    // volume of 6 gives 0.5 * 6 * 0.1 = 0.3.
                    m_wood_sound_inst.Volume = 0.5f * m_game.m_game_settings.m_sound_volume * 0.1f;
                    break;

                case "Hallway.View_2.onBalance":
                    // A start from View_2 means walking back. Balance, force and timers are zeroed
                    // and both animations are rewound, so a retry starts level.
                    m_go_back = true;
                    m_balance_anim.SetFrame(m_balance_anim.m_start_frame);
                    m_fall_anim.SetFrame(m_fall_anim.m_start_frame);

                    m_balance = 0f;
                    m_force = 0f;
                    m_flip_force_timer = 0f;
                    m_timer = 0f;
                    break;

                case "Hallway.View_1.onBalance":
                    // Same reset as the View_2 case, but for walking forward.
                    m_go_back = false;
                    m_balance_anim.SetFrame(m_balance_anim.m_start_frame);
                    m_fall_anim.SetFrame(m_fall_anim.m_start_frame);

                    m_balance = 0f;
                    m_force = 0f;
                    m_flip_force_timer = 0f;
                    m_timer = 0f;
                    break;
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

            // All timing and input below is skipped unless the game is in SCENE state, so other
            // states freeze the sequence.
            if (m_game.m_state != Game.GAME_STATE.SCENE)
            {
                return;
            }

            try
            {
                switch (m_state)
                {
                    case STATE.WAIT_START:

                        // One second of delay before the meter appears.
                        m_timer -= (float)elapsed.TotalSeconds;
                        if (m_timer <= 0f)
                        {
                            m_timer = 1f;
                            m_alpha = 0f;
                            m_state = STATE.FADE_IN_METER;
                        }

                        break;
                    case STATE.FADE_IN_METER:

                        m_timer -= (float)elapsed.TotalSeconds;
                        // Opacity rises as the one-second timer falls; for example, 0.4 s left
                        // gives 0.6.
                        m_alpha = 1f - m_timer;
                        if (m_timer <= 0f)
                        {
                            m_alpha = 1f;
                            m_balance_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                            // The first flip check comes after 0.5 s, because this timer drops by
                            // ten per second.
                            m_flip_force_timer = 5f;
                            RandomForce();

                            m_state = STATE.WALKING;

                            m_wood_sound_inst.Volume = 0.5f * m_game.m_game_settings.m_sound_volume * 0.1f;
                            m_wood_sound_inst.Play();
                        }

                        break;
                    case STATE.WALKING:
                        // Runs at ten times real time, so a reset value of 3 from GetRandom lasts
                        // 0.3 s.
                        m_flip_force_timer -= (float)elapsed.TotalSeconds * 10;
                        if (m_flip_force_timer <= 0f)
                        {
                            m_flip_force_timer = m_game.GetRandom(1, 5);

                            // Flips and amplifies only moderate forces: 0.5 becomes -0.75, then
                            // 1.125, which is outside ±0.8 and is never flipped again.
                            if (m_force >= -0.8f && m_force <= 0.8f)
                            {
                                Console.WriteLine("*** flip balance ***");
                                m_force = -m_force * 1.5f;
                            }
                        }

                        // Keyboard and thumbstick are read fresh on each update; the stick counts
                        // only past a 0.2 dead zone.
                        KeyboardState ks = Keyboard.GetState();

                        if (GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.2f || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.2f ||
                            ks.IsKeyDown(Keys.Left) || ks.IsKeyDown(Keys.Right))
                        {
                            if (GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.2f || ks.IsKeyDown(Keys.Left))
                            {
                                if (ks.IsKeyDown(Keys.Left))
                                {
                                    // The correction grows with the current tilt, at a quarter of
                                    // |m_balance|; the stick version scales it further by how far
                                    // the stick is pushed.
                                    m_force -= (Math.Abs(m_balance) * 0.25f);
                                }
                                else
                                {
                                    m_force -= (Math.Abs(m_balance) * 0.25f) * Math.Abs(GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X);
                                }
                                // A small rightward force left after the correction is turned
                                // round so that leaning left pushes left at once. For example,
                                // force 0.3 with balance 0.2 becomes 0.25, then -0.25.
                                if (m_force >= 0f && m_force <= 0.5f)
                                {
                                    m_force = -m_force;
                                }
                            }

                            // This is not an else branch, so with both directions held, both
                            // corrections apply in the same update.
                            if (GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.2f || ks.IsKeyDown(Keys.Right))
                            {
                                if (ks.IsKeyDown(Keys.Right))
                                {
                                    m_force += (Math.Abs(m_balance) * 0.25f);
                                }
                                else
                                {
                                    m_force += (Math.Abs(m_balance) * 0.25f) * Math.Abs(GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X);
                                }
                                // Mirrors the left case: a leftward force down to -0.5 is made
                                // positive.
                                if (m_force < 0f && m_force >= -0.5f)
                                {
                                    m_force = -m_force;
                                }
                            }
                        }
                        else
                        {
                            // Without input, the force grows by a factor of 1 + 2 × elapsed
                            // seconds per update; at 0.016 s that is 1.032, so the drift speeds up
                            // until the player reacts.
                            m_force = m_force * (1f + (float)elapsed.TotalSeconds * 2f);
                        }

                        // balance moves gradualy towards the sign of force
                        m_balance += (m_force * 0.01f);

                        // Rumble rises with the tilt and reaches 0.7 at the 1.4 fail limit.
                        float f = Math.Abs(m_balance * 0.5f);
                        GamePad.SetVibration(Game.PLAYER_INDEX, f, f);

                        // Once cleared, m_master stays false until Reset, so any tilt past 0.5
                        // forfeits the unlock.
                        if(m_balance > 0.5f || m_balance < -0.5f)
                        {
                            m_master = false;
                        }

                        // if balance < -1.4f or balance > 1.4f => FAILED
                        if (m_balance > 1.4f || m_balance < -1.4f)
                        {
                            // On failure, switches to the fall scene, stops the rumble, music and
                            // creaking, plays the scare sound and starts the fall animation.
                            ChangeScene(1);
                            GamePad.SetVibration(Game.PLAYER_INDEX, 0f, 0f);
                            m_state = STATE.FAILED;
                            m_game.FadeOutMusic();
                            m_wood_sound_inst.Stop();
                            m_game.PlaySound(m_failed_sound, 1f, 0.0f, 0f);
                            
                            m_fall_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                        }
                        
                        // The walk ends when the non-looping walk animation stops; this check runs
                        // after the fail test in the same update.
                        if (m_balance_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                        {
                            // Pins the last frame so the finished pose stays on screen.
                            m_balance_anim.SetFrame(m_balance_anim.m_end_frame);
                            GamePad.SetVibration(Game.PLAYER_INDEX, 0f, 0f);

                            // The unlock is written at most once, and only when m_master is still
                            // true.
                            if (m_master && !m_game.m_game_settings.m_extras4_unlocked)
                            {
                                m_game.m_game_settings.m_extras4_unlocked = true; // unlock Circus Master...
                                m_game.m_hud.ShowText("Extras Unlocked: " + "Circus Master", true);
                            }

                            m_state = STATE.COMPLETED;
                        }

                        break;
                    case STATE.FAILED:
                        // While the fall animation is at frame 80 or earlier, each update rumbles
                        // at a random strength from GetRandom(1, 5) scaled by 0.1; after that the
                        // pad is still.
                        if (m_fall_anim.m_current_frame <= 80)
                        {
                            float f2 = m_game.GetRandom(1, 5) * 0.1f;
                            GamePad.SetVibration(Game.PLAYER_INDEX, f2, f2);
                        }
                        else
                        {
                            GamePad.SetVibration(Game.PLAYER_INDEX, 0f, 0f);
                        }

                        if (m_fall_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                        {
                            m_state = STATE.FAILED_WAIT;
                            // Holds for 0.3 s at full rumble before game over.
                            m_timer = 0.3f;
                        }
                        break;
                    case STATE.FAILED_WAIT:
                        m_timer -= (float)elapsed.TotalSeconds;
                        GamePad.SetVibration(Game.PLAYER_INDEX, 1f, 1f);
                        if (m_timer <= 0f)
                        {
                            GamePad.SetVibration(Game.PLAYER_INDEX, 0f, 0f);

                            // Trigger 0 is the fade to the GameOver view.
                            m_game.ActivateTrigger(m_triggers[0]);
                        }
                        break;
                    case STATE.COMPLETED:
                        GamePad.SetVibration(Game.PLAYER_INDEX, 0f, 0f);
                        m_wood_sound_inst.Stop();
                        // Forward walks end at View_2 through trigger 1; walks back end at View_1
                        // through trigger 2.
                        if (!m_go_back)
                        {
                            m_game.ActivateTrigger(m_triggers[1]);
                        }
                        else
                        {
                            m_game.ActivateTrigger(m_triggers[2]);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception during the update is written to the console, and the frame carries
                // on.
                Console.WriteLine("BalanceSequence.Update: " + ex.Message);
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            if(m_game.m_state != Game.GAME_STATE.SCENE)
            {
                return;
            }

            // Only fade-in and walking draw anything beyond the base scene.
            switch (m_state)
            {
                case STATE.WAIT_START:
                    break;
                case STATE.FADE_IN_METER:
                case STATE.WALKING:
                    
                    SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                    // The meter is drawn at twice its size, in dark grey at 75% times the fade
                    // opacity.
                    SB.Draw(m_meter, new Vector2(320 + 0, 0 + 0), null, Color.DarkGray * 0.75f * m_alpha, 0f, Vector2.Zero, 2f, SpriteEffects.None, 0);

                    // The marker is pivoted at (160, 180) in its texture and placed at the screen
                    // centre, so m_balance tilts it in radians; 1.4 is about 80 degrees.
                    SB.Draw(m_marker, new Vector2((Game.VIEW_RECT.Width / 2f), 0 + (Game.VIEW_RECT.Height / 2f)), null, Color.White * 0.75f * m_alpha, m_balance, new Vector2(160, 180), 2.0f, SpriteEffects.None, 0);
                    SB.End();

                    Vector2 l = Vector2.Zero;
                    l.X = Game.TS_AREA.Left;
                    // The LS icon sits in the bottom-left corner of the TS_AREA rectangle.
                    l.Y = Game.TS_AREA.Bottom - m_LS.Height;

                    SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                    SB.Draw(m_LS, l, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
                    SB.End();

                    // The BALANCE label goes 10 px right of the icon and 7 px lower, using the HUD
                    // colour and opacity.
                    l.X += (m_LS.Width + 10);
                    l.Y += (7);

                    m_game.m_hud.DrawText(SB, "BALANCE", l, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
                    break;
                case STATE.FAILED:
                    break;
                case STATE.FAILED_WAIT:
                    break;
                case STATE.COMPLETED:
                    break;
            }
        }
    }
}
