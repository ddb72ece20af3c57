/*
 * Inventory item whose icons, examine model and text all load at construction from content under
 * Inventory/Items/Pipe. Name, description and id are all set to the ID constant, so the item shows
 * the same string as its name and its description.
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
    public class Pipe : Item
    {
        public const string ID = "Pipe";

        public Pipe(Game game, ContentManager CM)
            :
            base(game)
        {

            // Both icon sizes load through the ContentManager here, so a missing asset fails when
            // the item is built rather than when it is shown.
            m_icon_large          = CM.Load<Texture2D>("Inventory/Items/Pipe/drain");
            m_icon_medium         = CM.Load<Texture2D>("Inventory/Items/Pipe/drain_medium");

            LoadExamineModel(CM, "Inventory/Items/Pipe/Model/");

            m_name                = ID;
            m_desc                = ID;
            m_id                  = ID;

        }


    }
}
