/*
 * Outdoor area with fog, a well and whispers. Load registers fog and well-bucket animations,
 * creates six views and sets them up. It also loads a looping ambient track, and a looping whisper
 * that starts playing at volume zero. Init starts the ambient and, depending on the starting view,
 * starts a whisper fade. Entering and leaving views sends events that set a whisper target in
 * m_whisper_vol and pick a fade direction. Update then moves the whisper volume toward that target
 * at one unit per second. The two fade flags and the target are the state these methods share.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using PELSARACore;

namespace Game.World.Outside
{
    public class Outside_2 : Area
    {
        //==========
        // CLASS FIELDS
        //==========

        private SoundEffect m_ambient;
        private SoundEffectInstance m_ambient_inst;
        /// <summary>
        /// Mixing factor for the ambient: the played volume is settings volume × 0.1 × this value.
        /// </summary>
        private float m_ambient_vol = 0.05f;

        public SoundEffect m_whisper;
        public SoundEffectInstance m_whisper_inst;
        /// <summary>
        /// Target volume, before the settings volume × 0.1 scales it, for the fades in Update and
        /// for VolumeChanged.
        /// </summary>
        public float m_whisper_vol = 0.05f;
        /// <summary>
        /// These two flags are always set as a pair, so at most one of them is true.
        /// </summary>
        private bool m_fade_out_whisper = false;
        private bool m_fade_in_whisper = false;

        //==========
        // CLASS PROPERTIES
        //==========

        //==========
        // CONSTRUCTION
        //==========

        public Outside_2()
            : base()
        {
            m_content_path = "World/Outside/";
            m_name = "Outside.Outside_2";
        }

        //==========
        // METHODS
        //==========

        public override void Load(Game game)
        {
            base.Load(game);

            TextureAnimation an = null;

            // Every fog layer plays at 0.75 frames per second, in random frame order with
            // smoothing, from a combined sheet of nine frames. Only the frame size passed in
            // differs between layers.
            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/FrontFog/", 1, false);
            an.SetFPS(0.75f);
            an.m_frame_smoothing = true;
            an.m_random_mode = true;
            an.UseCombinedFrames(640, 640, 9);
            m_CL.AddContent(an);

            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/FrontFog2/", 1, false);
            an.SetFPS(0.75f);
            an.m_frame_smoothing = true;
            an.m_random_mode = true;
            an.UseCombinedFrames(64, 64, 9);
            m_CL.AddContent(an);

            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/BackFog/", 1, false);
            an.SetFPS(0.75f);
            an.m_frame_smoothing = true;
            an.m_random_mode = true;
            an.UseCombinedFrames(640, 640, 9);
            m_CL.AddContent(an);

            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/BackFog2/", 1, false);
            an.SetFPS(0.75f);
            an.m_frame_smoothing = true;
            an.m_random_mode = true;
            an.UseCombinedFrames(224, 128, 9);
            m_CL.AddContent(an);

            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/BackFog3/", 1, false);
            an.SetFPS(0.75f);
            an.m_frame_smoothing = true;
            an.m_random_mode = true;
            an.UseCombinedFrames(224, 128, 9);
            m_CL.AddContent(an);

            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/LeftFog/", 1, false);
            an.SetFPS(0.75f);
            an.m_frame_smoothing = true;
            an.m_random_mode = true;
            an.UseCombinedFrames(640, 640, 9);
            m_CL.AddContent(an);

            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/LeftFog2/", 1, false);
            an.SetFPS(0.75f);
            an.m_frame_smoothing = true;
            an.m_random_mode = true;
            an.UseCombinedFrames(320, 272, 9);
            m_CL.AddContent(an);

            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/RightFog/", 1, false);
            an.SetFPS(0.75f);
            an.m_frame_smoothing = true;
            an.m_random_mode = true;
            an.UseCombinedFrames(640, 640, 9);
            m_CL.AddContent(an);

            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/UpFog/", 1, false);
            an.SetFPS(0.75f);
            an.m_frame_smoothing = true;
            an.m_random_mode = true;
            an.UseCombinedFrames(640, 640, 9);
            m_CL.AddContent(an);

            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/DownFog/", 1, false);
            an.SetFPS(0.75f);
            an.m_frame_smoothing = true;
            an.m_random_mode = true;
            an.UseCombinedFrames(640, 640, 9);
            m_CL.AddContent(an);

            // The well-bucket animations have no frame rate or random mode set here. Each uses 63
            // frames of 245 by 360.
            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/WellBucketEmpty/", 2, false);
            an.m_frame_smoothing = true;
            an.UseCombinedFrames(245, 360, 63);
            m_CL.AddContent(an);

            an = new TextureAnimation(game, m_CL, m_content_path + "View_2/Animations/WellBucketWater/", 2, false);
            an.m_frame_smoothing = true;
            an.UseCombinedFrames(245, 360, 63);
            m_CL.AddContent(an);

            // The views receive the area as their owner and are not kept here. All of them are
            // created before SetupViews runs.
            new View_2(m_game, this);
            new View_2_Door(m_game, this);
            new View_2_WallHole(m_game, this);
            new View_2_Well(m_game, this);
            new View_2_UseWell(m_game, this);
            new View_2_BackZoom(m_game, this);
            SetupViews();

            m_game.m_game_menu_enabled = true;

            m_ambient = m_CL.LoadSound(m_content_path + "Sound/pianoslinga");
            // The instance is created now, but looping, volume and playback are set in Init.
            m_ambient_inst = m_ambient.CreateInstance();

            m_whisper = m_CL.LoadSound(m_content_path + "Sound/outside_whisper");
            m_whisper_inst = m_whisper.CreateInstance();
            // The whisper plays looped from load at volume 0, so later fades only change its
            // volume. It is never stopped, only disposed in Clear.
            m_whisper_inst.IsLooped = true;
            m_whisper_inst.Volume = 0f;
            m_whisper_inst.Play();
        }

        public override void Clear()
        {
            // Init, HandleEvent and Update use both instances without null checks, so none of them
            // may run after Clear until Load runs again.
            if (m_ambient_inst != null)
            {
                m_ambient_inst.Dispose();
                m_ambient_inst = null;
            }

            if (m_whisper_inst != null)
            {
                m_whisper_inst.Dispose();
                m_whisper_inst = null;
            }

            m_ambient = null;
            m_whisper = null;
            
            base.Clear();
        }

        public override void Init()
        {
            base.Init();

            m_ambient_inst.IsLooped = true;
            // Example: with settings volume 1, this gives 1 × 0.1 × 0.05 = 0.005.
            m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_ambient_vol;
            m_ambient_inst.Play();

            // Only View_2 and View_2_Well start a whisper fade when the area opens. Any other
            // starting view leaves the whisper at its current volume.
            if (m_current_view.m_name == "View_2")
            {
                m_fade_in_whisper = true;
                m_fade_out_whisper = false;
                m_whisper_vol = 0.05f;
            }

            if (m_current_view.m_name == "View_2_Well")
            {
                // In this file the pan is set only here, which centres the whisper at the well.
                m_whisper_inst.Pan = 0;
                m_fade_in_whisper = true;
                m_fade_out_whisper = false;
                m_whisper_vol = 0.25f;
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                // Leaving View_2 lowers the target to 0.02 and fades out. At 0.05 and one unit per
                // second, that takes about 0.03 s.
                case "Outside.View_2.Leave":
                    {
                        m_whisper_vol = 0.02f;
                        m_fade_out_whisper = true;
                        m_fade_in_whisper = false;
                    } break;

                case "Outside.View_2.Enter":
                    {
                        m_whisper_vol = 0.05f;
                        // The fade direction comes from comparing the current volume with the new
                        // target. If they are equal, the fade-out branch is taken and Update
                        // clamps at once.
                        if (m_whisper_inst.Volume < WhisperLevel())
                        {
                            m_fade_out_whisper = false;
                            m_fade_in_whisper = true;
                        }
                        else
                        {
                            m_fade_out_whisper = true;
                            m_fade_in_whisper = false;
                        }
                    } break;

                case "Outside.View_2_Well.Enter":
                    {
                        // From 0.05, the fade in to 0.25 takes 0.2 s.
                        m_whisper_vol = 0.25f;
                        if (m_whisper_inst.Volume < WhisperLevel())
                        {
                            m_fade_out_whisper = false;
                            m_fade_in_whisper = true;
                        }
                        else
                        {
                            m_fade_out_whisper = true;
                            m_fade_in_whisper = false;
                        }
                    } break;

                case "VolumeChanged":
                    {
                        m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_ambient_vol;
                        // The whisper is rescaled only in the two whisper views; elsewhere it
                        // keeps whatever volume its last fade left.
                        if (m_current_view.m_name == "View_2" || m_current_view.m_name == "View_2_Well")
                        {
                            m_whisper_inst.Volume = WhisperLevel();
                        }
                    } break;
            }

            // The base area still receives every event, including the ones handled above.
            base.HandleEvent(s_event);
        }

        /// <summary>
        /// The whisper's volume at m_whisper_vol, scaled by the settings volume × 0.1.
        /// </summary>
        private float WhisperLevel()
        {
            return m_game.m_game_settings.m_sound_volume * 0.1f * m_whisper_vol;
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);


            float target = WhisperLevel();

            // Subtracting elapsed seconds means a full drop from 1 to 0 would take one second.
            // Example: volume 0.25, target 0.05 at full sound, a 0.1 s frame gives 0.15, and the
            // next frame clamps to 0.05 and clears the flag.
            if (m_fade_out_whisper)
            {
                float v = m_whisper_inst.Volume;
                v -= (float)elapsed.TotalSeconds;

                if (v <= target)
                {
                    v = target;
                    m_fade_out_whisper = false;
                }

                m_whisper_inst.Volume = v;
            }

            // This mirrors the fade-out; the flags are exclusive, so at most one branch changes
            // the volume in a frame.
            if (m_fade_in_whisper)
            {
                float v = m_whisper_inst.Volume;
                v += (float)elapsed.TotalSeconds;

                if (v >= target)
                {
                    v = target;
                    m_fade_in_whisper = false;
                }

                m_whisper_inst.Volume = v;
            }
        }
    }
}
