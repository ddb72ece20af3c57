/*
 * Flashlight inventory item: the constructor loads two icon sizes and the examine model, sets
 * name, description and id all to the same ID, and builds an alpha-test effect that maps viewport
 * pixels to screen space. When the examine model is drawn at full alpha, the render target is
 * drawn with opaque blending through that effect. At lower alpha, drawing is left to the base
 * item. Clear disposes the effect before the base cleanup.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using PELSARACore.Graphics;
using PELSARACore.Helpers;

namespace Game.Inventory.Items
{
    public class Flashlight : Item
    {
        //==========
        // CLASS FIELDS
        //==========

        public const string ID = "Flashlight";
        protected AlphaTestEffect m_effect;

        //==========
        // CLASS PROPERTIES
        //==========
        
        //==========
        // CONSTRUCTION
        //==========

        public Flashlight(Game game, Microsoft.Xna.Framework.Content.ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Flashlight/flashlight");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Flashlight/flashlight_medium");

            LoadExamineModel(CM, "Inventory/Items/Flashlight/Model/");

            m_name = ID;
            m_desc = ID;
            m_id = ID;

            // Bottom is the viewport height and top is 0, so pixel coordinates start at the
            // top-left with y growing downward, the same screen space SpriteBatch uses.
            Matrix proj = Matrix.CreateOrthographicOffCenter(
                0,
                m_game.GraphicsDevice.Viewport.Width,
                m_game.GraphicsDevice.Viewport.Height,
                0,
                0,
                1
                );

            // A shift of half a pixel up and left lines texel centres up with pixel centres under
            // XNA's Direct3D 9 rasterization.
            Matrix pixel_offset = Matrix.CreateTranslation(-0.5f, -0.5f, 0);


            m_effect = new AlphaTestEffect(m_game.GraphicsDevice);
            m_effect.VertexColorEnabled = true;
            // Together with Greater, only pixels with alpha above zero are written, so fully
            // transparent parts of the render target are dropped even though blending is opaque.
            m_effect.ReferenceAlpha = 0;
            m_effect.AlphaFunction = CompareFunction.Greater;
            m_effect.World = Microsoft.Xna.Framework.Matrix.Identity;
            // With XNA's row-vector matrices, the half-pixel shift is applied first and the
            // projection second.
            m_effect.Projection = pixel_offset * proj;
        }

        //==========
        // METHODS
        //==========

        public override void Clear()
        {
            // The null check stops a second Clear from disposing the effect again.
            if (m_effect != null)
            {
                m_effect.Dispose();
                m_effect = null;
            }

            base.Clear();
        }

        public override void DrawExamineModel(SpriteBatch SB, RenderTarget2D RT, Color color)
        {
            // Opaque blending would ignore a fade, so this path is used only at full alpha; any
            // alpha below 255 goes to the base drawing.
            if (color.A >= 255)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullCounterClockwise, m_effect);
                SB.Draw(RT, Game.VIEW_RECT, color);
                SB.End();
                return;
            }

            base.DrawExamineModel(SB, RT, color);
        }
    }
}
