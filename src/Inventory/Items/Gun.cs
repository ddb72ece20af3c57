/*
 * Defines the unloaded gun inventory item: it loads its two icons and examine model from content
 * and registers Bullet as the item it combines with, yielding GunLoaded.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.Inventory.Items
{
    public class Gun : Item
    {
        public const string ID = "Gun";

        public Gun(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Gun/gun");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Gun/gun_medium");
            LoadExamineModel(CM, "Inventory/Items/Gun/Model/");

            m_name = ID;
            m_desc = "It's not loaded.";
            m_id = ID;
            // Both entries are added in the same step, so each combine id sits at the same index
            // as its result id.
            m_combine_id.Add("Bullet");
            m_combine_result_id.Add("GunLoaded");
        }
    }
}
