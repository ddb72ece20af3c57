/*
 * The heads-up display: button hints for the view's HUD_STATE, texts the player dismisses,
 * yes/no questions whose answer is sent as an event, the compass and the text helpers views use
 * to draw their own words. Every Draw method begins and ends its own batch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
    /// <summary>
    /// One HUD serves the whole game. Its fonts are also used by the inventory, its Update must run
    /// every frame for the fades and for a shown text to read its answer, and that answer goes back
    /// to Game.HandleEvent.
    /// </summary>
    public class HUD
    {
        /// <summary>
        /// Which hint Draw puts in a bottom corner: BACK and CANCEL show the B button and that word
        /// at the right, LS shows the stick icon and LOOK at the left, and NONE shows nothing.
        /// </summary>
        public enum HUD_STATE
        {
            NONE,
            BACK,
            CANCEL,
            LS,
        }

        /// <summary>
        /// The direction Update moves m_alpha in; it returns to NONE once m_alpha reaches 1 or 0.
        /// </summary>
        public enum FADE_STATE
        {
            NONE,
            FADE_IN,
            FADE_OUT,
        }

        /// <summary>
        /// TEXT waits for either button, ASK also draws the two labelled buttons, and NONE means
        /// nothing is on screen.
        /// </summary>
        protected enum TEXT_STATE
        {
            NONE,
            TEXT,
            ASK,
        }

        public HUD_STATE m_state = HUD_STATE.NONE;
        public FADE_STATE m_fade_state = FADE_STATE.NONE;
        /// <summary>
        /// Multiplies the hint colours, so 0 hides the hints; the compass and the text layer don't
        /// use it.
        /// </summary>
        public float m_alpha = 1.0f;
        public Color m_color = Color.White;
        public SpriteFont m_font;
        public SpriteFont m_font2;
        public bool m_show_compass = false;
        /// <summary>
        /// Angle of the needle in radians, turned about the needle's centre.
        /// </summary>
        public float m_compass_dir = 0.0f;

        protected Game m_game;
        protected Texture2D m_a_button;
        protected Texture2D m_b_button;
        protected Texture2D m_LS;
        protected Texture2D m_fade;
        protected Texture2D m_compass;
        protected Texture2D m_compass_needle;

        protected TEXT_STATE m_text_state = TEXT_STATE.NONE;
        protected string m_text = "";
        protected string m_yes_label = "";
        protected string m_no_label = "";
        protected string m_yes_event = "";
        protected string m_no_event = "";
        protected bool m_text_fade = false;
        /// <summary>
        /// Rises or falls by 4 a second, so a full text fade takes a quarter second.
        /// </summary>
        protected float m_text_alpha = 0.0f;
        protected bool m_text_closing = false;
        /// <summary>
        /// Null while no answer is chosen; "" means answered with no event to send.
        /// </summary>
        protected string m_answer = null;

        /// <summary>
        /// The content loader on game must be ready, as every texture and font is loaded here once.
        /// </summary>
        public HUD(Game game)
        {
            m_game = game;
            m_font = game.m_CL.LoadFont("Fonts/SpriteFont1");
            m_font2 = game.m_CL.LoadFont("Fonts/SpriteFont2");
            m_a_button = game.m_CL.LoadTexture("HUD/a_button");
            m_b_button = game.m_CL.LoadTexture("HUD/b_button");
            m_LS = game.m_CL.LoadTexture("HUD/LS");
            m_fade = game.m_CL.LoadTexture("HUD/black");
            m_compass = game.m_CL.LoadTexture("HUD/compass");
            m_compass_needle = game.m_CL.LoadTexture("HUD/compass_needle");
        }

        public void ShowText(string text, bool fade)
        {
            // Either button then answers with a null event, which sends nothing; setting TEXT
            // afterwards keeps Draw from drawing the answer row.
            ShowAsk(text, "", "", null, null, fade);
            m_text_state = TEXT_STATE.TEXT;
        }

        public void ShowAsk(string question, string yes_label, string no_label, string yes_event, string no_event, bool fade)
        {
            // A text already up, even one fading out, is replaced; the closing flag is reset below
            // so the old fade doesn't close the new text.
            m_text_state = TEXT_STATE.ASK;
            m_text = question;
            m_yes_label = yes_label;
            m_no_label = no_label;
            m_yes_event = yes_event;
            m_no_event = no_event;
            m_text_fade = fade;
            // A faded text starts invisible and Update raises it over a quarter second; the
            // buttons are read while it is still fading in.
            if (fade)
            {
                m_text_alpha = 0.0f;
            }
            else
            {
                m_text_alpha = 1.0f;
            }
            m_text_closing = false;
        }

        /// <summary>
        /// True while a text or a question is on screen and waits for the player.
        /// </summary>
        public bool IsShowingText()
        {
            return m_text_state != TEXT_STATE.NONE;
        }

        public void FadeIn()
        {
            m_fade_state = FADE_STATE.FADE_IN;
        }

        public void FadeOut()
        {
            m_fade_state = FADE_STATE.FADE_OUT;
        }

        public void ClearAlpha()
        {
            m_alpha = 0.0f;
        }

        public void Update(TimeSpan elapsed)
        {
            float dt = (float)elapsed.TotalSeconds;

            if (m_fade_state == FADE_STATE.FADE_IN)
            {
                // At 2 a second a full fade takes half a second, about 0.033 a frame at 60 frames
                // a second.
                m_alpha += dt * 2.0f;
                if (m_alpha >= 1.0f)
                {
                    m_alpha = 1.0f;
                    m_fade_state = FADE_STATE.NONE;
                }
            }
            else if (m_fade_state == FADE_STATE.FADE_OUT)
            {
                m_alpha -= dt * 2.0f;
                if (m_alpha <= 0.0f)
                {
                    m_alpha = 0.0f;
                    m_fade_state = FADE_STATE.NONE;
                }
            }

            // With no text up, the HUD leaves the A and B latches to their other readers.
            if (m_text_state == TEXT_STATE.NONE)
            {
                return;
            }

            if (m_text_closing)
            {
                // While closing, the buttons are not read, so the answer can't change during the
                // fade.
                m_text_alpha -= dt * 4.0f;
                if (m_text_alpha <= 0.0f)
                {
                    CloseText();
                }
                return;
            }
            if (m_text_alpha < 1.0f)
            {
                m_text_alpha = Math.Min(1.0f, m_text_alpha + dt * 4.0f);
            }

            GamePadState GS = GamePad.GetState(Game.PLAYER_INDEX);
            KeyboardState KS = Keyboard.GetState();
            if (GS.Buttons.A == ButtonState.Pressed || KS.IsKeyDown(Keys.A) || KS.IsKeyDown(Keys.Enter))
            {
                // The latch belongs to the Game and is shared with the inventory. An answer comes
                // only on the frame the button goes down, and a button still held from before the
                // text appeared does nothing until it is released.
                if (!m_game.m_a_pressed)
                {
                    m_game.m_a_pressed = true;
                    Answer(m_yes_event);
                }
            }
            else
            {
                m_game.m_a_pressed = false;
            }

            // A is read first, so when both go down in the same frame the yes event wins and the
            // guard in Answer drops B.
            if (GS.Buttons.B == ButtonState.Pressed || KS.IsKeyDown(Keys.B))
            {
                if (!m_game.m_b_pressed)
                {
                    m_game.m_b_pressed = true;
                    Answer(m_no_event);
                }
            }
            else
            {
                m_game.m_b_pressed = false;
            }
        }

        /// <summary>
        /// A text is closed by either button; a question by the button whose event is sent. The
        /// event goes out once the text has faded, so a question it asks next is shown.
        /// </summary>
        protected void Answer(string s_event)
        {
            if (m_answer != null || m_text_closing)
            {
                return;
            }
            // A null event becomes "" so that m_answer stops being null and the guard above holds
            // until CloseText.
            if (s_event == null)
            {
                m_answer = "";
            }
            else
            {
                m_answer = s_event;
            }
            if (m_text_fade)
            {
                m_text_closing = true;
            }
            else
            {
                CloseText();
            }
        }

        protected void CloseText()
        {
            // Every field is cleared before the event is sent, so a ShowText or ShowAsk made by
            // the handler is the one left on screen.
            string s_event = m_answer;
            m_answer = null;
            m_text_closing = false;
            m_text_state = TEXT_STATE.NONE;
            if (!string.IsNullOrEmpty(s_event))
            {
                m_game.HandleEvent(s_event);
            }
        }

        public void Draw(SpriteBatch SB)
        {
            // Multiplying a Color by a float scales all four channels, which is how things fade in
            // this premultiplied AlphaBlend batch.
            Color color = m_color * m_alpha;
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            if (m_state == HUD_STATE.BACK || m_state == HUD_STATE.CANCEL)
            {
                string s;
                if (m_state == HUD_STATE.BACK)
                {
                    s = "BACK";
                }
                else
                {
                    s = "CANCEL";
                }
                Vector2 dim = m_font.MeasureString(s);
                // Right-aligned to the bottom corner of the title-safe area, with a black copy one
                // pixel right and two down as a shadow.
                Vector2 pos = new Vector2(Game.TS_AREA.Right - dim.X, Game.TS_AREA.Bottom - dim.Y);
                SB.DrawString(m_font, s, pos + new Vector2(1, 2), Color.Black * m_alpha);
                SB.DrawString(m_font, s, pos, color);
                // The B icon sits 10 pixels left of the word.
                SB.Draw(m_b_button, new Vector2(pos.X - m_b_button.Width - 10, pos.Y), color);
            }
            else if (m_state == HUD_STATE.LS)
            {
                string s = "LOOK";
                Vector2 dim = m_font.MeasureString(s);
                Vector2 pos = new Vector2(Game.TS_AREA.Left + m_LS.Width + 10, Game.TS_AREA.Bottom - dim.Y);
                SB.Draw(m_LS, new Vector2(Game.TS_AREA.Left, pos.Y), color);
                SB.DrawString(m_font, s, pos + new Vector2(1, 2), Color.Black * m_alpha);
                SB.DrawString(m_font, s, pos, color);
            }

            if (m_show_compass)
            {
                // Placed so the compass's top-right corner meets the safe area's corner; the
                // origin at each texture's centre makes the needle turn about the middle.
                Vector2 centre = new Vector2(Game.TS_AREA.Right - m_compass.Width / 2, Game.TS_AREA.Top + m_compass.Height / 2);
                SB.Draw(m_compass, centre, null, Color.White, 0.0f, new Vector2(m_compass.Width / 2, m_compass.Height / 2), 1.0f, SpriteEffects.None, 0);
                SB.Draw(m_compass_needle, centre, null, Color.White, m_compass_dir, new Vector2(m_compass_needle.Width / 2, m_compass_needle.Height / 2), 1.0f, SpriteEffects.None, 0);
            }

            if (m_text_state != TEXT_STATE.NONE)
            {
                Color text_color = Color.White * m_text_alpha;
                // The black texture over the whole view, at half opacity once the text is fully
                // shown.
                SB.Draw(m_fade, Game.VIEW_RECT, Color.White * (0.5f * m_text_alpha));
                Vector2 dim = m_font2.MeasureString(m_text);
                // Centred, then lifted 50 pixels so the answer row below stays near the middle.
                Vector2 pos = new Vector2((Game.VIEW_RECT.Width - dim.X) / 2, (Game.VIEW_RECT.Height - dim.Y) / 2 - 50);
                SB.DrawString(m_font2, m_text, pos + new Vector2(1, 2), Color.Black * m_text_alpha);
                SB.DrawString(m_font2, m_text, pos, text_color);

                if (m_text_state == TEXT_STATE.ASK)
                {
                    Vector2 dim0 = m_font.MeasureString(m_yes_label);
                    Vector2 dim1 = m_font.MeasureString(m_no_label);
                    // The width of the answer row, used to centre it: A icon, 10, yes label, 40, B
                    // icon, 10, no label. With 40-pixel icons and labels 60 and 50 wide, it comes
                    // to 250.
                    float max = m_a_button.Width + 10 + dim0.X + 40 + m_b_button.Width + 10 + dim1.X;
                    pos.X = (Game.VIEW_RECT.Width - max) / 2;
                    // The row sits two label heights under the bottom of the question.
                    pos.Y = pos.Y + dim.Y + dim0.Y * 2;
                    SB.Draw(m_a_button, pos, text_color);
                    pos.X += m_a_button.Width + 10;
                    SB.DrawString(m_font, m_yes_label, pos + new Vector2(1, 2), Color.Black * m_text_alpha);
                    SB.DrawString(m_font, m_yes_label, pos, text_color);
                    pos.X += dim0.X + 40;
                    SB.Draw(m_b_button, pos, text_color);
                    pos.X += m_b_button.Width + 10;
                    SB.DrawString(m_font, m_no_label, pos + new Vector2(1, 2), Color.Black * m_text_alpha);
                    SB.DrawString(m_font, m_no_label, pos, text_color);
                }
            }

            SB.End();
        }

        /// <summary>
        /// Must be called outside any open SpriteBatch.Begin, because DrawString begins its own
        /// batch.
        /// </summary>
        public void DrawText(SpriteBatch SB, string text, Vector2 pos, Color color)
        {
            DrawString(SB, m_font, text, pos, color, 1);
        }

        public void DrawText2(SpriteBatch SB, string text, Vector2 pos)
        {
            DrawText2(SB, text, pos, Color.White);
        }

        public void DrawText2(SpriteBatch SB, string text, Vector2 pos, Color color)
        {
            DrawString(SB, m_font2, text, pos, color, 1);
        }

        /// <summary>
        /// Subtitles: the large font with a black outline so they read over any picture.
        /// </summary>
        public void DrawText3(SpriteBatch SB, string text, Vector2 pos, Color color)
        {
            DrawString(SB, m_font2, text, pos, color, 2);
        }

        /// <summary>
        /// An outline of 1 gives a drop shadow only; above 1, three corner copies are added so the
        /// text has black on every side. The shadow's alpha follows the text's: an A of 128 gives
        /// black at about 0.5.
        /// </summary>
        protected void DrawString(SpriteBatch SB, SpriteFont font, string text, Vector2 pos, Color color, int outline)
        {
            Color shadow = Color.Black * (color.A / 255.0f);
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            if (outline > 1)
            {
                SB.DrawString(font, text, pos + new Vector2(-1, -1), shadow);
                SB.DrawString(font, text, pos + new Vector2(1, -1), shadow);
                SB.DrawString(font, text, pos + new Vector2(-1, 1), shadow);
            }
            SB.DrawString(font, text, pos + new Vector2(1, 2), shadow);
            SB.DrawString(font, text, pos, color);
            SB.End();
        }
    }
}
