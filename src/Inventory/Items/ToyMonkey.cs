/*
 * Defines the toy monkey item, loading its two icons and examine model from
 * Inventory/Items/ToyMonkey; it combines with nothing.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    public class ToyMonkey : Item
    {
        public const String ID = "ToyMonkey";

        public ToyMonkey( Game game, ContentManager CM )
            : base( game )
        {
            m_icon_large = CM.Load<Texture2D>( "Inventory/Items/ToyMonkey/toymonkey" );
            m_icon_medium = CM.Load<Texture2D>( "Inventory/Items/ToyMonkey/toymonkey_medium" );

            LoadExamineModel( CM, "Inventory/Items/ToyMonkey/Model/" );

            // Unlike Ring and Stick, the shown name differs from the id.
            m_name = "Toy";
            m_desc = "Some kind of toy. Looks like a monkey.";
            m_id = ID;
        }
    }
}
