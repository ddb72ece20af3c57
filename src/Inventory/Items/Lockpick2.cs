using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    public class Lockpick2 : Item
    {
        /// <summary>
        /// The second part; with Lockpick1 it combines into Lockpick.
        /// </summary>
        public const String ID = "Lockpick2";

        public Lockpick2( Game game, ContentManager CM )
            : base( game )
        {
            m_icon_large = CM.Load<Texture2D>( "Inventory/Items/Lockpick2/lockpick2" );
            m_icon_medium = CM.Load<Texture2D>( "Inventory/Items/Lockpick2/lockpick2_medium" );

            LoadExamineModel( CM, "Inventory/Items/Lockpick2/Model/" );

            m_name = "Lockpick part";
            m_desc = "Lockpick part";
            m_id = ID;

            // Added in step, so index 0 of each list pairs the other part with the whole lockpick.
            m_combine_id.Add( "Lockpick1" );
            m_combine_result_id.Add( "Lockpick" );
        }
    }
}
