/*
 * Defines the ring item, loading its two icons and examine model from Inventory/Items/Ring; both
 * combine lists stay empty.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    public class Ring : Item
    {
        public const String ID = "Ring";

        public Ring( Game game, ContentManager CM )
            : base( game )
        {
            m_icon_large = CM.Load<Texture2D>( "Inventory/Items/Ring/ring" );
            m_icon_medium = CM.Load<Texture2D>( "Inventory/Items/Ring/ring_medium" );

            LoadExamineModel( CM, "Inventory/Items/Ring/Model/" );

            // The shown name reuses the id, so changing ID also changes the name players see.
            m_name = ID;
            m_desc = "A small ring.";
            m_id = ID;
        }
    }
}
