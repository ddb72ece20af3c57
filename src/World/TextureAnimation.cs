using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;

namespace Game
{
    /// <summary>
    /// Frames read from sheet textures named folder + "0001", "0002", ... Without
    /// UseCombinedFrames each sheet is one frame.
    /// </summary>
    public class TextureAnimation : Animation2D
    {
        public bool m_frame_smoothing = false;
        public bool m_random_mode = false;

        /// <summary>
        /// Play starts at m_start_frame; m_end_frame is one past the last frame.
        /// </summary>
        public int m_start_frame = 0;
        public int m_end_frame = 0;
        public int m_current_frame = 0;

        /// <summary>
        /// The folder the sheets come from, the loader's key for this animation.
        /// </summary>
        internal string m_folder = "";

        private List<Texture2D> m_textures = new List<Texture2D>();

        /// <summary>
        /// Sheet index and source rectangle of each frame.
        /// </summary>
        private List<int> m_frame_sheets = new List<int>();
        private List<Rectangle> m_frame_rects = new List<Rectangle>();

        /// <summary>
        /// The frame being blended in and how far, 0 to 1, the current frame has run towards it.
        /// </summary>
        private int m_next_frame = 0;
        private double m_blend = 0.0;
        private int m_direction = 1;

        /// <summary>
        /// Loads the sheets folder + "0001" to textureCount, one frame each.
        /// </summary>
        public TextureAnimation(Game game, PELSARAContentLoader CL, string folder, int textureCount, bool flag)
            : base(game)
        {
            m_folder = folder;

            for (int i = 1; i <= textureCount; i++)
            {
                Texture2D texture = CL.LoadTexture(folder + i.ToString("0000"));
                m_textures.Add(texture);
                m_frame_sheets.Add(i - 1);
                m_frame_rects.Add(texture.Bounds);
            }

            if (m_textures.Count > 0)
            {
                m_width = m_textures[0].Width;
                m_height = m_textures[0].Height;
            }
            m_end_frame = m_textures.Count;
        }

        /// <summary>
        /// Cuts every sheet into frameW x frameH cells, row by row, as many as the sheet's size
        /// holds, and runs the frames across the sheets in order, frameCount in all.
        /// </summary>
        public void UseCombinedFrames(int frameW, int frameH, int frameCount)
        {
            m_frame_sheets.Clear();
            m_frame_rects.Clear();

            for (int s = 0; s < m_textures.Count && m_frame_rects.Count < frameCount; s++)
            {
                int columns = m_textures[s].Width / frameW;
                int rows = m_textures[s].Height / frameH;

                for (int r = 0; r < rows && m_frame_rects.Count < frameCount; r++)
                {
                    for (int c = 0; c < columns && m_frame_rects.Count < frameCount; c++)
                    {
                        m_frame_sheets.Add(s);
                        m_frame_rects.Add(new Rectangle(c * frameW, r * frameH, frameW, frameH));
                    }
                }
            }

            m_width = frameW;
            m_height = frameH;
            m_end_frame = frameCount;
        }

        public override void Play(LOOP_TYPE loop)
        {
            base.Play(loop);
            if (m_reverse)
            {
                m_direction = -1;
            }
            else
            {
                m_direction = 1;
            }
            m_current_frame = m_start_frame;
            m_blend = 0.0;
            m_next_frame = NextFrame(m_current_frame);
        }

        /// <summary>
        /// Shows the frame, clamped to the animation's range, from its start.
        /// </summary>
        public void SetFrame(int frame)
        {
            m_current_frame = Math.Max(m_start_frame, Math.Min(frame, m_end_frame - 1));
            m_blend = 0.0;
            m_next_frame = NextFrame(m_current_frame);
        }

        private int NextFrame(int frame)
        {
            int first = m_start_frame;
            int last = Math.Max(first, m_end_frame - 1);

            if (m_random_mode == true)
            {
                if (last == first)
                {
                    return first;
                }
                int next = frame;
                while (next == frame)
                {
                    next = m_game.GetRandom(first, last);
                }
                return next;
            }

            int n = frame + m_direction;
            if (n > last || n < first)
            {
                switch (m_loop)
                {
                    case LOOP_TYPE.PING_PONG:
                        m_direction = -m_direction;
                        return Math.Max(first, Math.Min(frame + m_direction, last));
                    default:
                        return Math.Max(first, Math.Min(frame, last));
                }
            }
            return n;
        }

        public override void Update(TimeSpan elapsed)
        {
            TextureAnimation sync = m_sync_with_anim as TextureAnimation;
            if (sync != null)
            {
                int last = Math.Max(0, m_end_frame - 1);
                m_current_frame = Math.Min(sync.m_current_frame, last);
                m_next_frame = Math.Min(sync.m_next_frame, last);
                m_blend = sync.m_blend;
                return;
            }

            if (m_state != ANIM_STATE.ANIM_STATE_PLAYING)
            {
                return;
            }

            m_blend += elapsed.TotalSeconds * m_fps;
            while (m_blend >= 1.0 && m_state == ANIM_STATE.ANIM_STATE_PLAYING)
            {
                m_blend -= 1.0;
                bool one_shot = m_loop == LOOP_TYPE.NO_LOOP && m_random_mode == false;
                if (one_shot && m_next_frame == m_current_frame)
                {
                    m_blend = 0.0;
                    m_state = ANIM_STATE.ANIM_STATE_STOPPED;
                    break;
                }

                m_current_frame = m_next_frame;
                m_next_frame = NextFrame(m_current_frame);

                // A one-shot stops as soon as it shows its last frame.
                if (one_shot && m_next_frame == m_current_frame)
                {
                    m_blend = 0.0;
                    m_state = ANIM_STATE.ANIM_STATE_STOPPED;
                }
            }
        }

        private void DrawFrame(SpriteBatch SB, int frame, Rectangle dest, Rectangle src, Color color)
        {
            int index = Math.Max(0, Math.Min(frame, m_frame_rects.Count - 1));
            Rectangle rect = m_frame_rects[index];
            SB.Draw(m_textures[m_frame_sheets[index]], dest,
                    new Rectangle(rect.X + src.X, rect.Y + src.Y, src.Width, src.Height), color);
        }

        /// <summary>
        /// With m_frame_smoothing the next frame is drawn over the current one by the fraction of
        /// the frame time that has passed.
        /// </summary>
        public override void Draw(SpriteBatch SB, Rectangle dest, Rectangle src, Color color)
        {
            if (m_textures == null || m_frame_rects.Count == 0)
            {
                return;
            }

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            DrawFrame(SB, m_current_frame, dest, src, color);
            if (m_frame_smoothing == true && m_blend > 0.0 && m_next_frame != m_current_frame)
            {
                DrawFrame(SB, m_next_frame, dest, src, color * (float)m_blend);
            }
            SB.End();
        }

        /// <summary>
        /// Drops the sheets; the loader owns and unloads them.
        /// </summary>
        public override void Clear()
        {
            m_textures = null;
            m_frame_sheets.Clear();
            m_frame_rects.Clear();
            base.Clear();
        }
    }
}
