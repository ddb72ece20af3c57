/*
 * Defines an inventory item that loads large and medium icon textures and sets its name,
 * description and ID. Unlike the other items, it names an examine model with a string and loads no
 * model folder.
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
    public class GunLoaded : Item
    {
        /// <summary>
        /// The same constant is copied into m_id, so the item's ID and this class constant always
        /// agree.
        /// </summary>
        public const string ID = "GunLoaded";

        public GunLoaded(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Gun/gun");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Gun/gun_medium");
            // A model name is assigned here where Handcuffs and Key03 call LoadExamineModel with a
            // content folder.
            m_examine_model_from_item = "Gun";

            m_name = "Gun";
            m_desc = "Loaded with one bullet.";
            m_id = ID;
        }
    }
}
