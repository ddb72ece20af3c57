/*
 * Defines the toy inventory item. The constructor loads its large and medium icons and its 3D
 * examine model from the ToyRaccoon content folder, then sets the displayed name, the description
 * and the item ID.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PELSARACore;

namespace Game.Inventory.Items
{
    public class ToyRaccoon : Item
    {
        /// <summary>
        /// Public constant so other code can name this item without holding an instance.
        /// </summary>
        public const string ID = "ToyRaccoon";

        public ToyRaccoon(Game game, ContentManager CM) : base(game)
        {
            
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/ToyRaccoon/raccoon");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/ToyRaccoon/raccoon_medium");
            LoadExamineModel(CM, "Inventory/Items/ToyRaccoon/Model/");

            m_name = "Toy";
            m_desc = "Some kind of toy. Looks like a raccoon.";
            m_id = ID;
        }

    }
}
