/*
 * Defines the lockpick inventory item. Its constructor loads the large and medium icon textures
 * and the examine model from the item's content folder, and uses ID as the name, description and
 * id.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    public class Lockpick : Item
    {
        public const String ID = "Lockpick";

        public Lockpick( Game game, ContentManager CM )
            : base( game )
        {
            m_icon_large = CM.Load<Texture2D>( "Inventory/Items/Lockpick/lockpick_both" );
            m_icon_medium = CM.Load<Texture2D>( "Inventory/Items/Lockpick/lockpick_both_medium" );

            LoadExamineModel( CM, "Inventory/Items/Lockpick/Model/" );

            m_name = ID;
            m_desc = ID;
            m_id = ID;
        }
    }
}
