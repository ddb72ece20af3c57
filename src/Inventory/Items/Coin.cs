/*
 * Defines the coin inventory item. It loads a large and a medium icon and an examine model from
 * the Coin content folder, and it uses the ID string as its name, its description and its
 * identifier.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.Inventory.Items
{
    public class Coin : Item
    {
        public const string ID = "Coin";

        public Coin(Game game, Microsoft.Xna.Framework.Content.ContentManager CM) : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Coin/coin");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Coin/coin_medium");

            // The model folder path ends in a slash, which LoadExamineModel receives as given.
            LoadExamineModel(CM, "Inventory/Items/Coin/Model/");

            m_name = ID;
            m_desc = ID;
            m_id = ID;
        }
    }
}
