using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PELSARACore
{
    /// <summary>
    /// A camera that only turns: m_rotation.X is the pitch (positive looks down), m_rotation.Y the
    /// yaw (positive turns right, from the front side at -Z towards the right side at +X).
    /// </summary>
    public class PELSARACamera
    {
        public Vector3 m_rotation = Vector3.Zero;
        public Matrix m_rot_matrix = Matrix.Identity;
        public Matrix m_view_matrix = Matrix.Identity;
        public Matrix m_proj_matrix = Matrix.Identity;

        /// <summary>
        /// Update rebuilds the matrices only while this is set, and clears it.
        /// </summary>
        public bool m_update = true;

        public PELSARACamera(GraphicsDevice device, Vector3 position, float near, float far)
        {
            m_proj_matrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                                                                device.Viewport.AspectRatio,
                                                                near, far);
            Update(TimeSpan.Zero);
        }

        public virtual void Update(TimeSpan elapsed)
        {
            if (m_update == false)
            {
                return;
            }

            // Yaw first, then pitch about the camera's own X axis.
            m_rot_matrix = Matrix.CreateRotationY(m_rotation.Y) * Matrix.CreateRotationX(m_rotation.X);
            m_view_matrix = m_rot_matrix;
            m_update = false;
        }
    }
}
