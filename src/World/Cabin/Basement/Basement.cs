/*
 * Owns the cabin basement area: it loads the spirit textures and animations, creates the area's
 * views and runs the haunting. While m_haunted is set, Update plays seven spirit animations in
 * turn. After each one stops, it steps m_current_spirit_view through four stages that raise
 * Basement.SpiritView events, and a bed-zoom spirit starts at stage three. Controller vibration
 * grows with m_spirit_index. The View_11 door event ends the haunting; running out of spirits
 * raises Basement.Died instead.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace Game.World.Cabin.Basement
{
    public class Basement : Area
    {
        /// <summary>
        /// While true, Update drives the spirit sequence; the door event and the last spirit clear
        /// it, after which Update zeroes the vibration.
        /// </summary>
        public bool m_haunted = false;
        /// <summary>
        /// Index of the spirit now playing, 0 to 6; reaching 7 ends the sequence in death.
        /// </summary>
        public int m_spirit_index = 0;

        /// <summary>
        /// Stage within the current spirit, 0 to 4; stage 4 wraps back to 0 and moves on to the
        /// next spirit.
        /// </summary>
        public int m_current_spirit_view = 0;

        public Texture2D[] m_spirit_imgs;

        public AlphaAnimation[] m_spirits;
        /// <summary>
        /// Six bed-zoom animations: m_bed_spirits[i] plays during stage 3 of spirit i + 1, so
        /// spirit 0 has none.
        /// </summary>
        public AlphaAnimation[] m_bed_spirits;


        public Basement()
        {
            m_content_path = "World/Cabin/Basement/";
            m_name = "Cabin.Basement";
        }

        public override void Load(Game game)
        {
            base.Load(game);

            m_spirits = new AlphaAnimation[7];
            m_spirit_imgs = new Texture2D[7];

            m_bed_spirits = new AlphaAnimation[6];

            // The loop counts from 1 to match the file names Spirits/1 to Spirits/7 and stores
            // each one at index i - 1.
            for (int i = 1; i <= m_spirits.Length; ++i)
            {
                m_spirits[i - 1] = new AlphaAnimation(m_game, 105, true, m_CL.LoadTexture(m_content_path + "Spirits/" + (i).ToString()));

                // The first spirit's still image is the same texture as its animation; the others
                // use a _2 variant.
                if (i == 1)
                {
                    m_spirit_imgs[i - 1] = m_CL.LoadTexture(m_content_path + "Spirits/" + (i).ToString());
                }
                else
                {
                    m_spirit_imgs[i - 1] = m_CL.LoadTexture(m_content_path + "Spirits/" + (i).ToString() + "_2");
                }
            }

            // Bed files start at 2 so that the file number matches the spirit file:
            // m_bed_spirits[0] loads Bed_zoom/2 and is used while m_spirit_index is 1, whose
            // animation is Spirits/2.
            int index = 2;
            for (int i = 0; i < m_bed_spirits.Length; ++i)
            {
                m_bed_spirits[i] = new AlphaAnimation(m_game, 105, true, m_CL.LoadTexture(m_content_path + "Spirits/Bed_zoom/" + index.ToString()));
                // Each one is started and then paused at once, so it waits until stage 3 of Update
                // calls Play on it.
                m_bed_spirits[i].Play(Animation2D.LOOP_TYPE.NO_LOOP);
                m_bed_spirits[i].m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
                index++;
            }
         
            // The new objects are not kept here; each view receives this area in its constructor,
            // and SetupViews runs only once all fourteen exist.
            new View_1(m_game, this);
            new Bed_zoom(m_game, this);
            new Left_puzzle(m_game, this);
            new GameOver(m_game, this);
            new View_2(m_game, this);
            new View_3(m_game, this);
            new View_4(m_game, this);
            new View_5(m_game, this);
            new View_6(m_game, this);
            new View_7(m_game, this);
            new View_8(m_game, this);
            new View_9(m_game, this);
            new View_10(m_game, this);
            new View_11(m_game, this);

            SetupViews();
            m_game.m_game_menu_enabled = true;
        }

        public override void Clear() 
        {                                   
            // The null checks let Clear run twice or before Load without failing; each animation
            // is cleared before its slot is released, and the base area is cleared last.
            if (m_spirit_imgs != null)
            {
                for (int i = 0; i < m_spirit_imgs.Length; ++i)
                {
                    m_spirit_imgs[i] = null;
                }

                m_spirit_imgs = null;
            }

            if (m_spirits != null)
            {
                for (int i = 0; i < m_spirits.Length; ++i)
                {
                    if (m_spirits[i] != null)
                    {
                        m_spirits[i].Clear();
                        m_spirits[i] = null;
                    }
                }

                m_spirits = null;
            }

            if (m_bed_spirits != null)
            {
                for (int i = 0; i < m_bed_spirits.Length; ++i)
                {
                    if (m_bed_spirits[i] != null)
                    {
                        m_bed_spirits[i].Clear();
                        m_bed_spirits[i] = null;
                    }
                }

                m_bed_spirits = null;
            }
            base.Clear();
        }

        public override void Init()
        {
            base.Init();
            m_game.PlayMusic(m_game.m_music3);
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Basement.View_11.onDoor":
                    m_haunted = false;
                    // Escaping through the door stops the haunting and stores DoorState 1; with
                    // m_haunted false, the next Update turns the vibration off.
                    m_game.m_game_data.SetState("Start.DoorState", "1");
                    m_game.FadeOutMusic();
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (m_haunted)
            {
                // Vibration ramps with the spirit index: index 0 gives 0, index 3 gives 3/7 × 0.5
                // ≈ 0.21 and index 6 about 0.43, so it stays below 0.5.
                float percent = ((float)m_spirit_index / 7.0f) * 0.5f;

                // Set on every Update while haunted, with both motors at the same strength.
                GamePad.SetVibration(Game.PLAYER_INDEX, percent, percent);

                m_spirits[m_spirit_index].Update(elapsed);

                // A bed spirit animates only while stage 3 is current, and only from the second
                // spirit on.
                if (m_current_spirit_view == 3 && m_spirit_index >= 1)
                {
                    m_bed_spirits[m_spirit_index - 1].Update(elapsed);
                }

                // The stage advances once per Update for as long as the current spirit reports
                // stopped.
                if (m_spirits[m_spirit_index].m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {                    
                    m_current_spirit_view++;

                    switch (m_current_spirit_view)
                    {
                        case 1:
                            m_game.HandleEvent("Basement.SpiritView1");
                            break;

                        case 2:
                            m_game.HandleEvent("Basement.SpiritView2");
                            break;

                        case 3:
                            m_game.HandleEvent("Basement.SpiritView3");

                            // Example: at m_spirit_index 2, stage 3 plays m_bed_spirits[1], loaded
                            // from Bed_zoom/3.
                            if (m_spirit_index >= 1)
                            {
                                m_bed_spirits[m_spirit_index - 1].Play(Animation2D.LOOP_TYPE.NO_LOOP);
                            }

                            break;

                        case 4:
                            m_game.HandleEvent("Basement.SpiritView4");
                            m_current_spirit_view = 0;
                            m_spirit_index++;

                            // After the seventh spirit the index equals 7; the else branch clears
                            // m_haunted, so the next Update never indexes m_spirits out of range.
                            if (m_spirit_index < m_spirits.Length)
                            {
                                m_current_spirit_view = 0;
                                m_spirits[m_spirit_index].Play(Animation2D.LOOP_TYPE.NO_LOOP);
                                m_game.HandleEvent("Basement.SpiritView0");
                            }
                            else
                            {
                                m_haunted = false;
                                // Clears the saved music entry and fades the music out before
                                // raising the death event.
                                m_game.m_game_data.SetState("Music", "");
                                m_game.FadeOutMusic();
                                m_game.HandleEvent("Basement.Died");                              
                            }

                            break;
                    }
                }
            }
            else
            {
                // Outside the haunting, the controller vibration is set to zero on every frame.
                GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
            }
        }
    }
}
