/*
 * Defines the key inventory item. It loads its large and medium icons and its examine model from
 * the Key01 content folder, then sets its name, description and id.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Game.Inventory.Items
{
    public class Key01 : Item
    {
        /// <summary>
        /// The well view in View_2_Well offers this id through AskPickup when its bucket is
        /// examined.
        /// </summary>
        public const String ID = "Key01";

        public Key01(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Key01/key");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Key01/key_medium"); ;

            LoadExamineModel(CM, "Inventory/Items/Key01/Model/");

            m_name = "Key";
            m_desc = "Key";
            m_id = Key01.ID;
        }
    }
}
