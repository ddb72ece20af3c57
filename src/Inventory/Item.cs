/*
 * Base of every inventory item: its id, shown name and description, two icon sizes, what it
 * combines with, and how it looks while examined (a model the inventory turns in a render target,
 * or a 2D image).
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game.Inventory
{
    public class Item
    {
        protected Game m_game;

        public string m_id = "";
        public string m_name = "";
        public string m_desc = "";
        public Texture2D m_icon_large;
        public Texture2D m_icon_medium;
        public Texture2D m_examine_image;
        public Model m_examine_model;
        /// <summary>
        /// When set, the examine model is the one of the item with this id.
        /// </summary>
        public string m_examine_model_from_item = "";

        /// <summary>
        /// Parallel lists: combining with m_combine_id[i] gives the item m_combine_result_id[i].
        /// </summary>
        public List<string> m_combine_id;
        public List<string> m_combine_result_id;

        public Item(Game game)
        {
            m_game = game;
            m_combine_id = new List<string>();
            m_combine_result_id = new List<string>();
        }

        /// <summary>
        /// The model is "model" inside the given folder, e.g. "Inventory/Items/Bucket/Model/model".
        /// </summary>
        protected void LoadExamineModel(ContentManager CM, string folder)
        {
            m_examine_model = CM.Load<Model>(folder + "model");
        }

        /// <summary>
        /// Drops the references; the content manager that loaded them owns the content.
        /// </summary>
        public virtual void Clear()
        {
            m_icon_large = null;
            m_icon_medium = null;
            m_examine_image = null;
            m_examine_model = null;
        }

        public virtual void Reset()
        {
        }

        public virtual void Update(TimeSpan elapsed)
        {
        }

        public virtual void onExamine()
        {
        }

        public virtual void DrawExamineImage(SpriteBatch SB, Color color)
        {
            if (m_examine_image == null)
            {
                return;
            }

            Vector2 pos = new Vector2((Game.VIEW_RECT.Width - m_examine_image.Width) / 2, (Game.VIEW_RECT.Height - m_examine_image.Height) / 2);
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            SB.Draw(m_examine_image, pos, color);
            SB.End();
        }

        /// <summary>
        /// RT holds the model as the inventory rendered it, over a transparent background.
        /// </summary>
        public virtual void DrawExamineModel(SpriteBatch SB, RenderTarget2D RT, Color color)
        {
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            SB.Draw(RT, Game.VIEW_RECT, color);
            SB.End();
        }
    }
}
