/*
 * Defines the light bulb item: the constructor loads both icon sizes and the examine model from
 * its own content folder, and it combines with nothing.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game.Inventory.Items
{
    public class Lightbulb : Item
    {
        public const String ID = "Lightbulb";

        public Lightbulb( Game game, ContentManager CM )
            : base( game )
        {
            m_icon_large = CM.Load<Texture2D>( "Inventory/Items/Lightbulb/lightbulb" );
            m_icon_medium = CM.Load<Texture2D>( "Inventory/Items/Lightbulb/lightbulb_medium" );

            // The trailing slash matters, since LoadExamineModel appends "model" straight onto the
            // folder.
            LoadExamineModel( CM, "Inventory/Items/Lightbulb/Model/" );

            m_name = "Light bulb";
            m_desc = "A light bulb.";
            m_id = ID;
        }
    }
}
