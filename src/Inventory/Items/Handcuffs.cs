/*
 * Defines an inventory item that loads its large and medium icon textures and an examine model
 * from the Handcuffs content folder. It then uses its ID constant for name, description and ID
 * alike.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using PELSARACore;

namespace Game.Inventory.Items
{
    public class Handcuffs : Item
    {
        public const string ID = "Handcuffs";

        public Handcuffs(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Handcuffs/handcuffs");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Handcuffs/handcuffs_medium");

            // The examine model is loaded from a folder path ending in a slash, the same form
            // Key03 uses.
            LoadExamineModel(CM, "Inventory/Items/Handcuffs/Model/");

            // Name and description both show the raw ID string, unlike Key03, which sets its own
            // display text.
            m_name = ID;
            m_desc = ID;
            m_id = ID;
        }
    }
}
