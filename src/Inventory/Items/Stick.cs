/*
 * Defines the stick item, loading its two icons and examine model from Inventory/Items/Stick; both
 * combine lists stay empty, so it combines with nothing.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    public class Stick : Item
    {
        public const String ID = "Stick";

        public Stick( Game game, ContentManager CM )
            : base( game )
        {
            m_icon_large = CM.Load<Texture2D>( "Inventory/Items/Stick/stick" );
            m_icon_medium = CM.Load<Texture2D>( "Inventory/Items/Stick/stick_medium" );

            LoadExamineModel( CM, "Inventory/Items/Stick/Model/" );

            // The shown name is the id itself, "Stick".
            m_name = ID;
            m_desc = "A long stick.";
            m_id = ID;
        }
    }
}
