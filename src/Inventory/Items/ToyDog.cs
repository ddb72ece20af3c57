/*
 * Builds the toy item once from content: the constructor loads its two icon sizes and an examine
 * model from one asset folder, then sets the shown name, description and ID.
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
    public class ToyDog : Item
    {
        /// <summary>
        /// Copied into m_id, so lookups by this string match the item.
        /// </summary>
        public const string ID = "ToyDog";

        public ToyDog(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/ToyDog/dog");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/ToyDog/dog_medium");
            LoadExamineModel(CM, "Inventory/Items/ToyDog/Model/");
            m_name = "Toy";
            m_desc = "Some kind of toy. Looks like a dog.";
            m_id = ID;
        }
    }
}
