/*
 * Defines the compass inventory item. It loads large and medium icons and a 3D examine model from
 * the Compass content folder, then uses the ID string for the name, the description and the ID.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PELSARACore;

namespace Game.Inventory.Items
{
    public class Compass : Item
    {
        public const string ID = "Compass";

        public Compass(Game game, ContentManager CM) : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Compass/compass");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Compass/compass_medium");
            LoadExamineModel(CM, "Inventory/Items/Compass/Model/");

            // Name and description both show the raw ID text.
            m_name = ID;
            m_desc = ID;
            m_id = ID;
            
        }
    }
}
