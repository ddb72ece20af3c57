/*
 * Defines an inventory item shown to the player as "Lockpick part". Its constructor loads the
 * icons and examine model from the Lockpick1 content folder, but the id stays the ID constant
 * rather than the display name.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    public class Lockpick1 : Item
    {
        public const String ID = "Lockpick1";

        public Lockpick1( Game game, ContentManager CM )
            : base( game )
        {
            m_icon_large = CM.Load<Texture2D>( "Inventory/Items/Lockpick1/lockpick1" );
            m_icon_medium = CM.Load<Texture2D>( "Inventory/Items/Lockpick1/lockpick1_medium" );

            LoadExamineModel( CM, "Inventory/Items/Lockpick1/Model/" );

            m_name = "Lockpick part";
            m_desc = "Lockpick part";
            m_id = ID;
        }
    }
}
