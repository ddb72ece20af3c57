using System;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    /// <summary>
    /// One diary page. Its words are held by no file, so the page text stays empty.
    /// </summary>
    public class DiaryPage02 : DiaryPage
    {
        public const String ID = "DiaryPage02";

        public DiaryPage02( Game game, ContentManager CM )
            : base( game, CM )
        {
            m_id = ID;
        }
    }
}
