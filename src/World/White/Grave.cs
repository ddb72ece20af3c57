/*
 * An ending sequence driven by a timed state machine. An outcome event selects the first image of
 * one of five pairs, and Reset starts the GRAVE state with a 5-second timer and music. Update then
 * counts each state down. It cross-fades to the pair's second image, waits 15 or 20 seconds, and
 * fades the music out for 3 seconds. It then starts a sound effect, new music and a white overlay
 * for 7 seconds before firing the trigger that fades to the TheEnd view. Draw adds the overlay
 * only during SHOW_WHITE, with its opacity tied to the sound's volume.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.White
{
    class Grave : View
    {
        /// <summary>
        /// States run in order GRAVE, ZOOM, FADE_OUT_MUSIC, SHOW_WHITE, THE_END; THE_END has no
        /// case in Update, so the sequence stops once it is reached.
        /// </summary>
        private enum STATE
        {
            WAIT = 0,
            GRAVE = 1,
            ZOOM = 2,
            FADE_OUT_MUSIC = 3,
            SHOW_WHITE = 4,
            THE_END = 5
        }

        private SoundEffect m_ow_sound;
        private SoundEffectInstance m_ow_sound_inst;
        private Texture2D m_ow;
        /// <summary>
        /// Ramp value from 0 to 1 shared by the sound volume and the overlay's opacity.
        /// </summary>
        private float m_ow_sound_vol;

        /// <summary>
        /// Countdown for the current state; each state sets the next duration when it expires.
        /// </summary>
        private System.TimeSpan m_timer;

        private STATE m_state;

        /// <summary>
        /// True while the ramp is rising; set false at the peak so it then falls.
        /// </summary>
        private bool m_fade_in_ow = true;

        public Grave(Game game, Area room)
            : base(game, room)
        {
            m_name = "Grave";

            // Ten scenes in five pairs, indices 0-1, 2-3, 4-5, 6-7 and 8-9; the step in Update
            // from the first to the second image of a pair relies on this order.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/all_1")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/all_2")));

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/emily_1")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/emily_2")));

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/lisey_1")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/lisey_2")));

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/emily_lisey_1")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/emily_lisey_2")));

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/ow_1")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/ow_2")));

            m_ow_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/andning2");
            m_ow_sound_inst = m_ow_sound.CreateInstance();
            m_ow = m_room.m_CL.LoadTexture(m_room.m_content_path + "Grave/o_white_effect3");

            //Disable stuff
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;

        }

        public override void Clear()
        {
            m_ow = null;

            // The sound instance is disposed; the effect and the overlay texture are only nulled.
            if (m_ow_sound_inst != null)
            {
                m_ow_sound_inst.Dispose();
                m_ow_sound_inst = null;
            }
            m_ow_sound = null;

            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();

            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;

            m_game.m_inventory_enabled = false;
            m_game.m_game_menu.m_save_disabled = true;

            // Whatever scene is current when these 5 seconds run out is treated as the first image
            // of a pair.
            m_state = STATE.GRAVE;
            m_timer = new System.TimeSpan(0, 0, 5);
            m_game.PlayMusic(m_game.m_music4);
        }

        public override void Setup()
        {
            ViewTrigger trigger = new ViewTrigger(m_game, this, m_room.GetView("TheEnd"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            trigger.m_fade_to_black_speed = 0.5f;

            m_triggers.Add(trigger);
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "White.SaveAll":
                    // Each outcome picks the first index of a pair: SaveAll the ow pair (8,9),
                    // SaveEmily the lisey pair (4,5), SaveLisey the emily pair (2,3), SaveNone the
                    // emily_lisey pair (6,7) and AllDead the all pair (0,1).
                    ChangeScene(8);
                    break;

                case "White.SaveEmily":
                    ChangeScene(4);
                    break;

                case "White.SaveLisey":
                    ChangeScene(2);
                    break;

                case "White.SaveNone":
                    ChangeScene(6);
                    break;

                case "White.AllDead":
                    ChangeScene(0);
                    break;
            }


            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void Update(System.TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Forced off every frame so no HUD or cursor shows over the sequence.
            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
            m_game.m_show_cursor = false;

            switch (m_state)
            {
                case STATE.GRAVE:
                    {
                        m_timer -= elapsed;
                        if (m_timer.TotalSeconds <= 0)
                        {
                            // Example: after White.SaveEmily the scene is 4; at 5 seconds it
                            // changes to 5 and fades from 4 at speed 0.15, and the timer becomes
                            // 15 seconds.
                            int cur_scene = m_current_scene;
                            ChangeScene(m_current_scene + 1);
                            FadeFromScene(cur_scene, 0.15f);

                            // Only the pair at 8-9, chosen by White.SaveAll, holds for 20 seconds
                            // instead of 15.
                            if (m_current_scene == 9)
                            {
                                m_timer = new System.TimeSpan(0, 0, 20);
                            }
                            else
                            {
                                m_timer = new System.TimeSpan(0, 0, 15);
                            }

                            m_state = STATE.ZOOM;
                        }
                        break;
                    }

                case STATE.ZOOM:
                    {
                        m_timer -= elapsed;
                        if (m_timer.TotalSeconds <= 0)
                        {
                            m_timer = new System.TimeSpan(0, 0, 3);
                            m_state = STATE.FADE_OUT_MUSIC;
                            // The music fades over the 3 seconds set just above.
                            m_game.FadeOutMusic();
                        }
                        break;
                    }

                case STATE.FADE_OUT_MUSIC:
                    {
                        m_timer -= elapsed;
                        if (m_timer.TotalSeconds <= 0)
                        {
                            m_state = STATE.SHOW_WHITE;

                            // Init ow noise.
                            m_ow_sound_inst.Volume = 0;
                            // Starts silent at a volume of 0 and half an octave low, since pitch
                            // ranges from -1 to 1; SHOW_WHITE raises the volume.
                            m_ow_sound_inst.Pitch = -0.5f;
                            m_ow_sound_inst.Play();

                            // Init ow white.
                            m_fade_in_ow = true;

                            m_game.PlayMusic(m_game.m_music7);
                            m_game.FadeInMusic();

                            // SHOW_WHITE lasts 7 seconds regardless of where the volume ramp
                            // stands.
                            m_timer = new System.TimeSpan(0, 0, 7);
                        }
                        break;
                    }

                case STATE.SHOW_WHITE:
                    {
                        // Update ow noise.
                        if (m_fade_in_ow)
                        {
                            // Rises at 0.5 per second, so it reaches 1 after 2 seconds and is
                            // clamped there.
                            m_ow_sound_vol += (float)elapsed.TotalSeconds * 0.5f;
                            if (m_ow_sound_vol >= 1)
                            {
                                m_ow_sound_vol = 1;
                                m_fade_in_ow = false;
                            }
                        }
                        else
                        {
                            // Falls at the same rate, reaching 0 about 4 seconds into the state,
                            // then stays at 0 until the timer ends.
                            if (m_ow_sound_vol > 0)
                            {
                                m_ow_sound_vol -= (float)elapsed.TotalSeconds * 0.5f;
                                if (m_ow_sound_vol <= 0)
                                {
                                    m_ow_sound_vol = 0;
                                    m_fade_in_ow = false;
                                }
                            }
                        }
                        // The ramp is scaled by the game's sound setting and by 0.1; with a
                        // setting of 1 the peak volume is 0.1.
                        m_ow_sound_inst.Volume = m_ow_sound_vol * m_game.m_game_settings.m_sound_volume * 0.1f;

                        m_timer -= elapsed;
                        if (m_timer.TotalSeconds <= 0)
                        {
                            m_state = STATE.THE_END;

                            // The only trigger, added in Setup, fades to TheEnd at speed 0.5.
                            m_game.ActivateTrigger(m_triggers[0]);
                        }
                        break;
                    }
            }

        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            switch (m_state)
            {
                case STATE.SHOW_WHITE:
                    {
                        SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                        // The white overlay fills the view rectangle with half the ramp as its
                        // opacity, peaking at 0.5 when the sound does.
                        SB.Draw(m_ow, Game.VIEW_RECT, Color.White * m_ow_sound_vol * 0.5f);
                        SB.End();
                        break;
                    }
            }
        }

    }
}
