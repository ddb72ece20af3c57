using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// A still image over the whole view.
    /// </summary>
    public class Scene
    {
        public Texture2D m_texture = null;

        public Scene(Texture2D texture)
        {
            m_texture = texture;
        }

        /// <summary>
        /// Drops the texture; the loader owns it.
        /// </summary>
        public virtual void Clear()
        {
            m_texture = null;
        }

        public virtual void Update(TimeSpan elapsed)
        {
        }

        public virtual void Draw(SpriteBatch SB)
        {
            Draw(SB, 1.0f);
        }

        /// <summary>
        /// Draws with the given alpha, for a scene fading out over another.
        /// </summary>
        public virtual void Draw(SpriteBatch SB, float alpha)
        {
            if (m_texture == null)
            {
                return;
            }

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            SB.Draw(m_texture, Game.VIEW_RECT, Color.White * alpha);
            SB.End();
        }
    }
}
