using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;
using Game.World;

namespace Game
{
    /// <summary>
    /// A view looking around from inside a cube. Subclasses fill m_SBS and add it to m_scenes
    /// themselves.
    /// </summary>
    public class SkyboxView : View
    {
        public SkyBoxScene m_SBS = null;

        public SkyboxView(Game game, Area room, int RT_size)
            : base(game, room)
        {
            m_SBS = new SkyBoxScene(game, new PELSARAModel(room.m_CL.LoadModel("Models/skybox")), RT_size);
        }

        /// <summary>
        /// X is the pitch and Y the yaw. The view matrix is rebuilt at once, because the scene
        /// does not update the camera while a trigger runs.
        /// </summary>
        public override void SetCameraRotation(Vector2 rot)
        {
            if (m_SBS == null)
            {
                return;
            }
            m_SBS.m_camera.m_rotation = new Vector3(rot.X, rot.Y, 0.0f);
            m_SBS.m_camera.m_update = true;
            m_SBS.m_camera.Update(TimeSpan.Zero);
        }

        /// <summary>
        /// m_SBS is cleared exactly once: by the base through m_scenes when a subclass added it
        /// there, otherwise here.
        /// </summary>
        public override void Clear()
        {
            if (m_SBS != null && !m_scenes.Contains(m_SBS))
            {
                m_SBS.Clear();
            }
            m_SBS = null;

            base.Clear();
        }
    }
}
