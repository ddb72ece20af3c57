/*
 * A single diary page item: the constructor passes the game and content manager to DiaryPage, then
 * sets the page's identifier and builds its display text line by line.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game.Inventory.Items
{
    /// <summary>
    /// Each page has its own ID constant; the DiaryPage base class has none.
    /// </summary>
    public class DiaryPage06 : DiaryPage
    {
        public const string ID = "DiaryPage06";

        public DiaryPage06(Game game, ContentManager CM)
            : base(game, CM)
        {
            m_id = DiaryPage06.ID;
            // The first line is assigned and the rest appended with +=. Lines end in \n\r, and a
            // doubled \n\r leaves a blank line after the date and before the final paragraph.
            m_text = "July 28\n\r\n\r";
            m_text += "Oswald and I have been together for three months now.\n\r";
            m_text += "She was right, my own mother who I didn't trust was right!\n\r";
            m_text += "I haven't talked to h_r in months but miss her so much.\n\r";
            m_text += "I need her right now but she doesn't answer the phone and\n\r";
            m_text += "I'm not allowed to visit her. He has full control over me.\n\r\n\r";
            m_text += "Yesterday he hit me, he has done that a few times ... I accept that.\n\r";
            m_text += "There's nothing else I can do ...";
        }
    }
}
