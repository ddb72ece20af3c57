/*
 * Defines the cross inventory item. Its constructor loads the large and medium icon textures and
 * the examine model from the item's content folder, then uses ID as the name, description and id.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    public class Cross : Item
    {
        public const String ID = "Cross";

        public Cross( Game game, ContentManager CM )
            : base( game )
        {
            m_icon_large = CM.Load<Texture2D>( "Inventory/Items/Cross/cross" );
            m_icon_medium = CM.Load<Texture2D>( "Inventory/Items/Cross/cross_medium" );

            LoadExamineModel( CM, "Inventory/Items/Cross/Model/" );

            m_name = ID;
            m_desc = ID;
            m_id = ID;
        }
    }
}
