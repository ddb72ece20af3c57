/*
 * Defines a diary page item whose body text is built in the constructor; the shared diary page
 * behaviour comes from the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.Inventory.Items
{
    public class DiaryPage07 : DiaryPage
    {
        public const string ID = "DiaryPage07";

        public DiaryPage07(Game game, ContentManager CM)
            : base(game, CM)
        {
            m_id = ID;
            // Plain assignment replaces any text the base constructor set; later lines append with
            // \n\r breaks, and the entry ends mid-sentence on an ellipsis.
            m_text = "August 3\n\r\n\r";          
            m_text += "Mom is still not answering the phone. I'm starting to get worried.\n\r";
            m_text += "I'm a slave that can't go anywhere. I hate this, I hate him and I hate myse_f!!!\n\r";
            m_text += "I cut, cut, cut, cut myself just to feel that I'm alive.\n\r";
            m_text += "He seems to enjoy seeing my blood. He probably wishes that I was dead.\n\r\n\r";
            m_text += "He wants me to play dead when we ...";
        }

    }
}
