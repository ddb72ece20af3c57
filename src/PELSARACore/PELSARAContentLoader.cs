using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace PELSARACore
{
    /// <summary>
    /// Loads content through its own ContentManager, which keeps one instance per name until
    /// Unload, and keeps the texture animations registered with AddContent under their folder.
    /// </summary>
    public class PELSARAContentLoader
    {
        private ContentManager m_content = null;

        private Dictionary<string, object> m_contents = new Dictionary<string, object>();

        public PELSARAContentLoader(IServiceProvider services, string root)
        {
            m_content = new ContentManager(services, root);
        }

        public Texture2D LoadTexture(string path)
        {
            return m_content.Load<Texture2D>(path);
        }

        public SoundEffect LoadSound(string path)
        {
            return m_content.Load<SoundEffect>(path);
        }

        public SpriteFont LoadFont(string path)
        {
            return m_content.Load<SpriteFont>(path);
        }

        public Model LoadModel(string path)
        {
            return m_content.Load<Model>(path);
        }

        /// <summary>
        /// Registers the animation under the folder it was built from, the key for GetContent.
        /// </summary>
        public void AddContent(Game.TextureAnimation anim)
        {
            m_contents[anim.m_folder] = anim;
        }

        /// <summary>
        /// The same instance on every call; null for a key never added.
        /// </summary>
        public object GetContent(string key)
        {
            object content = null;
            m_contents.TryGetValue(key, out content);
            return content;
        }

        public void Unload()
        {
            foreach (object content in m_contents.Values)
            {
                Game.TextureAnimation anim = content as Game.TextureAnimation;
                if (anim != null)
                {
                    anim.Clear();
                }
            }
            m_contents.Clear();

            m_content.Unload();
        }
    }
}
