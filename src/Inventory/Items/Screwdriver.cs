/*
 * Builds the screwdriver item from content: the constructor loads two icon sizes and an examine
 * model from one asset folder, and uses the ID string for the name, description and ID alike.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace Game.Inventory.Items
{
    public class Screwdriver : Item
    {
        /// <summary>
        /// Also stored in m_id, so item lookups by this constant find this object.
        /// </summary>
        public const string ID = "Screwdriver";

        public Screwdriver(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Screwdriver/screwdriver");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Screwdriver/screwdriver_medium");
            LoadExamineModel(CM, "Inventory/Items/Screwdriver/Model/");
            m_name = ID;
            m_desc = ID;
            m_id = ID;
        }
    }
}
