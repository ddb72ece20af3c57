/*
 * Defines the inventory item with ID Key02, shown to the player as "Key". The constructor loads
 * the item's large and medium icons and its examine model from the Key02 content folder, then sets
 * its name, description and id.
 */
using System.Xml.Serialization;
//
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
//
using SGSXML;
using PELSARACore;

namespace Game.Inventory.Items
{
    public class Key02 : Item
    {
        public const string ID = "Key02";
        public Key02(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Key02/key");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Key02/key_medium");
            LoadExamineModel(CM, "Inventory/Items/Key02/Model/");
            m_name = "Key";
            m_desc = "Key";
            m_id = ID;
        }
    }
}
