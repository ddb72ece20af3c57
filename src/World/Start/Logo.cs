/*
 * Plays the chapter intro. After one second of black the logo fades in and holds for half a
 * second; then "PART IV" fades in over one second and holds for two. Music then fades and the game
 * moves to the Outside area's View_1. An enum state machine in Update drives the timing, and Draw
 * picks what to render from the same state. Start or Escape skips straight to the area change once
 * the logo has begun.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PELSARACore;
using SGSXML;

namespace Game.World.Start
{
    class Logo : View
    {
        enum STATE
        {
            NONE,
            WAIT,
            FADE_IN_LOGO,
            WAIT_LOGO,
            FADE_IN_PART3,
            WAIT_PART3,
            FINISHED,
        };

        /// <summary>
        /// This view owns the animation and releases it in Clear, which is why Draw checks it for
        /// null.
        /// </summary>
        private AlphaAnimation m_logo_anim = null;

        /// <summary>
        /// Seconds left in the current waiting state.
        /// </summary>
        private float m_timer = 0.0f;
        /// <summary>
        /// Opacity of the chapter text, from 0 to 1.
        /// </summary>
        private float m_alpha = 0.0f;

        private STATE m_state = STATE.NONE;
        /// <summary>
        /// Remembers that a skip button is already held, so holding it acts only once until it is
        /// released.
        /// </summary>
        private bool m_start_pressed = false;

        public Logo(Game game, Area room) : base(game, room)
        {
            // Basic settings
            m_name = "Logo";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture("HUD/black")));
            m_logo_anim = new AlphaAnimation(m_game, 100, true, m_room.m_CL.LoadTexture("Intro/logo"));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }  
        public override void Clear()
        {
            if (m_logo_anim != null)
            {
                m_logo_anim.Clear();
                m_logo_anim = null;
            }
            base.Clear();
        }
        public override void Setup()
        {

        }
        public override void Reset()
        {
            base.Reset();

            m_game.m_game_menu_enabled = false;

            // Input, cursor and inventory stay off for the whole intro; the skip check reads the
            // gamepad and keyboard directly, so it still works.
            m_game.m_input_enabled = false;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;

            // One second of black before the logo starts.
            m_timer = 1.0f;
            m_state = STATE.WAIT;
        }  
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Stops any controller rumble on every frame while the intro shows.
            GamePad.SetVibration(Game.PLAYER_INDEX, 0, 0);

            KeyboardState ks = Keyboard.GetState();

            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.Start == ButtonState.Pressed || ks.IsKeyDown(Keys.Escape))
            {
                if (m_start_pressed == false)
                {
                    m_start_pressed = true;

                    // Skipping is ignored before Reset, after the end and during the first black
                    // second, so the area is changed at most once.
                    if (m_state != STATE.FINISHED && m_state != STATE.NONE)
                    {
                        if (m_state != STATE.WAIT)
                        {
                            // Setting full text alpha means frames drawn in FINISHED show the
                            // chapter text at full strength.
                            m_alpha = 1.0f;
                            m_game.FadeOutMusic();
                            m_game.ChangeArea("Outside", "View_1", false);
                            m_state = STATE.FINISHED;
                        }
                    }
                }
            }
            else
                m_start_pressed = false;

            switch (m_state)
            {
                case STATE.WAIT:
                    m_timer -= (float)elapsed.TotalSeconds;
                    if (m_timer <= 0.0f)
                    {
                        m_state = STATE.FADE_IN_LOGO;
                        m_logo_anim.Play();
                    }
                    break;
                case STATE.FADE_IN_LOGO:
                   
                    // Stays in this state until the animation reports it has stopped, then holds
                    // the logo for half a second.
                    m_logo_anim.Update(elapsed);
                    if (m_logo_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_state = STATE.WAIT_LOGO;
                        m_timer = 0.5f;
                    }
                    break;
                case STATE.WAIT_LOGO:
                    m_timer -= (float)elapsed.TotalSeconds;
                    if (m_timer <= 0)
                    {
                        m_state = STATE.FADE_IN_PART3;
                        m_alpha = 0.0f;
                    }
                    break;
                case STATE.FADE_IN_PART3:
                    // Alpha rises by one per second, so starting from 0 the text takes one second,
                    // about 60 frames of 16.7 ms.
                    m_alpha += (float)elapsed.TotalSeconds;
                    if (m_alpha >= 1.0f)
                    {
                        m_alpha = 1.0f;
                        m_state = STATE.WAIT_PART3;
                        m_timer = 2.0f;
                    }
                    break;
                case STATE.WAIT_PART3:
                    m_timer -= (float)elapsed.TotalSeconds;
                    if (m_timer <= 0.0f)
                    {
                        // Without a skip, the whole intro lasts 1 s plus the logo fade plus 0.5 s,
                        // 1 s and 2 s.
                        m_game.FadeOutMusic();
                        m_game.ChangeArea("Outside", "View_1", false);
                        m_state = STATE.FINISHED;
                    }
                    break;
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
            switch (m_state)
            {
                case STATE.FADE_IN_LOGO:
                case STATE.WAIT_LOGO:
                    if (m_logo_anim != null)
                    {
                        m_logo_anim.Draw(SB);
                    }
                    break;
                case STATE.FADE_IN_PART3:
                case STATE.WAIT_PART3:
                case STATE.FINISHED:
                    // In the text states the logo keeps being drawn underneath the chapter text.
                    if (m_logo_anim != null)
                    {
                        m_logo_anim.Draw(SB);
                    }

                    {
                        // The text is centred horizontally in the view, 160 pixels above the
                        // bottom of Game.TS_AREA, and faded by m_alpha.
                        string text = "PART IV";
                        Vector2 size = m_game.m_hud.m_font2.MeasureString(text);
                        Vector2 pos = new Vector2((Game.VIEW_RECT.Width - size.X) / 2.0f, Game.TS_AREA.Bottom - 160);
                        m_game.m_hud.DrawText2(SB, text, pos, Color.White * m_alpha);
                    }
                break;
            }
        }
    }
}
