using Microsoft.Xna.Framework.Graphics;

namespace PELSARACore
{
    /// <summary>
    /// Per-mesh drawing data of a PELSARAModel. It is a value: callers read it, change it and
    /// write it back whole.
    /// </summary>
    public struct PELSARAMeshData
    {
        public Texture2D m_texture;
    }
}
