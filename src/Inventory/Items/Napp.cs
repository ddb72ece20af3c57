/*
 * Defines an inventory item displayed as "Pacifier". Its constructor loads the large and medium
 * icons and the examine model from the Napp content folder, while the id stays the ID constant.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    public class Napp : Item
    {
        public const String ID = "Napp";

        public Napp( Game game, ContentManager CM )
            : base( game )
        {
            m_icon_large = CM.Load<Texture2D>( "Inventory/Items/Napp/napp" );
            m_icon_medium = CM.Load<Texture2D>( "Inventory/Items/Napp/napp_medium" );

            LoadExamineModel( CM, "Inventory/Items/Napp/Model/" );

            m_name = "Pacifier";
            m_desc = "Pacifier";
            m_id = ID;
        }
    }
}
