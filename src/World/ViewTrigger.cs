using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// Moves from one view of an area to another with a fade. One object may be wrapped by several
    /// cursor triggers and run many times; it keeps no state beyond the current run.
    /// </summary>
    public class ViewTrigger : Trigger
    {
        public enum VIEWTRIGGER_ANIM_TYPE
        {
            /// <summary>
            /// Fades to black, switches, fades back in.
            /// </summary>
            FADE_TO_BLACK,
            /// <summary>
            /// Switches at once and fades the old picture out over the new view.
            /// </summary>
            FADE_OUT
        }

        private enum PHASE
        {
            NONE,
            TO_BLACK,
            FROM_BLACK,
            FADE_OUT
        }

        public View m_to = null;
        public VIEWTRIGGER_ANIM_TYPE m_anim_type = VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK;

        /// <summary>
        /// Alpha per second of each half of the fade.
        /// </summary>
        public float m_fade_to_black_speed = 2.0f;

        /// <summary>
        /// X pitch, Y yaw, handed to the target view when m_update_camera_rotation is set.
        /// </summary>
        public Vector2 m_camera_rotation = Vector2.Zero;
        public bool m_update_camera_rotation = true;

        public SoundEffect m_sound = null;
        public float m_sound_vol = 1.0f;
        public float m_sound_pitch = 0.0f;

        /// <summary>
        /// Plays the sound when the fade back in starts instead of at activation.
        /// </summary>
        public bool m_fade_in_sound = false;

        private PHASE m_phase = PHASE.NONE;
        private float m_alpha = 0.0f;

        /// <summary>
        /// Copy of the game's target taken at activation of a FADE_OUT.
        /// </summary>
        private RenderTarget2D m_snapshot = null;

        private static SpriteBatch m_SB = null;

        public ViewTrigger(Game game, View from, View to, VIEWTRIGGER_ANIM_TYPE anim)
            : base(game)
        {
            m_to = to;
            m_anim_type = anim;
        }

        /// <summary>
        /// Starts the transition unless it is running already, or another one has not switched its
        /// view yet.
        /// </summary>
        public override void Activate()
        {
            ViewTrigger running = m_game.m_active_trigger as ViewTrigger;
            if (m_game.m_active_trigger != null && (running == null || running == this || running.m_phase == PHASE.TO_BLACK))
            {
                return;
            }

            m_game.m_active_trigger = this;
            m_game.m_state = Game.GAME_STATE.ACTIVE_TRIGGER;

            if (m_anim_type == VIEWTRIGGER_ANIM_TYPE.FADE_OUT)
            {
                TakeSnapshot();
                PlaySound();
                SwitchView();
                m_alpha = 1.0f;
                m_phase = PHASE.FADE_OUT;
            }
            else
            {
                if (m_fade_in_sound == false)
                {
                    PlaySound();
                }
                m_alpha = 0.0f;
                m_phase = PHASE.TO_BLACK;
            }
        }

        public override void Update(TimeSpan elapsed)
        {
            float step = (float)elapsed.TotalSeconds * m_fade_to_black_speed;

            switch (m_phase)
            {
                case PHASE.TO_BLACK:
                    m_alpha += step;
                    if (m_alpha >= 1.0f)
                    {
                        m_alpha = 1.0f;
                        SwitchView();
                        if (m_fade_in_sound == true)
                        {
                            PlaySound();
                        }
                        m_phase = PHASE.FROM_BLACK;
                    }
                    break;

                case PHASE.FROM_BLACK:
                case PHASE.FADE_OUT:
                    m_alpha -= step;
                    if (m_alpha <= 0.0f)
                    {
                        m_alpha = 0.0f;
                        Finish();
                    }
                    break;
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            switch (m_phase)
            {
                case PHASE.TO_BLACK:
                case PHASE.FROM_BLACK:
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    SB.Draw(m_game.m_fade_texture, Game.VIEW_RECT, Color.White * m_alpha);
                    SB.End();
                    break;

                case PHASE.FADE_OUT:
                    if (m_snapshot != null)
                    {
                        SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                        SB.Draw(m_snapshot, Game.VIEW_RECT, Color.White * m_alpha);
                        SB.End();
                    }
                    break;
            }
        }

        public override void Clear()
        {
            m_phase = PHASE.NONE;
            DisposeSnapshot();
            base.Clear();
        }

        /// <summary>
        /// Raises the event, then turns the target's camera if asked and makes it current (which
        /// resets it). The event goes out first, so a reset it asks for runs before the view's
        /// own Reset.
        /// </summary>
        private void SwitchView()
        {
            if (string.IsNullOrEmpty(m_event) == false)
            {
                m_game.HandleEvent(m_event);
            }

            if (m_to != null)
            {
                if (m_update_camera_rotation == true)
                {
                    m_to.SetCameraRotation(m_camera_rotation);
                }
                m_to.m_room.SetCurrentView(m_to);
            }
        }

        private void PlaySound()
        {
            if (m_sound != null)
            {
                m_game.PlaySound(m_sound, m_sound_vol, m_sound_pitch);
            }
        }

        private void Finish()
        {
            m_phase = PHASE.NONE;
            DisposeSnapshot();

            if (m_game.m_active_trigger == this)
            {
                m_game.m_active_trigger = null;
            }
            if (m_game.m_state == Game.GAME_STATE.ACTIVE_TRIGGER)
            {
                m_game.m_state = Game.GAME_STATE.SCENE;
            }
        }

        /// <summary>
        /// Copies the last frame of the game's target, which still shows the old view.
        /// </summary>
        private void TakeSnapshot()
        {
            DisposeSnapshot();

            RenderTarget2D source = m_game.m_RT;
            if (source == null)
            {
                return;
            }

            GraphicsDevice device = m_game.GraphicsDevice;
            if (m_SB == null || m_SB.IsDisposed || m_SB.GraphicsDevice != device)
            {
                m_SB = new SpriteBatch(device);
            }

            m_snapshot = new RenderTarget2D(device, source.Width, source.Height, false,
                                            SurfaceFormat.Color, DepthFormat.None, 0,
                                            RenderTargetUsage.PreserveContents);

            RenderTargetBinding[] bound = device.GetRenderTargets();
            device.SetRenderTarget(m_snapshot);
            m_SB.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
            m_SB.Draw(source, Vector2.Zero, Color.White);
            m_SB.End();
            device.SetRenderTargets(bound);
        }

        private void DisposeSnapshot()
        {
            if (m_snapshot != null)
            {
                m_snapshot.Dispose();
                m_snapshot = null;
            }
        }
    }
}
