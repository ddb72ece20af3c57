/*
 * Implements the diary inventory item, which lets the player page through the diary pages they
 * have collected while examining it. onExamine reads which of the ten pages are owned from the
 * DiaryPageNN game states. If no page is selected yet, it opens the first owned one. Update turns
 * left and right input into single steps through GetPrevDiaryPage and GetNextDiaryPage, which skip
 * unowned pages and mark the page they reach as read. DrawExamineImage draws the current page
 * item's examine image and then a centred strip of page numbers, coloured by whether each page is
 * owned, read or current.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.Inventory.Items
{
    public class Diary : Item
    {
        public const string ID = "Diary";

        /// <summary>
        /// Item for the page being shown; drawing is delegated to it. It stays null until an owned
        /// page is found.
        /// </summary>
        protected Item m_current_page;
        /// <summary>
        /// One-based number of the current page, or -1 when none is chosen. The value -1 makes
        /// onExamine search for the first owned page.
        /// </summary>
        protected int m_current_page_num = -1;

        /// <summary>
        /// Index i-1 holds whether page i is owned. GetAvailablePages refreshes it on each examine,
        /// and DrawExamineImage reads it for the number colours.
        /// </summary>
        protected bool[] m_available_pages = new bool[10];

        public Diary(Game game, Microsoft.Xna.Framework.Content.ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Diary/diary");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Diary/diary_medium");

            m_name = ID;
            m_desc = ID;
            m_id = ID;
        }

        public override void Clear()
        {
            m_current_page = null;
            // With the array nulled, any later call to GetAvailablePages or DrawExamineImage would
            // throw, so the item cannot be examined after Clear.
            m_available_pages = null;

            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();

            // Only a quick load forgets the selected page, so the next examine reopens on the
            // first owned page. Otherwise the last page reached is kept.
            if (m_game.m_quick_load)
            {
                m_current_page_num = -1;
            }
        }

        protected void GetAvailablePages()
        {
            string state = "";

            for (int i = 1; i <= 10; i++)
            {
                // Ownership keys are zero-padded, so page 3 reads DiaryPage03. Only the exact
                // value "1" counts as owned; an empty or any other value does not.
                state = "DiaryPage" + i.ToString("00");

                if (m_game.m_game_data.GetState(state) == "1")
                {
                    m_available_pages[i-1] = true;
                }
                else
                {
                    m_available_pages[i-1] = false;
                }
            }
        }

        protected Item GetNextDiaryPage(int page)
        {
            string state = "";

            // Scans upward from the page after the given one and stops at the first owned page.
            // Example: from page 0, with pages 3 and 5 owned, page 3 is returned and becomes
            // current. From page 5 with nothing higher owned, null is returned and the current
            // number stays 5.
            for (int i = page + 1; i <= 10; i++)
            {
                state = "DiaryPage" + i.ToString("00");

                if (m_game.m_game_data.GetState(state) == "1")
                {
                    // The read key uses the unpadded number, for example ReadDiaryPage3, unlike
                    // the padded ownership key. A page is marked read as soon as it is reached.
                    m_game.m_game_data.SetState("ReadDiaryPage" + i.ToString(), "1");

                    m_current_page_num = i;

                    // The page item is looked up in the inventory under the same padded key as its
                    // ownership state.
                    return m_game.m_inventory.GetItem(state);
                }
            }

            return null;
        }

        protected Item GetPrevDiaryPage(int page)
        {
            string state = "";

            // Mirrors GetNextDiaryPage but scans downward. Called with -1 or 1, the loop never
            // runs and null is returned.
            for (int i = page - 1; i >= 1; i--)
            {
                state = "DiaryPage" + i.ToString("00");

                if (m_game.m_game_data.GetState(state) == "1")
                {
                    m_game.m_game_data.SetState("ReadDiaryPage" + i.ToString(), "1");

                    m_current_page_num = i;

                    return m_game.m_inventory.GetItem(state);
                }
            }

            return null;
        }

        public override void onExamine()
        {
            base.onExamine();

            GetAvailablePages();

            // A page chosen earlier is kept across examines; only the unset value -1 starts a
            // fresh search from page 1.
            if (m_current_page_num == -1)
            {
                m_current_page = GetNextDiaryPage(0);
            }
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            KeyboardState ks = Keyboard.GetState();

            GamePadState gs = GamePad.GetState(Game.PLAYER_INDEX);
            // A stick X value of -0.2 or less, D-pad left or the Left key each count as a left
            // press. The right-hand block uses the mirrored +0.2 threshold.
            if (gs.ThumbSticks.Left.X <= -0.2f || 
                GamePad.GetState(Game.PLAYER_INDEX).DPad.Left == ButtonState.Pressed ||
                ks.IsKeyDown(Keys.Left))
            {
                // The pressed flags are stored on the game object and cleared only on release, so
                // holding a direction moves one page per press rather than one page per frame.
                if (m_game.m_d_left_pressed == false)
                {
                    m_game.m_d_left_pressed = true;

                    Item p_item = GetPrevDiaryPage(m_current_page_num);

                    // At the first owned page nothing changes, so the current page stays in view
                    // instead of going blank.
                    if (p_item != null)
                    {
                        m_current_page = p_item;
                    }
                }
            }
            else
            {
                m_game.m_d_left_pressed = false;
            }

            gs = GamePad.GetState(Game.PLAYER_INDEX);
            if (gs.ThumbSticks.Left.X >= 0.2f ||
                GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed ||
                ks.IsKeyDown(Keys.Right))
            {
                if (m_game.m_d_right_pressed == false)
                {
                    m_game.m_d_right_pressed = true;

                    Item n_item = GetNextDiaryPage(m_current_page_num);

                    if (n_item != null)
                    {
                        m_current_page = n_item;
                    }
                }
            }
            else
            {
                 m_game.m_d_right_pressed = false;
            }
        }

        public override void DrawExamineImage(SpriteBatch SB, Color color)
        {
            if (m_current_page != null)
            {
                m_current_page.DrawExamineImage(SB, color);
            }

            // The number strip is drawn only for the pure white pass. Any other colour returns
            // right after the page image.
            if (color != Color.White)
            {
                return;
            }

            Vector2 vec = Vector2.Zero;
            float length = 0.0f;
            float height = 0.0f;

            // First pass measures the whole strip: each number's width plus 10 pixels of spacing,
            // with the current page measured in m_font2. height keeps the height of the last
            // number measured in m_font, and that height places the strip vertically.
            for (int i = 1; i <= 10; i++)
            {
                if (i == m_current_page_num)
                {
                    vec = m_game.m_hud.m_font2.MeasureString(i.ToString());
                }
                else
                {
                    vec = m_game.m_hud.m_font.MeasureString(i.ToString());

                    height = vec.Y;
                }

                length += vec.X + 10;
            }

            // Centres the strip horizontally in VIEW_RECT and sets its top so the text ends 3
            // pixels above the bottom of TS_AREA.
            Vector2 r_vec = new Vector2(((Game.VIEW_RECT.Width - length) / 2), Game.TS_AREA.Bottom - height - 3.0f);

            for (int i = 1; i <= 10; i++)
            {
                if (i != m_current_page_num)
                {
                    vec = m_game.m_hud.m_font.MeasureString(i.ToString());

                    // Owned but unread pages are drawn yellow, read pages gray, and unowned pages
                    // dim black.
                    if (m_available_pages[i - 1] == true)
                    {
                        if (m_game.m_game_data.GetState("ReadDiaryPage" + i.ToString()) != "1")
                        {
                            m_game.m_hud.DrawText(SB, i.ToString(), r_vec, Color.Yellow * 0.75f);
                        }
                        else
                        {
                            m_game.m_hud.DrawText(SB, i.ToString(), r_vec, Color.Gray * 0.75f);
                        }
                    }
                    else
                    {
                        m_game.m_hud.DrawText(SB, i.ToString(), r_vec, Color.Black * 0.5f);
                    }
                }
                else
                {
                    // Drawing the current number also marks that page read, so a page opened by
                    // onExamine is recorded even without stepping to it.
                    m_game.m_game_data.SetState("ReadDiaryPage" + i.ToString(), "1");

                    vec = m_game.m_hud.m_font2.MeasureString(i.ToString());
                    
                    m_game.m_hud.DrawText2(SB, i.ToString(), new Vector2(r_vec.X, r_vec.Y - 3), Color.White);
                }

                // Advances by the same widths the measuring loop used, so the drawn strip spans
                // exactly the computed length.
                r_vec.X += vec.X + 10;
            }

            // Below the strip, the m_LS texture sits at the left of TS_AREA, and a SELECT PAGE
            // label is drawn to its right. Both are aligned to the bottom edge.
            r_vec.X = Game.TS_AREA.Left;
            r_vec.Y = Game.TS_AREA.Bottom - m_game.m_inventory.m_LS.Height + 7;

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            SB.Draw(m_game.m_inventory.m_LS, r_vec, Color.White);
            SB.End();

            string s = "SELECT PAGE";
            vec = m_game.m_hud.m_font.MeasureString(s);
            r_vec.X = r_vec.X + (m_game.m_inventory.m_LS.Width + 10);
            r_vec.Y = Game.TS_AREA.Bottom - vec.Y;
            m_game.m_hud.DrawText(SB, s, r_vec, m_game.m_hud.m_color);
        }
    }
}
