/*
 * Inventory item for the bucket without its handle. It loads its icons and examine model from
 * Inventory/Items/Bucket and declares one combination rule that turns it into BucketWithHandle.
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
    public class Bucket : Item
    {
        public const string ID = "Bucket";

        public Bucket(Game game, ContentManager CM)
            :
            base(game)
        {

            m_icon_large          = CM.Load<Texture2D>("Inventory/Items/Bucket/hink_utanhandtag");
            m_icon_medium         = CM.Load<Texture2D>("Inventory/Items/Bucket/hink_utanhandtag_medium");

            LoadExamineModel(CM, "Inventory/Items/Bucket/Model/");
        
            m_name                = ID;
            // The description differs from the name, unlike items that reuse ID for both.
            m_desc                = "The handle is missing ...";
            m_id                  = ID;
            

            // Combining with the handle gives a bucket with handle
            m_combine_id.Add    ("BucketHandle");
            // The combine id and its result are added together, so they sit at the same position
            // in their two lists. The result string equals BucketWithHandle.ID.
            m_combine_result_id.Add("BucketWithHandle");



        }
        
        
    }
}
