/*
 * Gives each skybox hotspot its own grey colour from a shared counter and uses that colour to tell
 * hotspots apart. DrawCollisionTexture puts the trigger's mask texture on one side of the skybox
 * and draws it into a 160x90 render target. PixelCollision then maps the cursor onto that grid and
 * checks the matching entry of the scene's m_pixel_data against the trigger's colour. Clear resets
 * the counter so the next set of triggers starts again at zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PELSARACore;
using PELSARACore.Lib;

namespace Game.World
{
    /**
     * Trigger represents an area which can be touched or moved over by the mouse.
     * You can have different conditions for collision, ie rectangle or pixel.
     */
    public class SkyBoxCursorTrigger : CursorTrigger
    {
        /// <summary>
        /// Shared by all instances; each constructor takes the current value as its colour key and
        /// then increments it.
        /// </summary>
        static int COUNTER = 0;
        enum COLLISION_STATE
        {
            RENDER,
            RENDERING,
            READ,
            READING
        }
        /// <summary>
        /// Small collision target; cursor coordinates are divided by 8 to land on its grid.
        /// </summary>
        public RenderTarget2D m_RT_collision;
        public SkyBoxScene m_SBS;
        public int m_side_index = -1;
        public Color m_color = Color.Black;

        public SkyBoxCursorTrigger(Game game, PELSARAContentLoader CL, string content_path, Trigger trigger, Trigger.TRIGGER_TYPE type)
            : base(game, trigger, type) {
                m_class_name = "SkyBoxCursorTrigger";
                // The first trigger after a Clear gets (0,0,0,255), the second (1,1,1,255), and so
                // on.
                m_color = new Color(COUNTER,COUNTER,COUNTER,255);
                COUNTER++;
                m_texture = CL.LoadTexture(content_path);
            m_area_type = AREATRIGGER_TYPE.ALPHA;

            m_RT_collision = new RenderTarget2D(m_game.GraphicsDevice, 160, 90);
        }

        // The trigger with an event
        public SkyBoxCursorTrigger(Game game, PELSARAContentLoader CL, string content_path, string s_event, Trigger.TRIGGER_TYPE type) : base(game, null, type)
        {
            m_class_name = "SkyBoxCursorTrigger";
            m_color = new Color(COUNTER, COUNTER, COUNTER, 255);
            COUNTER++;
            m_texture = CL.LoadTexture(content_path);
            m_area_type = AREATRIGGER_TYPE.ALPHA;
            m_event = s_event;
            // Set only by this event constructor, which passes a null trigger to the base class.
            m_activate_own = true;

            m_RT_collision = new RenderTarget2D(m_game.GraphicsDevice, 160, 90);
        }

        public override void Clear()
        {
            // Resetting the shared counter here makes colour numbering restart at zero for
            // triggers created later.
            COUNTER = 0;
            m_SBS = null;
            if (m_RT_collision != null)
            {
                m_RT_collision.Dispose(); 
                m_RT_collision = null;
            }
            base.Clear();
        }

        protected override bool PixelCollision()
        {
            if (m_SBS == null)
            {
                return false;
            }
            
            // Get collision position in 160x90

            Vector2 collision_pos = new Vector2(m_game.m_cursor.m_pos.X, m_game.m_cursor.m_pos.Y);
            // Example: a cursor at (400,240) maps to (50,30), giving index 50 + 30*160 = 4850.
            collision_pos.X = collision_pos.X / 8;
            collision_pos.Y = collision_pos.Y / 8;
            
            // Only negative positions are clamped; positions past the far edge are caught by the
            // length check below.
            if (collision_pos.X < 0.0f)
                collision_pos.X = 0.0f;
            if (collision_pos.Y < 0.0f)
                collision_pos.Y = 0.0f;

            int index = (int) System.Math.Floor(collision_pos.X) + (int) System.Math.Floor(collision_pos.Y) * m_RT_collision.Width;

            // An index beyond the pixel data counts as a miss rather than throwing.
            if (index < m_SBS.m_pixel_data.Length && m_SBS.m_pixel_data[index] == m_color)
            {
                return true;
            }

            return false;
        }

        /**
         * Renders trigger number into skybox for handling collisions
         */
        public virtual void DrawCollisionTexture(SpriteBatch SB, PELSARAModel skybox, PELSARACamera camera)
        {
            // -1 means no skybox side has been assigned, so nothing is drawn.
            if (m_side_index == -1)
                return;

            if (m_game.m_state != Game.GAME_STATE.SCENE)
            {
                return;
            }

            // The mesh data is copied out, given this trigger's mask texture and stored back, so
            // the chosen side draws the mask; it is not restored afterwards.
            PELSARAMeshData mesh_data = skybox.m_mesh_data[m_side_index];
            mesh_data.m_texture = m_texture;
            skybox.m_mesh_data[m_side_index] = mesh_data;

            // The collision target stays bound after this draw.
            SB.GraphicsDevice.SetRenderTarget(m_RT_collision);  
            skybox.Draw(m_game.GraphicsDevice, camera);
        }
    }
}
