/*
 * Builds the bucket handle item: loads two icon sizes and an examine model, sets the name,
 * description and ID, and records that it combines with the item Bucket to give BucketWithHandle.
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
    public class BucketHandle : Item
    {
        public const string ID = "BucketHandle";

        public BucketHandle(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/BucketHandle/hinkhandtag");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/BucketHandle/hinkhandtag_medium");
            LoadExamineModel(CM, "Inventory/Items/BucketHandle/Model/");
            m_name = "Handle";
            m_desc = "Handle";
            m_id = ID;
            // Added in step with m_combine_result_id below, so index 0 of each list holds this
            // pair.
            m_combine_id.Add("Bucket");
            m_combine_result_id.Add("BucketWithHandle");
        }
    }
}
