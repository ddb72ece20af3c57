/*
 * Defines readable diary pages. DiaryPage loads the shared diary icon and reuses the large one as
 * its examine image instead of a model. While the inventory asks whether to pick the page up, it
 * draws that icon at double size; in every other state it draws the page text centred with the HUD
 * font. DiaryPage01 supplies the ID and the text for one page.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace Game.Inventory.Items
{
    public class DiaryPage : Item
    {
        /// <summary>
        /// Starts empty; subclasses such as DiaryPage01 fill it in their constructors.
        /// </summary>
        protected string m_text = "";

        public DiaryPage(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Diary/diary");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Diary/diary_medium");
            // No examine model is loaded; the large icon doubles as the examine image.
            m_examine_image = m_icon_large;
            m_name = "Diary Page";
            m_desc = "Diary Page";
        }

        public override void DrawExamineImage(SpriteBatch SB, Color color)
        {
            // Only the pickup prompt shows the icon; every other inventory state shows the text.
            if (m_game.m_inventory.m_state == Inventory.INVENTORY_STATE.ASK_PICKUP)
            {
                if (m_examine_image != null)
                {
                    // Centres the icon drawn at twice its size, using integer division: a
                    // 200-pixel-wide image in a 1280-pixel view starts at (1280 - 400) / 2 = 440.
                    Vector2 pos = new Vector2((Game.VIEW_RECT.Width - (m_examine_image.Width * 2)) / 2, (Game.VIEW_RECT.Height - (m_examine_image.Height * 2)) / 2);

                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    SB.Draw(m_examine_image, pos, null, color, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                    SB.End();
                }
            }
            else
                DrawPage(SB, color);
        }

        protected void DrawPage(SpriteBatch SB, Color color)
        {
            Vector2 size = m_game.m_hud.m_font.MeasureString(m_text);
            // Horizontal centring uses the view width, but vertical centring uses the height of
            // TS_AREA instead of the view.
            Vector2 pos = new Vector2((Game.VIEW_RECT.Width - (int)size.X) / 2, (Game.TS_AREA.Height - (int)size.Y) / 2);
            m_game.m_hud.DrawText(SB, m_text, pos, color);
        }
    }

    public class DiaryPage01 : DiaryPage
    {
        public const string ID = "DiaryPage01";

        public DiaryPage01(Game game, ContentManager CM)
            : base(game, CM)
        {
            // Set here because the DiaryPage base constructor assigns no ID.
            m_id = ID;
            m_text = "March 31\n\r\n\r";
            m_text += "Well, he's gone on and on about it, day after day, but I didn't want to get into any relationship ...\n\r";
            m_text += "I said that I wanted to focus on myself and the little one right now.\n\r";
            m_text += "If I'm getting into any relationship, it must feel completely right ... and I don't feel like that.\n\r";
            m_text += "Now I'm fe_ling much better! And I've got butterflies in my stomach.\n\r";
            m_text += "It's been a long time since I've had that feeling.\n\r\n\r";
            m_text += "My mommy doesn't like him. She keeps saying:\n\r";
            m_text += "\"Anne, you need to think about yourself and the child\"\n\r";
            m_text += "\"He's only playing games with your mind\"\n\r";
            m_text += "\"He's too old for you\"\n\r\n\r";
            m_text += "Maybe she's right, she's a grandmother now so maybe I should listen to her.\n\r";
            m_text += "But it can't hurt to meet him once ... if I say no, he'll understand.";
        }
    }
}
