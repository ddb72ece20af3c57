/*
 * Diary page item that keeps everything the DiaryPage base constructor sets up and replaces only
 * the id and the page text.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PELSARACore;
using SGSXML;

namespace Game.Inventory.Items
{
    public class DiaryPage10 : DiaryPage
    {
        /// <summary>
        /// This page's own ID; the DiaryPage base class has none.
        /// </summary>
        public const string ID = "DiaryPage10";
        public DiaryPage10(Game game, ContentManager CM)
            :
            base(game, CM)
        {
            m_id                        = ID;
            // The text is built by appending lines separated by \n\r, with a blank line after the
            // heading line.
            m_text = "August 21\n\r\n\r";
            m_text += "I've hidden the gun behind the priest in my room.\n\r";
            m_text += "I know that I need to d_ this. I only have one bullet. It's either him or me.";
        }
    }
}
