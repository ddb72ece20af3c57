/*
 * Sets up a diary page item. The DiaryPage base constructor runs first; this constructor then sets
 * the id and builds the page text as a series of route directions.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    public class DiaryPage03 : DiaryPage
    {
        public const String ID = "DiaryPage03";

        public DiaryPage03( Game game, ContentManager CM )
            : base( game, CM )
        {
            m_id = ID;

            // The first line assigns and every later line appends, so any reordering must keep the
            // plain assignment first, or earlier text is lost.
            m_text = "May 5\n\r\n\r";
            m_text += "Start in the hidden room.\n\r";
            m_text += "Tu_n east.\n\r";
            m_text += "Go forward.\n\r";
            m_text += "Turn north.\n\r";
            m_text += "Go forward.\n\r";
            m_text += "Turn west.\n\r";
            m_text += "Go forward.\n\r";
            m_text += "Turn south east.\n\r";
            m_text += "Go forward.\n\r";
            m_text += "Turn east.\n\r";
            m_text += "Enter the southern room.\n\r";
            m_text += "In the upper north west corner.";
        }
    }
}
