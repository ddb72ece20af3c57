/*
 * Defines one diary page item. After the DiaryPage base setup, the constructor stamps the item's
 * id from its ID constant and builds the page text as a dated entry.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Game.Inventory.Items
{
    public class DiaryPage09 : DiaryPage
    {
        public const String ID = "DiaryPage09";

        public DiaryPage09(Game game, ContentManager CM)
            : base(game, CM)
        {
            m_id = DiaryPage09.ID;

            // Lines are separated by a \n\r pair, and the pair is doubled where a paragraph break
            // is wanted.
            m_text = "August 15\n\r\n\r";
            m_text += "My mom is dead. She was found in her apartment. She has been dead for several days.\n\r";
            m_text += "I sho_ld've listened to her when she was still alive.\n\r\n\r";
            m_text += "I hate my life. I don't want to live like this.\n\r";
            m_text += "I miss my little baby, oh my dear little Chelsea!\n\r\n\r";
            m_text += "I know he's responsible for all of this ...";
        }
    }
}
