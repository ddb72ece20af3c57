/*
 * Plays a timed splash sequence. After a one-second pause a full-screen logo fades in, holds and
 * fades out. After half a second more, a two-line centered caption does the same, and the owning
 * game is told when it ends. Start arms the sequence, and Update moves a state machine forward
 * using a countdown timer and an alpha value. Draw reads the same state and alpha each frame to
 * decide what to render. The constructor loads both assets through the content loader, and Clear
 * drops them along with the game reference.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using PELSARACore;


namespace Game
{
    public class Intro
    {
        /// <summary>
        /// Stages run in declaration order. Update only moves forward one stage at a time, and
        /// FINISHED is terminal.
        /// </summary>
        public enum INTRO_STATE
        {
            WAIT,
            FADE_IN_LOGO,
            SHOW_LOGO,
            FADE_OUT_LOGO,
            WAIT_TEXT,
            FADE_IN_TEXT,
            SHOW_TEXT,
            FADE_OUT_TEXT,
            FINISHED,
        };

        protected Game m_game;

        protected Texture2D m_logo;
        protected SpriteFont m_font;

        /// <summary>
        /// Seconds left in the current timed stage (WAIT, SHOW_LOGO, WAIT_TEXT or SHOW_TEXT),
        /// counted down by elapsed time.
        /// </summary>
        protected float m_timer;
        /// <summary>
        /// Opacity from 0 to 1 that Draw multiplies into Color.White. The fade stages change it by
        /// 0.5 per second, so a full fade takes two seconds.
        /// </summary>
        protected float m_alpha;
        public INTRO_STATE m_state;

        public Intro(Game game, PELSARAContentLoader CL)
        {
            m_game = game;

            m_logo = CL.LoadTexture("Intro/sg_logo");
            m_font = CL.LoadFont("Fonts/SpriteFont2");
        }

        public virtual void Clear()
        {
            m_game = null;

            m_logo = null;
            m_font = null;
        }

        /// <summary>
        /// Arms the sequence from its first stage, and calling it again restarts it. Without it the
        /// timer keeps its default of zero, so WAIT would end on the first Update.
        /// </summary>
        public void Start()
        {
            m_state = INTRO_STATE.WAIT;
            m_alpha = 0.0f;
            m_timer = 1.0f;
        }

        /// <summary>
        /// From Start to FINISHED takes about 11.5 seconds. The logo uses 1 wait, 2 fade-in, 1 hold
        /// and 2 fade-out. The caption uses 0.5 wait, 2, 1 and 2. Any time spent waiting for the
        /// window to become active adds to this.
        /// </summary>
        public virtual void Update(TimeSpan elapsed)
        {
            try
            {
                // A large elapsed value can overshoot a threshold in one frame. The fade-in stages
                // clamp alpha to 1, and the logo fade-out overshoot does not show because
                // WAIT_TEXT draws nothing and FADE_IN_TEXT resets alpha to 0.
                switch (m_state)
                {
                    case INTRO_STATE.WAIT:
                        m_timer -= (float)elapsed.TotalSeconds;
                        if (m_timer <= 0.0f)
                        {
                            m_state = INTRO_STATE.FADE_IN_LOGO;
                            m_alpha = 0.0f;
                        }
                        break;
                    case INTRO_STATE.FADE_IN_LOGO:
                        // Example: at 0.5 per second with 60 frames per second, alpha climbs by
                        // about 0.0083 a frame and reaches 1 after about 120 frames.
                        m_alpha += (float)elapsed.TotalSeconds * 0.5f;
                        if (m_alpha >= 1.0f)
                        {
                            m_alpha = 1.0f;

                            m_state = INTRO_STATE.SHOW_LOGO;
                            m_timer = 1.0f;
                        }
                        break;
                    case INTRO_STATE.SHOW_LOGO:
                        m_timer -= (float)elapsed.TotalSeconds;
                        if (m_timer <= 0.0f)
                        {
                            m_timer = 0.0f;
                            m_state = INTRO_STATE.FADE_OUT_LOGO;
                        }
                        break;
                    case INTRO_STATE.FADE_OUT_LOGO:
                        m_alpha -= (float)elapsed.TotalSeconds * 0.5f;
                        if (m_alpha <= 0.0f)
                        {
                            m_state = INTRO_STATE.WAIT_TEXT;
                            m_timer = 0.5f;
                        }
                        break;
                    case INTRO_STATE.WAIT_TEXT:

                        m_timer -= (float)elapsed.TotalSeconds;
                        if (m_timer <= 0.0f)
                        {
                            m_state = INTRO_STATE.FADE_IN_TEXT;
                            m_alpha = 0.0f;
                        }
                        break;
                    case INTRO_STATE.FADE_IN_TEXT:

                        m_alpha += (float)elapsed.TotalSeconds * 0.5f;
                        if (m_alpha >= 1.0f)
                        {
                            m_alpha = 1.0f;

                            // The caption only moves on to SHOW_TEXT when the game window is
                            // active and the guide overlay is closed. Until then it stays here at
                            // full opacity and re-checks every frame.
                            if (m_game.IsActive && !Guide.IsVisible)
                            {
                                m_state = INTRO_STATE.SHOW_TEXT;
                                m_timer = 1.0f;
                            }
                        }
                        break;
                    case INTRO_STATE.SHOW_TEXT:

                        m_timer -= (float)elapsed.TotalSeconds;
                        if (m_timer <= 0.0f)
                        {
                            m_state = INTRO_STATE.FADE_OUT_TEXT;
                            m_alpha = 1.0f;
                        }
                        break;
                    case INTRO_STATE.FADE_OUT_TEXT:
                        
                        m_alpha -= (float)elapsed.TotalSeconds * 0.5f;
                        if (m_alpha <= 0.0f)
                        {
                            m_alpha = 0.0f;

                            // The same check gates completion. onIntroFinished is called once, on
                            // the frame the state becomes FINISHED, because the FINISHED case does
                            // nothing further.
                            if (m_game.IsActive && !Guide.IsVisible)
                            {
                                m_state = INTRO_STATE.FINISHED;
                                m_game.onIntroFinished();
                            }
                        }
                        break;
                    case INTRO_STATE.FINISHED:
                        break;
                }
            }
            catch (Exception e)
            {
                // The exception is written to the console and swallowed. The state is left
                // unchanged, so the same stage runs again on the next frame.
                Console.WriteLine("Intro.Update: " + e.Message);
            }
        }

        private void UpdateText(TimeSpan elapsed)
        {
        }

        private void UpdateAnim(TimeSpan elapsed)
        {
        }

        public virtual void Draw(SpriteBatch SB)
        {
            try
            {
                switch (m_state)
                {
                    // Nothing is drawn during WAIT. WAIT_TEXT has no case here and draws nothing
                    // either.
                    case INTRO_STATE.WAIT:
                        break;
                    case INTRO_STATE.FADE_IN_LOGO:
                    case INTRO_STATE.SHOW_LOGO:
                    case INTRO_STATE.FADE_OUT_LOGO:

                        SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                        // The logo is stretched to the whole view rectangle and faded by alpha.
                        SB.Draw(m_logo, Game.VIEW_RECT, Color.White * m_alpha);
                        SB.End();

                        break;
                    case INTRO_STATE.FADE_IN_TEXT:
                    case INTRO_STATE.SHOW_TEXT:
                    case INTRO_STATE.FADE_OUT_TEXT:
                    // FINISHED still draws the caption, but alpha is 0 by then, so it is
                    // invisible.
                    case INTRO_STATE.FINISHED:


                        string s = "SolveNo Software";
                        Vector2 dim = m_font.MeasureString(s);
                        // Centered horizontally, with the first line's bottom on the vertical
                        // midline. For a 1280-wide view and a 300-wide string, x = (1280 - 300) /
                        // 2 = 490.
                        Vector2 pos = new Vector2(
                            (Game.VIEW_RECT.Width - dim.X) / 2.0f,
                            Game.VIEW_RECT.Height / 2 - dim.Y);

                        SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                        SB.DrawString(m_font, s, pos, Color.White * m_alpha);

                        s = "Presents";
                        dim = m_font.MeasureString(s);
                        // The second line starts at the midline, so the two lines stack without
                        // overlapping whatever the font height.
                        pos = new Vector2(
                            (Game.VIEW_RECT.Width - dim.X) / 2.0f,
                            Game.VIEW_RECT.Height / 2);
                        SB.DrawString(m_font, s, pos, Color.White * m_alpha);

                        SB.End();

                        break;
                
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Intro.Draw: " + e.Message);
            }
        }
    }
}
