/*
 * Defines the Bullet inventory item. The constructor loads its icons and examine model, uses its
 * ID as name, description and id, and registers what it can be combined with.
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
    public class Bullet : Item
    {
        public const string ID = "Bullet";
        public Bullet(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Bullet/bullet");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Bullet/bullet_medium");
            LoadExamineModel(CM, "Inventory/Items/Bullet/Model/");
            m_name = ID;
            m_desc = ID;
            m_id = ID;
            // The two combine lists are filled in step, so the entry at index 0 pairs combining
            // with Gun with the result GunLoaded.
            m_combine_id.Add("Gun");
            m_combine_result_id.Add("GunLoaded");
        }
    }
}
