using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// An animation over the whole view, advanced while it is the current scene.
    /// </summary>
    public class SceneAnimation : Scene
    {
        public Animation2D m_animation = null;

        public SceneAnimation(Animation2D anim, Animation2D.LOOP_TYPE loop)
            : base(null)
        {
            m_animation = anim;
            if (m_animation != null)
            {
                m_animation.Play(loop);
            }
        }

        /// <summary>
        /// Only drops the reference: the animation belongs to the area's loader and may be
        /// shared with other views.
        /// </summary>
        public override void Clear()
        {
            m_animation = null;
            base.Clear();
        }

        public override void Update(TimeSpan elapsed)
        {
            if (m_animation != null)
            {
                m_animation.Update(elapsed);
            }
        }

        public override void Draw(SpriteBatch SB, float alpha)
        {
            if (m_animation == null)
            {
                return;
            }

            m_animation.Draw(SB, Game.VIEW_RECT,
                             new Rectangle(0, 0, m_animation.m_width, m_animation.m_height),
                             Color.White * alpha);
        }
    }
}
