/*
 * Builds the wooden plate item: the constructor loads its large and medium icons, whose assets are
 * named puzzlepiece, plus an examine model, then sets the shown name, description and ID.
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
    public class Plate : Item
    {
        /// <summary>
        /// Copied into m_id below, so item lookups by this string match.
        /// </summary>
        public const string ID = "Plate";

        public Plate(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Plate/puzzlepiece");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Plate/puzzlepiece_medium");
            LoadExamineModel(CM, "Inventory/Items/Plate/Model/");
            m_name = "Wooden Plate";
            m_desc = "It's a wooden plate with some kind of pattern on it.";
            m_id = ID;
        }
    }
}
