/*
 * Inventory item that results from combining the bucket with its handle; it loads icons and an
 * examine model and sets its own name and description.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PELSARACore;
using SGSXML;

namespace Game.Inventory.Items
{
    public class BucketWithHandle : Item
    {
        /// <summary>
        /// Equals the result id that Bucket registers for its BucketHandle combination.
        /// </summary>
        public const string ID = "BucketWithHandle";

        public BucketWithHandle(Game game, ContentManager CM)
            :
            base(game)
        {

            m_icon_large          = CM.Load<Texture2D>("Inventory/Items/BucketWithHandle/hink");
            m_icon_medium         = CM.Load<Texture2D>("Inventory/Items/BucketWithHandle/hink_medium");

            // The examine model is read from the Model folder under this item's content path.
            LoadExamineModel(CM, "Inventory/Items/BucketWithHandle/Model/");

            // The shown name is Bucket, the same as the Bucket item's name, so the two bucket
            // items differ only by id and description.
            m_name                = "Bucket";
            m_desc                = "Bucket with handle.";
            m_id                  = ID;

            



        }
        
        
    }
}
