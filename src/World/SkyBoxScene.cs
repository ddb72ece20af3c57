/*
 * Renders a cube-shaped skybox model around a free-look camera, and builds a small colour map of
 * where the cursor triggers sit on screen. Each Draw first composites every enabled trigger's
 * hotspot in its own colour into the shared 160x90 target m_RT_collision2. It then paints each of
 * the six faces into its own static render target and points the matching mesh's texture at that
 * target before drawing the model. The face image is a base animation or texture, then layer
 * images, then layer animations. Update reads m_RT_collision2 back into m_pixel_data, advances
 * every animation and turns the camera from gamepad and arrow-key input. It also drives the HUD
 * compass and fade. Mesh indices are found by mesh name in the constructor, and the static targets
 * live until some instance's Clear disposes them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using PELSARACore;

namespace Game.World
{
    /// <summary>
    /// A Scene that owns the per-face content of a skybox model and the camera looking out from its
    /// centre. Callers attach content per side through the Set/Add/Remove methods and triggers
    /// through the Add*Trigger methods. Both lists are consumed by Update and Draw.
    /// </summary>
    public class SkyBoxScene : Scene
    {
        /// <summary>
        /// Supplies mesh names through m_model.Meshes and a per-mesh texture through m_mesh_data;
        /// Draw overwrites those textures every frame.
        /// </summary>
        public PELSARAModel m_skybox = null;

        /// <summary>
        /// Base image for a face, stretched over the whole face target. It is used only when the
        /// same side has no base animation, because Draw checks the animation first.
        /// </summary>
        public Texture2D m_left_texture = null;
        public Texture2D m_right_texture = null;
        public Texture2D m_up_texture = null;
        public Texture2D m_down_texture = null;
        public Texture2D m_front_texture = null;
        public Texture2D m_back_texture = null;

        /// <summary>
        /// Full-face base animations. Each one wins over the matching texture, and Update advances
        /// them only while m_update_anims is true.
        /// </summary>
        public TextureAnimation m_left_anim = null;
        public TextureAnimation m_right_anim = null;
        public TextureAnimation m_up_anim = null;
        public TextureAnimation m_down_anim = null;
        public TextureAnimation m_front_anim = null;
        public TextureAnimation m_back_anim = null;

        /// <summary>
        /// Static, so every SkyBoxScene shares one square target per face. The first constructor to
        /// run while a target is null sets its size from RT_size. Later instances with another
        /// RT_size reuse the existing targets unchanged. With PreserveContents, a side that has no
        /// base texture or animation draws its layers over what was left in its target.
        /// </summary>
        private static RenderTarget2D m_RT_front = null;
        private static RenderTarget2D m_RT_back = null;
        private static RenderTarget2D m_RT_left = null;
        private static RenderTarget2D m_RT_right = null;
        private static RenderTarget2D m_RT_up = null;
        private static RenderTarget2D m_RT_down = null;

        /// <summary>
        /// Both are 160x90 pixels (14400 in all). m_RT_collision is a scratch target with a stencil
        /// buffer, cleared before each trigger's use. m_RT_collision2 collects the coloured
        /// hotspots of all enabled triggers and is read back into m_pixel_data.
        /// </summary>
        private static RenderTarget2D m_RT_collision = null;
        public static RenderTarget2D m_RT_collision2 = null;

        /// <summary>
        /// Sits at the origin with near and far planes 0.1 and 10. Update clamps its m_rotation.X
        /// as pitch, while m_rotation.Y is added to the compass heading. Update replaces its
        /// projection once.
        /// </summary>
        public PELSARACamera m_camera = null;

        /// <summary>
        /// When false, Update leaves every base and layer animation at its current frame, but Draw
        /// still draws them.
        /// </summary>
        public bool m_update_anims = true;

        /// <summary>
        /// Owner that supplies the graphics device, the HUD, the game state flags, the main render
        /// target m_RT and the saved camera rotation.
        /// </summary>
        private Game m_game = null;

        /// <summary>
        /// Index into the skybox meshes for each side, taken from the mesh names Front, Back, Left,
        /// Right, Top and Bottom. A name that does not occur leaves its index at 0, so that side
        /// then writes its texture onto mesh 0.
        /// </summary>
        private int m_front_index = 0;
        private int m_back_index = 0;
        private int m_left_index = 0;
        private int m_right_index = 0;
        private int m_up_index = 0;
        private int m_down_index = 0;

        /// <summary>
        /// m_empty_texture is one transparent pixel that ClearSides puts on every face.
        /// m_collision_texture is one white pixel that Draw stretches and tints with a trigger's
        /// colour.
        /// </summary>
        public Texture2D m_empty_texture = null;
        public Texture2D m_collision_texture = null;

        /// <summary>
        /// Effect and states used for the stencil mask in Draw. Clear disposes them.
        /// </summary>
        private AlphaTestEffect m_effect = null;
        private BlendState m_BS_mask = null;
        private DepthStencilState m_DS_render_mask = null;
        private DepthStencilState m_DS_use_mask = null;

        /// <summary>
        /// Copy of m_RT_collision2 read by each Update. It is 160*90 = 14400 colours in row order,
        /// so the pixel at (x, y) is at index y*160 + x.
        /// </summary>
        public Color[] m_pixel_data = null;

        /// <summary>
        /// An animation with the rectangle it is drawn into, in pixels of the face render target.
        /// Clear only drops the animation reference and disposes nothing.
        /// </summary>
        public class LayerAnimation
        {
            public Animation2D m_anim = null;

            public Rectangle m_dest_rect = Rectangle.Empty;

            public LayerAnimation(Animation2D anim, Rectangle dest_rect)
            {
                m_anim = anim;
                m_dest_rect = dest_rect;
            }

            public void Clear()
            {
                m_anim = null;
            }
        }

        /// <summary>
        /// Removal stores null in a slot instead of shrinking the list, so an index returned by an
        /// Add method keeps naming the same entry. Every loop over these lists skips null slots.
        /// </summary>
        private List<LayerAnimation> m_front_layer_anims = new List<LayerAnimation>();
        private List<LayerAnimation> m_back_layer_anims = new List<LayerAnimation>();
        private List<LayerAnimation> m_left_layer_anims = new List<LayerAnimation>();
        private List<LayerAnimation> m_right_layer_anims = new List<LayerAnimation>();
        private List<LayerAnimation> m_up_layer_anims = new List<LayerAnimation>();
        private List<LayerAnimation> m_down_layer_anims = new List<LayerAnimation>();

        /// <summary>
        /// A still image with the rectangle it is drawn into, in face render target pixels. Its
        /// Clear only drops the texture reference.
        /// </summary>
        public class LayerImage
        {
            public Texture2D m_image = null;

            public Rectangle m_dest_rect = Rectangle.Empty;

            public LayerImage(Texture2D image, Rectangle dest_rect)
            {
                m_image = image;
                m_dest_rect = dest_rect;
            }

            public void Clear()
            {
                m_image = null;
            }
        }

        /// <summary>
        /// Per-side image layers. They are kept like the animation lists, with removed slots set to
        /// null and skipped.
        /// </summary>
        private List<LayerImage> m_front_layer_images = new List<LayerImage>();
        private List<LayerImage> m_back_layer_images = new List<LayerImage>();
        private List<LayerImage> m_left_layer_images = new List<LayerImage>();
        private List<LayerImage> m_right_layer_images = new List<LayerImage>();
        private List<LayerImage> m_up_layer_images = new List<LayerImage>();
        private List<LayerImage> m_down_layer_images = new List<LayerImage>();

        /// <summary>
        /// Triggers in the order they were added. Draw draws their collision images in that order
        /// and composites only those with m_enabled set.
        /// </summary>
        private List<SkyBoxCursorTrigger> m_triggers = new List<SkyBoxCursorTrigger>();

        /// <summary>
        /// True while the HUD is faded in, or still to be faded out, on the next camera movement.
        /// It starts true, so the first movement fades the HUD out.
        /// </summary>
        private bool m_fade_out_RS = true;

        /// <summary>
        /// Yaw offset in radians that Update adds to the camera yaw for the compass heading;
        /// SetNorthDir sets it.
        /// </summary>
        public float m_north_dir = 0f;

        /// <summary>
        /// Names the six faces; SetNorthDir uses it, and only four of its values.
        /// </summary>
        public enum SKYBOX_SIDE
        {
            FRONT = 0,
            BACK = 1,
            LEFT = 2,
            RIGHT = 3,
            UP = 4,
            DOWN = 5
        };

        /// <summary>
        /// RT_size is the edge length in pixels of each face target, but it matters only for
        /// targets still null when this runs. The skybox model must already be loaded, because its
        /// meshes are read here.
        /// </summary>
        public SkyBoxScene(Game game, PELSARAModel skybox, int RT_size) : 
            base(null)
        {
            m_game = game;
            m_skybox = skybox;

            PresentationParameters pp = m_game.GraphicsDevice.PresentationParameters;

            // Each target is created only if no earlier instance made it, or if a Clear has
            // disposed it and set it back to null.
            if (m_RT_front == null)
                m_RT_front = new RenderTarget2D(m_game.GraphicsDevice,
                                       RT_size, RT_size,
                                       false, SurfaceFormat.Color,
                                       DepthFormat.None, 0,
                                       RenderTargetUsage.PreserveContents);
            
            if (m_RT_back == null)
                m_RT_back = new RenderTarget2D(m_game.GraphicsDevice,
                                       RT_size, RT_size,
                                       false, SurfaceFormat.Color,
                                       DepthFormat.None, 0,
                                       RenderTargetUsage.PreserveContents);

            if (m_RT_left == null)
                m_RT_left = new RenderTarget2D(m_game.GraphicsDevice,
                                       RT_size, RT_size,
                                       false, SurfaceFormat.Color,
                                       DepthFormat.None, 0,
                                       RenderTargetUsage.PreserveContents);

            if (m_RT_right == null)
                m_RT_right = new RenderTarget2D(m_game.GraphicsDevice,
                                       RT_size, RT_size,
                                       false, SurfaceFormat.Color,
                                       DepthFormat.None, 0,
                                       RenderTargetUsage.PreserveContents);

            if (m_RT_up == null)
                m_RT_up = new RenderTarget2D(m_game.GraphicsDevice,
                                       RT_size, RT_size,
                                       false, SurfaceFormat.Color,
                                       DepthFormat.None, 0,
                                       RenderTargetUsage.PreserveContents);

            if (m_RT_down == null)
                m_RT_down = new RenderTarget2D(m_game.GraphicsDevice,
                                       RT_size, RT_size,
                                       false, SurfaceFormat.Color,
                                       DepthFormat.None, 0,
                                       RenderTargetUsage.PreserveContents);

            // Only this target has a Depth24Stencil8 buffer, which the stencil mask in Draw needs.
            // DiscardContents fits here because the target is cleared before every use.
            if (m_RT_collision == null)
                m_RT_collision = new RenderTarget2D(m_game.GraphicsDevice,
                                       160, 90,
                                       false, SurfaceFormat.Color,
                                       DepthFormat.Depth24Stencil8, 0,
                                       RenderTargetUsage.DiscardContents);

            if (m_RT_collision2 == null)
                m_RT_collision2 = new RenderTarget2D(m_game.GraphicsDevice,
                                       160, 90,
                                       false, SurfaceFormat.Color,
                                       DepthFormat.None, 0,
                                       RenderTargetUsage.PreserveContents);

            // 160*90 = 14400 entries, matching the GetData call in Update exactly.
            m_pixel_data = new Color[m_RT_collision2.Width * m_RT_collision2.Height];

            m_camera = new PELSARACamera(m_game.GraphicsDevice, new Vector3(0.0f, 0.0f, 0.0f),
                                     0.1f, 10.0f);

            // The switch matches exact, case-sensitive names. If two meshes share a name, the
            // later one wins, and meshes with other names are ignored.
            for (int i = 0; i < m_skybox.m_model.Meshes.Count; i++)
            {
                switch(m_skybox.m_model.Meshes[i].Name)
                {
                    case "Front":
                        m_front_index = i;
                        break;

                    case "Back":
                        m_back_index = i;
                        break;

                    case "Left":
                        m_left_index = i;
                        break;

                    case "Right":
                        m_right_index = i;
                        break;

                    case "Top":
                        m_up_index = i;
                        break;

                    case "Bottom":
                        m_down_index = i;
                        break;
                }
            }

            // SetData fills the single pixel; a stretched draw of it covers any rectangle with one
            // colour.
            m_empty_texture = new Texture2D(m_game.GraphicsDevice, 1, 1);
            m_empty_texture.SetData<Color>(new Color[] { Color.Transparent });

            m_collision_texture = new Texture2D(m_game.GraphicsDevice, 1, 1);
            m_collision_texture.SetData<Color>(new Color[] { Color.White });

            // Maps viewport pixels, with y pointing down and the origin at the top left, to clip
            // space, and adds the half-pixel shift. This lets the effect stand in for
            // SpriteBatch's own projection. The viewport size is the one at construction time. So
            // while the 160x90 collision target is set, drawing Game.VIEW_RECT through this effect
            // scales it down to fill that target, if VIEW_RECT matches that viewport.
            Matrix projection = Matrix.CreateOrthographicOffCenter(
                            0, m_game.GraphicsDevice.Viewport.Width,
                            m_game.GraphicsDevice.Viewport.Height, 0,
                            0, 1);

            Matrix halfPixelOffset = Matrix.CreateTranslation(-0.5f, -0.5f, 0);

            // Alpha test with Greater against 0 discards fully transparent texels. Stencil is
            // written even with colour writes off, so only texels with alpha above zero mark the
            // mask. VertexColorEnabled lets the SpriteBatch tint reach the shader.
            m_effect = new AlphaTestEffect(m_game.GraphicsDevice);
            m_effect.World = Matrix.Identity;
            m_effect.View = Matrix.Identity;
            m_effect.Projection = halfPixelOffset * projection;
            m_effect.VertexColorEnabled = true;
            m_effect.AlphaFunction = CompareFunction.Greater;
            m_effect.ReferenceAlpha = 0;

            // Mask-writing state: every drawn pixel passes and replaces the stencil value with 1.
            m_DS_render_mask = new DepthStencilState();
            m_DS_render_mask.StencilEnable = true;
            m_DS_render_mask.StencilFunction = CompareFunction.Always;
            m_DS_render_mask.StencilPass = StencilOperation.Replace;
            m_DS_render_mask.ReferenceStencil = 1;

            // Turns off colour writes, so the mask pass changes only the stencil buffer.
            m_BS_mask = new BlendState();
            m_BS_mask.ColorWriteChannels = ColorWriteChannels.None;

            // Mask-using state: a pixel is drawn only where the stencil equals 1, and the stencil
            // is left as it is.
            m_DS_use_mask = new DepthStencilState();
            m_DS_use_mask.StencilEnable = true;
            m_DS_use_mask.StencilFunction = CompareFunction.Equal;
            m_DS_use_mask.StencilPass = StencilOperation.Keep;
            m_DS_use_mask.ReferenceStencil = 1;
        }

        /// <summary>
        /// Tears the scene down for good. Afterwards the lists and m_game are null, and Draw
        /// returns at once because m_skybox is null. The static targets are disposed and set to
        /// null for every instance, so the next constructor builds new ones at its own RT_size.
        /// Face textures, animations, triggers and the skybox are only dereferenced, not disposed.
        /// </summary>
        public override void Clear()
        {
            m_game = null;

            m_pixel_data = null;

            if(m_effect != null)
            {
                m_effect.Dispose();
                m_effect = null;
            }

            if(m_BS_mask != null)
            {
                m_BS_mask.Dispose();
                m_BS_mask = null;
            }

            if (m_DS_render_mask != null)
            {
                m_DS_render_mask.Dispose();
                m_DS_render_mask = null;
            }

            if (m_DS_use_mask != null)
            {
                m_DS_use_mask.Dispose();
                m_DS_use_mask = null;
            }

            // Only this list's references are dropped; the trigger objects keep their own m_SBS
            // back-reference to this scene.
            for (int i = 0; i < m_triggers.Count; i++ )
            {
                m_triggers[i] = null;
            }
            m_triggers.Clear();
            m_triggers = null;

            m_skybox = null;

            if (m_RT_front != null)
            {
                m_RT_front.Dispose();
                m_RT_front = null;
            }

            if (m_RT_back != null)
            {
                m_RT_back.Dispose();
                m_RT_back = null;
            }

            if (m_RT_left != null)
            {
                m_RT_left.Dispose();
                m_RT_left = null;
            }

            if (m_RT_right != null)
            {
                m_RT_right.Dispose();
                m_RT_right = null;
            }

            if (m_RT_up != null)
            {
                m_RT_up.Dispose();
                m_RT_up = null;
            }

            if (m_RT_down != null)
            {
                m_RT_down.Dispose();
                m_RT_down = null;
            }

            if (m_RT_collision != null)
            {
                m_RT_collision.Dispose();
                m_RT_collision = null;
            }

            if (m_RT_collision2 != null)
            {
                m_RT_collision2.Dispose();
                m_RT_collision2 = null;
            }

            m_left_texture = null;
            m_right_texture = null;
            m_up_texture = null;
            m_down_texture = null;
            m_front_texture = null;
            m_back_texture = null;

            m_left_anim = null;
            m_right_anim = null;
            m_up_anim = null;
            m_down_anim = null;
            m_front_anim = null;
            m_back_anim = null;

            // Each loop calls Clear on a layer before dropping it and skips slots already nulled
            // by a Remove call.
            for (int i = 0; i < m_front_layer_anims.Count; i++)
            {
                if (m_front_layer_anims[i] != null)
                {
                    m_front_layer_anims[i].Clear();
                    m_front_layer_anims[i] = null;
                }
            }
            m_front_layer_anims.Clear();
            m_front_layer_anims = null;

            for (int i = 0; i < m_back_layer_anims.Count; i++)
            {
                if (m_back_layer_anims[i] != null)
                {
                    m_back_layer_anims[i].Clear();
                    m_back_layer_anims[i] = null;
                }
            }
            m_back_layer_anims.Clear();
            m_back_layer_anims = null;

            for (int i = 0; i < m_left_layer_anims.Count; i++)
            {
                if (m_left_layer_anims[i] != null)
                {
                    m_left_layer_anims[i].Clear();
                    m_left_layer_anims[i] = null;
                }
            }
            m_left_layer_anims.Clear();
            m_left_layer_anims = null;

            for (int i = 0; i < m_right_layer_anims.Count; i++)
            {
                if (m_right_layer_anims[i] != null)
                {
                    m_right_layer_anims[i].Clear();
                    m_right_layer_anims[i] = null;
                }
            }
            m_right_layer_anims.Clear();
            m_right_layer_anims = null;

            for (int i = 0; i < m_up_layer_anims.Count; i++)
            {
                if (m_up_layer_anims[i] != null)
                {
                    m_up_layer_anims[i].Clear();
                    m_up_layer_anims[i] = null;
                }
            }
            m_up_layer_anims.Clear();
            m_up_layer_anims = null;

            for (int i = 0; i < m_down_layer_anims.Count; i++)
            {
                if (m_down_layer_anims[i] != null)
                {
                    m_down_layer_anims[i].Clear();
                    m_down_layer_anims[i] = null;
                }
            }
            m_down_layer_anims.Clear();
            m_down_layer_anims = null;

            for (int i = 0; i < m_front_layer_images.Count; i++)
            {
                if (m_front_layer_images[i] != null)
                {
                    m_front_layer_images[i].Clear();
                    m_front_layer_images[i] = null;
                }
            }
            m_front_layer_images.Clear();
            m_front_layer_images = null;

            for (int i = 0; i < m_back_layer_images.Count; i++)
            {
                if (m_back_layer_images[i] != null)
                {
                    m_back_layer_images[i].Clear();
                    m_back_layer_images[i] = null;
                }
            }
            m_back_layer_images.Clear();
            m_back_layer_images = null;

            for (int i = 0; i < m_left_layer_images.Count; i++)
            {
                if (m_left_layer_images[i] != null)
                {
                    m_left_layer_images[i].Clear();
                    m_left_layer_images[i] = null;
                }
            }
            m_left_layer_images.Clear();
            m_left_layer_images = null;

            for (int i = 0; i < m_right_layer_images.Count; i++)
            {
                if (m_right_layer_images[i] != null)
                {
                    m_right_layer_images[i].Clear();
                    m_right_layer_images[i] = null;
                }
            }
            m_right_layer_images.Clear();
            m_right_layer_images = null;

            for (int i = 0; i < m_up_layer_images.Count; i++)
            {
                if (m_up_layer_images[i] != null)
                {
                    m_up_layer_images[i].Clear();
                    m_up_layer_images[i] = null;
                }
            }
            m_up_layer_images.Clear();
            m_up_layer_images = null;

            for (int i = 0; i < m_down_layer_images.Count; i++)
            {
                if (m_down_layer_images[i] != null)
                {
                    m_down_layer_images[i].Clear();
                    m_down_layer_images[i] = null;
                }
            }
            m_down_layer_images.Clear();
            m_down_layer_images = null;

            // These two 1x1 textures were created here, so this class disposes them.
            if (m_empty_texture != null)
            {
                m_empty_texture.Dispose();
                m_empty_texture = null;
            }

            if (m_collision_texture != null)
            {
                m_collision_texture.Dispose();
                m_collision_texture = null;
            }

            // Base cleanup runs last, after this class has released its own state.
            base.Clear();
        }

        /// <summary>
        /// These setters only store the reference. Draw uses a texture only while the same side has
        /// no base animation.
        /// </summary>
        public virtual void SetFrontTexture(Texture2D texture)
        {
            m_front_texture = texture;
        }

        public virtual void SetBackTexture(Texture2D texture)
        {
            m_back_texture = texture;
        }

        public virtual void SetLeftTexture(Texture2D texture)
        {
            m_left_texture = texture;
        }

        public virtual void SetRightTexture(Texture2D texture)
        {
            m_right_texture = texture;
        }

        public virtual void SetUpTexture(Texture2D texture)
        {
            m_up_texture = texture;
        }

        public virtual void SetDownTexture(Texture2D texture)
        {
            m_down_texture = texture;
        }

        /// <summary>
        /// The front side takes no sync argument. Unlike the other sides' Set*Animation methods, it
        /// neither sets m_sync_with_anim nor runs the zero-time Update; it only starts playback.
        /// </summary>
        public virtual void SetFrontAnimation(TextureAnimation anim,
                                              Animation2D.LOOP_TYPE loop)
        {
            m_front_anim = anim;
            if (m_front_anim != null)
            {
                m_front_anim.Play(loop);
            }
        }

        /// <summary>
        /// Uses the animation's own m_width by m_height at (0, 0) as the target rectangle, so anim
        /// must not be null here. The four-argument overload accepts null.
        /// </summary>
        public virtual int AddFrontLayerAnimation(Animation2D anim,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim)
        {
            return AddFrontLayerAnimation(anim,
                                          new Rectangle(0, 0, anim.m_width, anim.m_height),
                                          loop, sync_with_anim);
        }

        /// <summary>
        /// Starts playback, sets the sync partner, and then calls Update with zero elapsed time, so
        /// the animation's update logic has run once before the first Draw. A null anim still takes
        /// a slot and an index. Returns the new entry's index, counting removed slots too, so after
        /// two adds and one removal the next add returns 2.
        /// </summary>
        public virtual int AddFrontLayerAnimation(Animation2D anim,
                                                  Rectangle dest_rect,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim = null)
        {
            if (anim != null)
            {
                anim.Play(loop);
                anim.m_sync_with_anim = sync_with_anim;
                anim.Update(new TimeSpan(0));
            }

            m_front_layer_anims.Add(new LayerAnimation(anim,
                                                        new Rectangle(dest_rect.X,
                                                                      dest_rect.Y,
                                                                      dest_rect.Width,
                                                                      dest_rect.Height)));

            return m_front_layer_anims.Count - 1;
        }

        /// <summary>
        /// An index out of range or already removed is ignored. Other indices stay valid because
        /// the slot is nulled, not removed.
        /// </summary>
        public virtual void RemoveFrontLayerAnimation(int index)
        {
            if (index >= 0 && index < m_front_layer_anims.Count &&
                m_front_layer_anims[index] != null)
            {
                m_front_layer_anims[index].Clear();
                m_front_layer_anims[index] = null;
            }
        }

        /// <summary>
        /// Returns the index of the new layer, or -1 when image is null; in that case nothing is
        /// added and no slot is used.
        /// </summary>
        public virtual int AddFrontLayerImage(Texture2D image,
                                              Rectangle dest_rect)
        {
            if (image != null)
            {
                m_front_layer_images.Add(new LayerImage(image,
                                                         new Rectangle(dest_rect.X,
                                                                       dest_rect.Y,
                                                                       dest_rect.Width,
                                                                       dest_rect.Height)));

                return m_front_layer_images.Count - 1;
            }

            return -1;
        }

        /// <summary>
        /// Same rules as RemoveFrontLayerAnimation: bad or repeated indices do nothing.
        /// </summary>
        public virtual void RemoveFrontLayerImage(int index)
        {
            if (index >= 0 && index < m_front_layer_images.Count &&
                m_front_layer_images[index] != null)
            {
                m_front_layer_images[index].Clear();
                m_front_layer_images[index] = null;
            }
        }

        /// <summary>
        /// Replaces the back base animation. A non-null one is started, given its sync partner and
        /// updated once with zero time.
        /// </summary>
        public virtual void SetBackAnimation(TextureAnimation anim,
                                              Animation2D.LOOP_TYPE loop,
                                              Animation2D sync_with_anim)
        {
            m_back_anim = anim;
            if (m_back_anim != null)
            {
                m_back_anim.Play(loop);
                m_back_anim.m_sync_with_anim = sync_with_anim;
                m_back_anim.Update(new TimeSpan(0));
            }
        }

        /// <summary>
        /// Back-side version of the default-rectangle overload; anim is dereferenced, so it must
        /// not be null.
        /// </summary>
        public virtual int AddBackLayerAnimation(Animation2D anim,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim)
        {
            return AddBackLayerAnimation(anim,
                                          new Rectangle(0, 0, anim.m_width, anim.m_height),
                                          loop, sync_with_anim);
        }

        /// <summary>
        /// Back-side version of the layer add: start, sync, a zero-time update, then append. The
        /// returned index counts removed slots.
        /// </summary>
        public virtual int AddBackLayerAnimation(Animation2D anim,
                                                  Rectangle dest_rect,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim = null)
        {
            if(anim != null)
            {
                anim.Play(loop);
                anim.m_sync_with_anim = sync_with_anim;
                anim.Update(new TimeSpan(0));
            }

            m_back_layer_anims.Add(new LayerAnimation(anim,
                                                       new Rectangle(dest_rect.X,
                                                                     dest_rect.Y,
                                                                     dest_rect.Width,
                                                                     dest_rect.Height)));

            return m_back_layer_anims.Count - 1;
        }

        /// <summary>
        /// Nulls a back layer slot; invalid or already removed indices are ignored.
        /// </summary>
        public virtual void RemoveBackLayerAnimation(int index)
        {
            if(index >= 0 && index < m_back_layer_anims.Count &&
               m_back_layer_anims[index] != null)
            {
                m_back_layer_anims[index].Clear();
                m_back_layer_anims[index] = null;
            }
        }

        /// <summary>
        /// Returns -1 and adds nothing for a null image; otherwise returns the new slot's index.
        /// </summary>
        public virtual int AddBackLayerImage(Texture2D image,
                                              Rectangle dest_rect)
        {
            if (image != null)
            {
                m_back_layer_images.Add(new LayerImage(image,
                                                        new Rectangle(dest_rect.X,
                                                                      dest_rect.Y,
                                                                      dest_rect.Width,
                                                                      dest_rect.Height)));

                return m_back_layer_images.Count - 1;
            }

            return -1;
        }

        /// <summary>
        /// Nulls a back image slot when the index is valid and the slot is still set.
        /// </summary>
        public virtual void RemoveBackLayerImage(int index)
        {
            if(index >= 0 && index < m_back_layer_images.Count &&
               m_back_layer_images[index] != null)
            {
                m_back_layer_images[index].Clear();
                m_back_layer_images[index] = null;
            }
        }

        /// <summary>
        /// Replaces the left base animation, with the same start, sync and zero-time update steps
        /// as the back side.
        /// </summary>
        public virtual void SetLeftAnimation(TextureAnimation anim,
                                              Animation2D.LOOP_TYPE loop,
                                              Animation2D sync_with_anim)
        {
            m_left_anim = anim;
            if (m_left_anim != null)
            {
                m_left_anim.Play(loop);
                m_left_anim.m_sync_with_anim = sync_with_anim;
                m_left_anim.Update(new TimeSpan(0));
            }
        }

        /// <summary>
        /// Left-side default-rectangle overload; reads anim.m_width, so anim must be non-null.
        /// </summary>
        public virtual int AddLeftLayerAnimation(Animation2D anim,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim)
        {
            return AddLeftLayerAnimation(anim,
                                          new Rectangle(0, 0, anim.m_width, anim.m_height),
                                          loop, sync_with_anim);
        }

        /// <summary>
        /// Appends a left layer animation and returns its slot index; a null anim still uses a
        /// slot.
        /// </summary>
        public virtual int AddLeftLayerAnimation(Animation2D anim,
                                                  Rectangle dest_rect,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim = null)
        {
            if(anim != null)
            {
                anim.Play(loop);
                anim.m_sync_with_anim = sync_with_anim;
                anim.Update(new TimeSpan(0));
            }

            m_left_layer_anims.Add(new LayerAnimation(anim,
                                                       new Rectangle(dest_rect.X,
                                                                     dest_rect.Y,
                                                                     dest_rect.Width,
                                                                     dest_rect.Height)));

            return m_left_layer_anims.Count - 1;
        }

        /// <summary>
        /// Invalid or repeated removals of left layer animations do nothing.
        /// </summary>
        public virtual void RemoveLeftLayerAnimation(int index)
        {
            if(index >= 0 && index < m_left_layer_anims.Count &&
               m_left_layer_anims[index] != null)
            {
                m_left_layer_anims[index].Clear();
                m_left_layer_anims[index] = null;
            }
        }

        /// <summary>
        /// Left-side image add; null images are rejected with -1.
        /// </summary>
        public virtual int AddLeftLayerImage(Texture2D image,
                                              Rectangle dest_rect)
        {
            if (image != null)
            {
                m_left_layer_images.Add(new LayerImage(image,
                                                        new Rectangle(dest_rect.X,
                                                                      dest_rect.Y,
                                                                      dest_rect.Width,
                                                                      dest_rect.Height)));

                return m_left_layer_images.Count - 1;
            }

            return -1;
        }

        /// <summary>
        /// Nulls a left image slot when it exists and is still set.
        /// </summary>
        public virtual void RemoveLeftLayerImage(int index)
        {
            if(index >= 0 && index < m_left_layer_images.Count &&
               m_left_layer_images[index] != null)
            {
                m_left_layer_images[index].Clear();
                m_left_layer_images[index] = null;
            }
        }

        /// <summary>
        /// Replaces the right base animation with the same start, sync and zero-time update steps.
        /// </summary>
        public virtual void SetRightAnimation(TextureAnimation anim,
                                              Animation2D.LOOP_TYPE loop,
                                              Animation2D sync_with_anim)
        {
            m_right_anim = anim;
            if (m_right_anim != null)
            {
                m_right_anim.Play(loop);
                m_right_anim.m_sync_with_anim = sync_with_anim;
                m_right_anim.Update(new TimeSpan(0));
            }
        }

        /// <summary>
        /// Right-side default-rectangle overload; anim must be non-null because its size is read.
        /// </summary>
        public virtual int AddRightLayerAnimation(Animation2D anim,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim)
        {
            return AddRightLayerAnimation(anim,
                                          new Rectangle(0, 0, anim.m_width, anim.m_height),
                                          loop, sync_with_anim);
        }

        /// <summary>
        /// Appends a right layer animation and returns its slot index.
        /// </summary>
        public virtual int AddRightLayerAnimation(Animation2D anim,
                                                  Rectangle dest_rect,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim = null)
        {
            if (anim != null)
            {
                anim.Play(loop);
                anim.m_sync_with_anim = sync_with_anim;
                anim.Update(new TimeSpan(0));
            }

            m_right_layer_anims.Add(new LayerAnimation(anim,
                                                       new Rectangle(dest_rect.X,
                                                                     dest_rect.Y,
                                                                     dest_rect.Width,
                                                                     dest_rect.Height)));

            return m_right_layer_anims.Count - 1;
        }

        /// <summary>
        /// Invalid or repeated removals of right layer animations are ignored.
        /// </summary>
        public virtual void RemoveRightLayerAnimation(int index)
        {
            if (index >= 0 && index < m_right_layer_anims.Count &&
               m_right_layer_anims[index] != null)
            {
                m_right_layer_anims[index].Clear();
                m_right_layer_anims[index] = null;
            }
        }

        /// <summary>
        /// Right-side image add; returns -1 for a null image.
        /// </summary>
        public virtual int AddRightLayerImage(Texture2D image,
                                              Rectangle dest_rect)
        {
            if (image != null)
            {
                m_right_layer_images.Add(new LayerImage(image,
                                                        new Rectangle(dest_rect.X,
                                                                      dest_rect.Y,
                                                                      dest_rect.Width,
                                                                      dest_rect.Height)));

                return m_right_layer_images.Count - 1;
            }

            return -1;
        }

        /// <summary>
        /// Nulls a right image slot when the index is valid.
        /// </summary>
        public virtual void RemoveRightLayerImage(int index)
        {
            if (index >= 0 && index < m_right_layer_images.Count &&
               m_right_layer_images[index] != null)
            {
                m_right_layer_images[index].Clear();
                m_right_layer_images[index] = null;
            }
        }

        /// <summary>
        /// Replaces the up base animation with the same start, sync and zero-time update steps.
        /// </summary>
        public virtual void SetUpAnimation(TextureAnimation anim,
                                              Animation2D.LOOP_TYPE loop,
                                              Animation2D sync_with_anim)
        {
            m_up_anim = anim;
            if (m_up_anim != null)
            {
                m_up_anim.Play(loop);
                m_up_anim.m_sync_with_anim = sync_with_anim;
                m_up_anim.Update(new TimeSpan(0));
            }
        }

        /// <summary>
        /// Up-side overloads return nothing, so a caller that removes up layers later must track
        /// indices itself. Indices still run 0, 1, 2 in add order, null anims included.
        /// </summary>
        public virtual void AddUpLayerAnimation(Animation2D anim,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim)
        {
            AddUpLayerAnimation(anim,
                                new Rectangle(0, 0, anim.m_width, anim.m_height),
                                loop, sync_with_anim);
        }

        /// <summary>
        /// Same steps as the other sides' layer add, minus the returned index.
        /// </summary>
        public virtual void AddUpLayerAnimation(Animation2D anim,
                                                  Rectangle dest_rect,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim = null)
        {
            if (anim != null)
            {
                anim.Play(loop);
                anim.m_sync_with_anim = sync_with_anim;
                anim.Update(new TimeSpan(0));
            }

            m_up_layer_anims.Add(new LayerAnimation(anim,
                                                       new Rectangle(dest_rect.X,
                                                                     dest_rect.Y,
                                                                     dest_rect.Width,
                                                                     dest_rect.Height)));
        }

        /// <summary>
        /// Nulls an up layer animation slot; invalid indices are ignored.
        /// </summary>
        public virtual void RemoveUpLayerAnimation(int index)
        {
            if (index >= 0 && index < m_up_layer_anims.Count &&
               m_up_layer_anims[index] != null)
            {
                m_up_layer_anims[index].Clear();
                m_up_layer_anims[index] = null;
            }
        }

        /// <summary>
        /// A null image is skipped without using a slot, so it shifts no later index.
        /// </summary>
        public virtual void AddUpLayerImage(Texture2D image,
                                              Rectangle dest_rect)
        {
            if (image != null)
            {
                m_up_layer_images.Add(new LayerImage(image,
                                                        new Rectangle(dest_rect.X,
                                                                      dest_rect.Y,
                                                                      dest_rect.Width,
                                                                      dest_rect.Height)));
            }
        }

        /// <summary>
        /// Nulls an up image slot when it exists and is still set.
        /// </summary>
        public virtual void RemoveUpLayerImage(int index)
        {
            if (index >= 0 && index < m_up_layer_images.Count &&
               m_up_layer_images[index] != null)
            {
                m_up_layer_images[index].Clear();
                m_up_layer_images[index] = null;
            }
        }

        /// <summary>
        /// Replaces the down base animation with the same start, sync and zero-time update steps.
        /// </summary>
        public virtual void SetDownAnimation(TextureAnimation anim,
                                              Animation2D.LOOP_TYPE loop,
                                              Animation2D sync_with_anim)
        {
            m_down_anim = anim;
            if (m_down_anim != null)
            {
                m_down_anim.Play(loop);
                m_down_anim.m_sync_with_anim = sync_with_anim;
                m_down_anim.Update(new TimeSpan(0));
            }
        }

        /// <summary>
        /// Down-side overloads return no index either; anim must be non-null in this one because
        /// its size is read.
        /// </summary>
        public virtual void AddDownLayerAnimation(Animation2D anim,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim)
        {
            AddDownLayerAnimation(anim,
                                  new Rectangle(0, 0, anim.m_width, anim.m_height),
                                  loop, sync_with_anim);
        }

        /// <summary>
        /// Starts, syncs and updates the animation once with zero time, then appends it even if it
        /// is null.
        /// </summary>
        public virtual void AddDownLayerAnimation(Animation2D anim, 
                                                  Rectangle dest_rect,
                                                  Animation2D.LOOP_TYPE loop,
                                                  Animation2D sync_with_anim = null)
        {
            if(anim != null)
            {
                anim.Play(loop);
                anim.m_sync_with_anim = sync_with_anim;
                anim.Update(new TimeSpan(0));
            }

            m_down_layer_anims.Add(new LayerAnimation(anim,
                                                      new Rectangle(dest_rect.X,
                                                                    dest_rect.Y,
                                                                    dest_rect.Width,
                                                                    dest_rect.Height)));
        }

        /// <summary>
        /// Invalid or repeated removals of down layer animations do nothing.
        /// </summary>
        public virtual void RemoveDownLayerAnimation(int index)
        {
            if(index >= 0 && index < m_down_layer_anims.Count &&
               m_down_layer_anims[index] != null)
            {
                m_down_layer_anims[index].Clear();
                m_down_layer_anims[index] = null;
            }
        }

        /// <summary>
        /// Null images are skipped and take no slot.
        /// </summary>
        public virtual void AddDownLayerImage(Texture2D image,
                                              Rectangle dest_rect)
        {
            if(image != null)
            {
                m_down_layer_images.Add(new LayerImage(image,
                                                        new Rectangle(dest_rect.X,
                                                                      dest_rect.Y,
                                                                      dest_rect.Width,
                                                                      dest_rect.Height)));
            }
        }

        /// <summary>
        /// Nulls a down image slot when the index is valid and still set.
        /// </summary>
        public virtual void RemoveDownLayerImage(int index)
        {
            if(index >= 0 && index < m_down_layer_images.Count &&
               m_down_layer_images[index] != null)
            {
                m_down_layer_images[index].Clear();
                m_down_layer_images[index] = null;
            }
        }

        /// <summary>
        /// Tags the trigger with the front mesh index and this scene, then appends it. No duplicate
        /// check is made, so adding the same trigger twice draws it twice.
        /// </summary>
        public virtual void AddFrontTrigger(SkyBoxCursorTrigger CT)
        {
            CT.m_side_index = m_front_index;
            CT.m_SBS = this;
            m_triggers.Add(CT);
        }

        /// <summary>
        /// As AddFrontTrigger, but tags the trigger with the back mesh index.
        /// </summary>
        public virtual void AddBackTrigger(SkyBoxCursorTrigger CT)
        {
            CT.m_side_index = m_back_index;
            CT.m_SBS = this;
            m_triggers.Add(CT);
        }

        /// <summary>
        /// As AddFrontTrigger, but for the left mesh.
        /// </summary>
        public virtual void AddLeftTrigger(SkyBoxCursorTrigger CT)
        {
            CT.m_side_index = m_left_index;
            CT.m_SBS = this;
            m_triggers.Add(CT);
        }

        /// <summary>
        /// As AddFrontTrigger, but for the right mesh.
        /// </summary>
        public virtual void AddRightTrigger(SkyBoxCursorTrigger CT)
        {
            CT.m_side_index = m_right_index;
            CT.m_SBS = this;
            m_triggers.Add(CT);
        }

        /// <summary>
        /// As AddFrontTrigger, but for the mesh named Top.
        /// </summary>
        public virtual void AddUpTrigger(SkyBoxCursorTrigger CT)
        {
            CT.m_side_index = m_up_index;
            CT.m_SBS = this;
            m_triggers.Add(CT);
        }

        /// <summary>
        /// As AddFrontTrigger, but for the mesh named Bottom.
        /// </summary>
        public virtual void AddDownTrigger(SkyBoxCursorTrigger CT)
        {
            CT.m_side_index = m_down_index;
            CT.m_SBS = this;
            m_triggers.Add(CT);
        }

        /// <summary>
        /// Sets the yaw offset in radians: FRONT gives 0, RIGHT -π/2, BACK π and LEFT π/2. UP and
        /// DOWN have no case, so m_north_dir keeps its previous value.
        /// </summary>
        public virtual void SetNorthDir(SKYBOX_SIDE side)
        {
            switch (side)
            {
                case SKYBOX_SIDE.FRONT:
                    m_north_dir = 0.0f;
                    break;

                case SKYBOX_SIDE.RIGHT:
                    m_north_dir = -(float)Math.PI * 0.5f;
                    break;

                case SKYBOX_SIDE.BACK:
                    m_north_dir = (float)Math.PI;
                    break;

                case SKYBOX_SIDE.LEFT:
                    m_north_dir = (float)Math.PI * 0.5f;
                    break;
            }
        }

        /// <summary>
        /// Set until the projection has been built once in Update.
        /// </summary>
        private bool m_setup_camera = true;

        /// <summary>
        /// The whole body runs inside one try. Any exception is written to the console and ends the
        /// rest of this update, while the next update starts again from the top.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            try
            {
                base.Update(elapsed);

                if (m_setup_camera == true)
                {
                    try
                    {
                        // The field of view is height over width, taken as radians. For a
                        // 1280x720 view rect this gives 720/1280 =
                        // 0.5625 rad, about 32 degrees. The actual aspect argument is width over
                        // height, 1.777. The flag is cleared only after success, so a failure here
                        // is retried on the next update.
                        float field_of_view = (float)(Game.VIEW_RECT.Height) /
                                            (float)Game.VIEW_RECT.Width;

                        m_camera.m_proj_matrix = Matrix.CreatePerspectiveFieldOfView(
                                                 field_of_view,
                                                 (float)Game.VIEW_RECT.Width /
                                                 (float)Game.VIEW_RECT.Height,
                                                 0.1f, 10.0f);
                        m_setup_camera = false;
                    }
                    catch
                    {
                    }
                }

                // Heading = camera yaw + north offset. For example, a yaw of 0.3 with north set to
                // RIGHT gives 0.3 - 1.5708 = -1.2708 rad.
                if (m_game.m_hud.m_show_compass == true)
                {
                    m_game.m_hud.m_compass_dir = m_camera.m_rotation.Y + m_north_dir;
                }

                // Reads the trigger colour map drawn by the most recent Draw, before the input
                // early return, so m_pixel_data is refreshed even while input is disabled.
                m_RT_collision2.GetData<Color>(m_pixel_data);

                // Base animations come first, then each side's layer list; null slots left by
                // Remove calls are skipped.
                if (m_update_anims == true)
                {
                    if (m_left_anim != null)
                    {
                        m_left_anim.Update(elapsed);
                    }

                    if (m_right_anim != null)
                    {
                        m_right_anim.Update(elapsed);
                    }

                    if (m_up_anim != null)
                    {
                        m_up_anim.Update(elapsed);
                    }

                    if (m_down_anim != null)
                    {
                        m_down_anim.Update(elapsed);
                    }

                    if (m_front_anim != null)
                    {
                        m_front_anim.Update(elapsed);
                    }

                    if (m_back_anim != null)
                    {
                        m_back_anim.Update(elapsed);
                    }

                    for (int i = 0; i < m_front_layer_anims.Count; i++)
                    {
                        if (m_front_layer_anims[i] != null)
                        {
                            m_front_layer_anims[i].m_anim.Update(elapsed);
                        }
                    }

                    for (int i = 0; i < m_back_layer_anims.Count; i++)
                    {
                        if (m_back_layer_anims[i] != null)
                        {
                            m_back_layer_anims[i].m_anim.Update(elapsed);
                        }
                    }

                    for (int i = 0; i < m_left_layer_anims.Count; i++)
                    {
                        if (m_left_layer_anims[i] != null)
                        {
                            m_left_layer_anims[i].m_anim.Update(elapsed);
                        }
                    }

                    for (int i = 0; i < m_right_layer_anims.Count; i++)
                    {
                        if (m_right_layer_anims[i] != null)
                        {
                            m_right_layer_anims[i].m_anim.Update(elapsed);
                        }
                    }

                    for (int i = 0; i < m_up_layer_anims.Count; i++)
                    {
                        if (m_up_layer_anims[i] != null)
                        {
                            m_up_layer_anims[i].m_anim.Update(elapsed);
                        }
                    }

                    for (int i = 0; i < m_down_layer_anims.Count; i++)
                    {
                        if (m_down_layer_anims[i] != null)
                        {
                            m_down_layer_anims[i].m_anim.Update(elapsed);
                        }
                    }
                }

                // During an active trigger, or with input off, the camera neither turns nor has
                // its Update called. The animations and the readback above still run.
                if (m_game.m_state == Game.GAME_STATE.ACTIVE_TRIGGER ||
                    m_game.m_input_enabled == false)
                {
                    return;
                }

                KeyboardState kb_state = Keyboard.GetState();
                GamePadState gp_state = GamePad.GetState(Game.PLAYER_INDEX);

                // Turn step per update in radians, not scaled by elapsed time. The base is 0.0125;
                // a full right trigger adds 0.0125 to give 0.025; a full left trigger takes
                // 0.0125*0.7 = 0.00875 to give 0.00375. Both held fully give 0.01625.
                float step_x = 0.0f;
                float fast_multiplier = 0.0125f;
                float slow_multiplier = fast_multiplier * 0.5f;
                float right_mult = 1.0f;
                float left_mult = 0.7f;
                step_x = fast_multiplier;
                step_x += (gp_state.Triggers.Right * fast_multiplier) * right_mult;
                step_x -= (gp_state.Triggers.Left * fast_multiplier) * left_mult;

                // While the cursor is over a small use or zoom trigger and the compass is hidden,
                // the stick step is halved, so 0.0125 becomes 0.00625.
                if (m_game.m_over_trigger != null)
                {
                    if (m_game.m_over_trigger.m_type == Trigger.TRIGGER_TYPE.USE_SMALL ||
                        m_game.m_over_trigger.m_type == Trigger.TRIGGER_TYPE.ZOOM_SMALL)
                    {
                        if (m_game.m_hud.m_show_compass == false)
                        {
                            step_x *= 0.5f;
                        }
                    }
                }

                // Stick Y drives pitch with its sign flipped, and stick X drives yaw. At the base
                // step, a stick pushed fully right gives x_rot = 0.0125.
                float y_rot = -gp_state.ThumbSticks.Left.Y * step_x;
                float x_rot = gp_state.ThumbSticks.Left.X * step_x;

                // Arrow keys replace the stick value rather than adding to it, and ignore triggers
                // and the small-trigger halving. Right is tested after Left, so holding both gives
                // the right turn. Left Shift selects 0.00625 instead of 0.0125.
                if (kb_state.IsKeyDown(Keys.Left) == true)
                {
                    if (kb_state.IsKeyDown(Keys.LeftShift) == true)
                    {
                        x_rot = -slow_multiplier;
                    }
                    else
                    {
                        x_rot = -fast_multiplier;
                    }
                }

                if (kb_state.IsKeyDown(Keys.Right) == true)
                {
                    if (kb_state.IsKeyDown(Keys.LeftShift) == true)
                    {
                        x_rot = slow_multiplier;
                    }
                    else
                    {
                        x_rot = fast_multiplier;
                    }
                }

                // As with Left and Right, Down is tested after Up, so holding both pitches by the
                // positive value.
                if (kb_state.IsKeyDown(Keys.Up) == true)
                {
                    if (kb_state.IsKeyDown(Keys.LeftShift) == true)
                    {
                        y_rot = -slow_multiplier;
                    }
                    else
                    {
                        y_rot = -fast_multiplier;
                    }
                }

                if (kb_state.IsKeyDown(Keys.Down) == true)
                {
                    if (kb_state.IsKeyDown(Keys.LeftShift) == true)
                    {
                        y_rot = slow_multiplier;
                    }
                    else
                    {
                        y_rot = fast_multiplier;
                    }
                }

                // HUD fading applies only outside the tutorial, or in its pickup or compass
                // waiting states, and only with the compass hidden. Once the camera stops, the HUD
                // switches to the LS state and fades in, but only if it had faded out and no fade
                // is running. The first movement after that fades it out. m_fade_out_RS makes each
                // call happen once per change.
                if (m_game.m_tutorial_state == Game.TUTORIAL_STATE.NONE ||
                    m_game.m_tutorial_state == Game.TUTORIAL_STATE.WAIT_FOR_PICKUP ||
                    m_game.m_tutorial_state == Game.TUTORIAL_STATE.WAIT_FOR_COMPASS)
                {
                    if (m_game.m_hud.m_show_compass == false)
                    {
                        // Idle is tested by exact zero on both deltas, so any nonzero stick value
                        // counts as movement.
                        if (y_rot == 0.0f && x_rot == 0.0f)
                        {
                            if (m_fade_out_RS == false &&
                                m_game.m_hud.m_fade_state ==
                                HUD.FADE_STATE.NONE)
                            {
                                m_game.m_hud.m_state = HUD.HUD_STATE.LS;
                                m_game.m_hud.FadeIn();
                                m_fade_out_RS = true;
                            }
                        }
                        else
                        {
                            if (m_fade_out_RS == true)
                            {
                                m_game.m_hud.FadeOut();
                                m_fade_out_RS = false;
                            }
                        }
                    }
                }

                // X is pitch and Y is yaw; yaw grows without wrapping.
                m_camera.m_rotation.X += y_rot;
                m_camera.m_rotation.Y += x_rot;

                // (180° in radians) / 5 = π/5 ≈ 0.628 rad, i.e. 36°. Pitch is clamped to ±36°, and
                // yaw has no limit.
                float x_rot_limit = (float)(180.0f * Math.PI / 180.0f) / 5.0f;

                if (m_camera.m_rotation.X > x_rot_limit)
                {
                    m_camera.m_rotation.X = x_rot_limit;
                }
                if (m_camera.m_rotation.X < -x_rot_limit)
                {
                    m_camera.m_rotation.X = -x_rot_limit;
                }

                // The camera's m_update flag is set on every pass, whether or not the rotation
                // changed.
                m_camera.m_update = true;
                m_camera.Update(elapsed);

                // The rotation is saved to the game data only in the SCENE state.
                if (m_game.m_state == Game.GAME_STATE.SCENE)
                {
                    m_game.m_game_data.m_camera_rot.X = m_camera.m_rotation.X;
                    m_game.m_game_data.m_camera_rot.Y = m_camera.m_rotation.Y;
                }
            }

            catch (Exception e)
            {
                Console.WriteLine("SkyBoxScene.Update: " + e.Message);
            }
        }

        /// <summary>
        /// Expects RT to be the current render target. Clearing to black wipes last frame's face,
        /// and the texture is then stretched over the whole target. The mesh entry is copied out,
        /// changed and stored back, which is what makes the change hold if m_mesh_data keeps
        /// value-type entries.
        /// </summary>
        protected virtual void DrawTexture(SpriteBatch SB,
                                           Texture2D texture,
                                           int mesh_index, 
                                           RenderTarget2D RT)
        {
            SB.GraphicsDevice.Clear(Color.Black);
            Rectangle dest_rect = new Rectangle(0, 0, RT.Width, RT.Height);

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            SB.Draw(texture, dest_rect, Color.White);
            SB.End();

            PELSARAMeshData mesh_data = m_skybox.m_mesh_data[mesh_index];
            mesh_data.m_texture = RT;
            m_skybox.m_mesh_data[mesh_index] = mesh_data;
        }

        /// <summary>
        /// Clears the current target and draws the animation's full m_width by m_height frame
        /// stretched over the whole target. Unlike DrawTexture and DrawLayerImage, this method
        /// opens no SpriteBatch batch of its own.
        /// </summary>
        protected virtual void DrawAnimation(SpriteBatch SB,
                                             Animation2D anim,
                                             int mesh_index, 
                                             RenderTarget2D RT)
        {
            SB.GraphicsDevice.Clear(Color.Black);
            Rectangle dest_rect = new Rectangle(0, 0, RT.Width, RT.Height);
            Rectangle src_rect = new Rectangle(0, 0, anim.m_width, anim.m_height);

            anim.Draw(SB, dest_rect, src_rect, Color.White);

            PELSARAMeshData mesh_data = m_skybox.m_mesh_data[mesh_index];
            mesh_data.m_texture = RT;
            m_skybox.m_mesh_data[mesh_index] = mesh_data;
        }

        /// <summary>
        /// Draws over the face without clearing it, so the base and earlier layers stay below. The
        /// full frame is scaled into m_dest_rect; a 128x64 animation in a 256x128 rectangle is
        /// drawn at twice its size. m_anim must be non-null.
        /// </summary>
        protected virtual void DrawLayerAnimation(SpriteBatch SB,
                                                  LayerAnimation layer_anim,
                                                  int mesh_index, 
                                                  RenderTarget2D RT)
        {
            Rectangle dest_rect = layer_anim.m_dest_rect;
            Rectangle src_rect = new Rectangle(0, 0, layer_anim.m_anim.m_width,
                                                     layer_anim.m_anim.m_height);

            layer_anim.m_anim.Draw(SB, dest_rect, src_rect, Color.White);

            PELSARAMeshData mesh_data = m_skybox.m_mesh_data[mesh_index];
            mesh_data.m_texture = RT;
            m_skybox.m_mesh_data[mesh_index] = mesh_data;
        }

        /// <summary>
        /// Alpha-blends the whole image into m_dest_rect over what is already on the face, scaling
        /// it if the sizes differ, and points the mesh at the face target again.
        /// </summary>
        protected virtual void DrawLayerImage(SpriteBatch SB,
                                              LayerImage layer_image, 
                                              int mesh_index, 
                                              RenderTarget2D RT)
        {
            Rectangle dest_rect = layer_image.m_dest_rect;
            Rectangle src_rect = new Rectangle(0, 0, layer_image.m_image.Width,
                                                     layer_image.m_image.Height);

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            SB.Draw(layer_image.m_image, dest_rect, src_rect, Color.White);
            SB.End();

            PELSARAMeshData mesh_data = m_skybox.m_mesh_data[mesh_index];
            mesh_data.m_texture = RT;
            m_skybox.m_mesh_data[mesh_index] = mesh_data;
        }

        /// <summary>
        /// Puts the transparent 1x1 texture on all six side meshes. A side that Draw later gives no
        /// base or layer keeps this texture for the model draw.
        /// </summary>
        protected virtual void ClearSides()
        {
            PELSARAMeshData mesh_data;

            mesh_data = m_skybox.m_mesh_data[m_front_index];
            mesh_data.m_texture = m_empty_texture;
            m_skybox.m_mesh_data[m_front_index] = mesh_data;

            mesh_data = m_skybox.m_mesh_data[m_back_index];
            mesh_data.m_texture = m_empty_texture;
            m_skybox.m_mesh_data[m_back_index] = mesh_data;

            mesh_data = m_skybox.m_mesh_data[m_left_index];
            mesh_data.m_texture = m_empty_texture;
            m_skybox.m_mesh_data[m_left_index] = mesh_data;

            mesh_data = m_skybox.m_mesh_data[m_right_index];
            mesh_data.m_texture = m_empty_texture;
            m_skybox.m_mesh_data[m_right_index] = mesh_data;

            mesh_data = m_skybox.m_mesh_data[m_up_index];
            mesh_data.m_texture = m_empty_texture;
            m_skybox.m_mesh_data[m_up_index] = mesh_data;

            mesh_data = m_skybox.m_mesh_data[m_down_index];
            mesh_data.m_texture = m_empty_texture;
            m_skybox.m_mesh_data[m_down_index] = mesh_data;
        }

        /// <summary>
        /// The order of steps matters. Trigger collision images come first, with the faces blanked,
        /// and the hotspot composite follows. Then the six faces are painted and the textures
        /// pointed back at their targets, and the model is drawn last to the game's main target. A
        /// null m_skybox, as after Clear, skips everything.
        /// </summary>
        public override void Draw(SpriteBatch SB)
        {
            try
            {
                if(m_skybox == null)
                {
                    return;
                }
                
                // ClearSides runs again before each trigger, so whatever one trigger's
                // DrawCollisionTexture leaves on the meshes is reset before the next. Each call
                // receives the skybox and camera.
                for (int i = 0; i < m_triggers.Count; i++)
                {
                    ClearSides();
                    m_triggers[i].DrawCollisionTexture(SB, m_skybox, m_camera);
                }

                // Collision2 is cleared to blue every frame. A pixel that no enabled trigger
                // covers reads back as Color.Blue in m_pixel_data.
                SB.GraphicsDevice.SetRenderTarget(m_RT_collision2);
                SB.GraphicsDevice.Clear(Color.Blue);

                for (int i = 0; i < m_triggers.Count; i++)
                {
                    if (m_triggers[i].m_enabled == true)
                    {
                        // Per enabled trigger this is a two-pass stencil trick. First the
                        // trigger's own collision image writes stencil 1 wherever its alpha is
                        // above zero, with colour writes off. Then a full-screen quad in the
                        // trigger's colour is drawn only where stencil equals 1. The
                        // stencil-capable target is cleared of colour and stencil, so no earlier
                        // trigger's hotspot is painted again.
                        SB.GraphicsDevice.SetRenderTarget(m_RT_collision);
                        SB.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.Stencil, 
                                                Color.Transparent, 
                                                0, 0);

                        SB.Begin(SpriteSortMode.Deferred,
                                 m_BS_mask, SamplerState.PointClamp, 
                                 m_DS_render_mask, RasterizerState.CullNone, 
                                 m_effect);

                        // Draws the trigger's own collision target over VIEW_RECT through
                        // m_effect, which scales it into this 160x90 target. Only texels with
                        // alpha above zero set stencil 1.
                        SB.Draw(m_triggers[i].m_RT_collision, Game.VIEW_RECT,
                                Color.White);
                        SB.End();

                        SB.Begin(SpriteSortMode.Deferred,
                                 BlendState.NonPremultiplied, SamplerState.PointClamp,
                                 m_DS_use_mask, RasterizerState.CullNone);

                        // Stretches the white pixel, tinted with the trigger colour, over
                        // VIEW_RECT using SpriteBatch's own viewport-sized projection. This covers
                        // the whole target, and the stencil test keeps only the masked pixels.
                        SB.Draw(m_collision_texture, Game.VIEW_RECT,
                                m_triggers[i].m_color);
                        SB.End();

                        SB.GraphicsDevice.SetRenderTarget(m_RT_collision2);
                        SB.Begin(SpriteSortMode.Deferred,
                                 BlendState.NonPremultiplied, SamplerState.PointClamp,
                                 DepthStencilState.None, RasterizerState.CullNone);

                        // Copies the scratch target onto the accumulated map at its native 160x90.
                        // Transparent areas leave earlier triggers' colours in place; with an
                        // opaque trigger colour, a later trigger overwrites an earlier one where
                        // they overlap.
                        SB.Draw(m_RT_collision, Vector2.Zero, Color.White);
                        SB.End();
                    }
                }

                // Each face follows the same pattern. The base animation, else the base texture,
                // is drawn first, then all layer images, then all layer animations. Animations
                // therefore always cover images, whatever order they were added in.
                SB.GraphicsDevice.SetRenderTarget(m_RT_front);

                if (m_front_anim != null)
                {
                    DrawAnimation(SB, m_front_anim, m_front_index, m_RT_front);
                }
                else if (m_front_texture != null)
                {
                    DrawTexture(SB, m_front_texture, m_front_index, m_RT_front);
                }

                // Each layer call also points the front mesh at m_RT_front, so a face with layers
                // but no base still gets its texture.
                for (int i = 0; i < m_front_layer_images.Count; i++)
                {
                    if (m_front_layer_images[i] != null)
                    {
                        DrawLayerImage(SB, m_front_layer_images[i],
                                       m_front_index, m_RT_front);
                    }
                }

                for (int i = 0; i < m_front_layer_anims.Count; i++)
                {
                    if (m_front_layer_anims[i] != null)
                    {
                        DrawLayerAnimation(SB, m_front_layer_anims[i],
                                           m_front_index, m_RT_front);
                    }
                }

                // Back face, painted the same way as the front.
                SB.GraphicsDevice.SetRenderTarget(m_RT_back);

                if (m_back_anim != null)
                {
                    DrawAnimation(SB, m_back_anim, m_back_index, m_RT_back);
                }
                else if (m_back_texture != null)
                {
                    DrawTexture(SB, m_back_texture, m_back_index, m_RT_back);
                }

                for (int i = 0; i < m_back_layer_images.Count; i++)
                {
                    if (m_back_layer_images[i] != null)
                    {
                        DrawLayerImage(SB, m_back_layer_images[i],
                                       m_back_index, m_RT_back);
                    }
                }

                for (int i = 0; i < m_back_layer_anims.Count; i++)
                {
                    if (m_back_layer_anims[i] != null)
                    {
                        DrawLayerAnimation(SB, m_back_layer_anims[i],
                                           m_back_index, m_RT_back);
                    }
                }

                // Left face.
                SB.GraphicsDevice.SetRenderTarget(m_RT_left);

                if (m_left_anim != null)
                {
                    DrawAnimation(SB, m_left_anim, m_left_index, m_RT_left);
                }
                else if (m_left_texture != null)
                {
                    DrawTexture(SB, m_left_texture, m_left_index, m_RT_left);
                }

                for (int i = 0; i < m_left_layer_images.Count; i++)
                {
                    if (m_left_layer_images[i] != null)
                    {
                        DrawLayerImage(SB, m_left_layer_images[i],
                                       m_left_index, m_RT_left);
                    }
                }

                for (int i = 0; i < m_left_layer_anims.Count; i++)
                {
                    if (m_left_layer_anims[i] != null)
                    {
                        DrawLayerAnimation(SB, m_left_layer_anims[i],
                                           m_left_index, m_RT_left);
                    }
                }

                // Right face.
                SB.GraphicsDevice.SetRenderTarget(m_RT_right);

                if (m_right_anim != null)
                {
                    DrawAnimation(SB, m_right_anim, m_right_index, m_RT_right);
                }
                else if (m_right_texture != null)
                {
                    DrawTexture(SB, m_right_texture, m_right_index, m_RT_right);
                }

                for (int i = 0; i < m_right_layer_images.Count; i++)
                {
                    if (m_right_layer_images[i] != null)
                    {
                        DrawLayerImage(SB, m_right_layer_images[i],
                                       m_right_index, m_RT_right);
                    }
                }

                for (int i = 0; i < m_right_layer_anims.Count; i++)
                {
                    if (m_right_layer_anims[i] != null)
                    {
                        DrawLayerAnimation(SB, m_right_layer_anims[i],
                                           m_right_index, m_RT_right);
                    }
                }

                // Face for the mesh named Top.
                SB.GraphicsDevice.SetRenderTarget(m_RT_up);

                if (m_up_anim != null)
                {
                    DrawAnimation(SB, m_up_anim, m_up_index, m_RT_up);
                }
                else if (m_up_texture != null)
                {
                    DrawTexture(SB, m_up_texture, m_up_index, m_RT_up);
                }

                for (int i = 0; i < m_up_layer_images.Count; i++)
                {
                    if (m_up_layer_images[i] != null)
                    {
                        DrawLayerImage(SB, m_up_layer_images[i],
                                       m_up_index, m_RT_up);
                    }
                }

                for (int i = 0; i < m_up_layer_anims.Count; i++)
                {
                    if (m_up_layer_anims[i] != null)
                    {
                        DrawLayerAnimation(SB, m_up_layer_anims[i],
                                           m_up_index, m_RT_up);
                    }
                }

                // Face for the mesh named Bottom.
                SB.GraphicsDevice.SetRenderTarget(m_RT_down);

                if (m_down_anim != null)
                {
                    DrawAnimation(SB, m_down_anim, m_down_index, m_RT_down);
                }
                else if (m_down_texture != null)
                {
                    DrawTexture(SB, m_down_texture, m_down_index, m_RT_down);
                }

                for (int i = 0; i < m_down_layer_images.Count; i++)
                {
                    if (m_down_layer_images[i] != null)
                    {
                        DrawLayerImage(SB, m_down_layer_images[i],
                                       m_down_index, m_RT_down);
                    }
                }

                for (int i = 0; i < m_down_layer_anims.Count; i++)
                {
                    if (m_down_layer_anims[i] != null)
                    {
                        DrawLayerAnimation(SB, m_down_layer_anims[i],
                                           m_down_index, m_RT_down);
                    }
                }

                // Back to the game's main render target; the model is drawn there with the face
                // textures assigned above and the camera updated in Update.
                SB.GraphicsDevice.SetRenderTarget(m_game.m_RT);

                m_skybox.Draw(m_game.GraphicsDevice, m_camera);
            }

            catch (Exception e)
            {
                // Draw errors are logged and swallowed, so the rest of the frame after the failing
                // step is not drawn, and the render target may stay where it was.
                Console.WriteLine("SkyBoxScene.Draw: " + e.Message);
            }
        }
    }
}
