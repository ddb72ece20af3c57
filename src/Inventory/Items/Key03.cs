/*
 * Defines an inventory item that loads its icon textures and examine model from the Key03 content
 * folder, whose files are handcuffs_key art. It is shown to the player as "Key".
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
    public class Key03 : Item
    {
        public const string ID = "Key03";

        public Key03(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Key03/handcuffs_key");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Key03/handcuffs_key_medium");

            LoadExamineModel(CM, "Inventory/Items/Key03/Model/");

            // Only the display name and description are "Key".
            m_name = "Key";
            m_desc = "Key";
            // m_id keeps the class constant "Key03", so it differs from the name shown to the
            // player.
            m_id = ID;
        }
    }
}
