using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PELSARACore
{
    /// <summary>
    /// An XNA model drawn mesh by mesh, each with the texture in its own m_mesh_data entry.
    /// </summary>
    public class PELSARAModel
    {
        public Model m_model = null;

        /// <summary>
        /// One entry per mesh of m_model, in the same order.
        /// </summary>
        public PELSARAMeshData[] m_mesh_data = null;

        private static BasicEffect m_effect = null;

        public PELSARAModel(Model model)
        {
            m_model = model;
            m_mesh_data = new PELSARAMeshData[model.Meshes.Count];
            for (int i = 0; i < model.Meshes.Count; i++)
            {
                BasicEffect effect;
                if (model.Meshes[i].Effects.Count > 0)
                {
                    effect = model.Meshes[i].Effects[0] as BasicEffect;
                }
                else
                {
                    effect = null;
                }
                if (effect != null)
                {
                    m_mesh_data[i].m_texture = effect.Texture;
                }
                else
                {
                    m_mesh_data[i].m_texture = null;
                }
            }
        }

        /// <summary>
        /// Draws into the bound target from the camera at the origin. Texel alpha is written
        /// unchanged (opaque blending, no depth), so a trigger's collision render can be alpha
        /// tested afterwards. Meshes without a texture are skipped.
        /// </summary>
        public virtual void Draw(GraphicsDevice device, PELSARACamera camera)
        {
            if (m_effect == null || m_effect.IsDisposed || m_effect.GraphicsDevice != device)
            {
                m_effect = new BasicEffect(device);
            }

            m_effect.World = Matrix.Identity;
            m_effect.View = camera.m_view_matrix;
            m_effect.Projection = camera.m_proj_matrix;
            m_effect.TextureEnabled = true;
            m_effect.LightingEnabled = false;
            m_effect.VertexColorEnabled = false;
            m_effect.FogEnabled = false;
            m_effect.DiffuseColor = Vector3.One;
            m_effect.Alpha = 1.0f;

            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullNone;
            device.SamplerStates[0] = SamplerState.LinearClamp;

            for (int i = 0; i < m_model.Meshes.Count; i++)
            {
                if (m_mesh_data[i].m_texture == null)
                {
                    continue;
                }

                m_effect.Texture = m_mesh_data[i].m_texture;

                foreach (ModelMeshPart part in m_model.Meshes[i].MeshParts)
                {
                    device.SetVertexBuffer(part.VertexBuffer);
                    device.Indices = part.IndexBuffer;
                    m_effect.CurrentTechnique.Passes[0].Apply();
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, part.VertexOffset,
                                                 part.StartIndex, part.PrimitiveCount);
                }
            }

            m_effect.Texture = null;
        }
    }
}
