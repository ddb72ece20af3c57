/*
 * Plays a scripted cutscene in a skybox whose front face shows the river art and whose other faces
 * are black. Reset hides the cursor, disables inventory and saving, and starts a three-second
 * countdown. When the countdown ends, Update adds an alpha overlay to the front face, plays a
 * flash sound and music, and eases the camera toward a fixed tilted target. A text state machine
 * then fades a fixed list of subtitle lines in and out, and Draw renders them. After the last line
 * the camera eases back, Start.DoorState is set to "2", and the game changes to the Start area.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using PELSARACore;
using SGSXML;

namespace Game.World.River
{
    internal class View_1 : SkyboxView
    {
        /// <summary>
        /// Subtitle phases: WAIT shows nothing yet, and FADE_IN raises alpha to 1. SHOW counts down
        /// m_text_timer, and FADE_OUT lowers alpha to 0 and then picks the next line.
        /// </summary>
        private enum TEXT_STATE
        { 
            WAIT, FADE_IN, SHOW, FADE_OUT
        };

        SoundEffect m_flash;

        private Texture2D m_emily;
        Animation2D m_emily_anim;

        /// <summary>
        /// Camera view captured at the moment the overlay appears; the closing ease returns the
        /// camera to it.
        /// </summary>
        private Matrix m_camera_view = Matrix.Identity;
        /// <summary>
        /// Start and goal of the current camera ease; Update lerps between them by m_look_at_delta,
        /// which is reset to 0 whenever it reaches 1.
        /// </summary>
        private Matrix m_look_at_start = Matrix.Identity;
        private Matrix m_look_at_goal = Matrix.Identity;
        /// <summary>
        /// Fixed target tilted slightly about X in the constructor. Every new goal is this matrix
        /// with small random X and Y rotations added.
        /// </summary>
        private Matrix m_look_at_emily = Matrix.Identity;

        /// <summary>
        /// Rate used for every ease after the first; the first and the closing ease use the fixed
        /// factor 2 instead.
        /// </summary>
        private float m_look_at_delta_speed = 0.5f;

        /// <summary>
        /// m_show_emily gates all cutscene logic in Update and the subtitle in Draw. m_hide_emily
        /// marks the closing phase after the last line.
        /// </summary>
        private bool m_show_emily = false;
        private bool m_hide_emily = false;

        private float m_look_at_delta = 0;
        /// <summary>
        /// True for the ease that follows the overlay appearing and for the closing ease. When an
        /// ease with this set finishes, the first subtitle starts, or, while hiding, the area
        /// changes.
        /// </summary>
        private bool m_first_look = true;

        private string m_text = "";
        private float m_text_alpha = 0;
        /// <summary>
        /// Index of the line currently set; FADE_OUT uses it to choose the next line, and the value
        /// 9 means the script has ended.
        /// </summary>
        private int m_text_index = 0;
        private TimeSpan m_text_timer = TimeSpan.Zero;
        private TEXT_STATE m_text_state = TEXT_STATE.WAIT;

        /// <summary>
        /// Zero until Reset sets it, so no scripted step runs before Reset has been called.
        /// </summary>
        private TimeSpan m_timer = TimeSpan.Zero;

        public View_1(Game game, Area room)
            : base(game, room, 1280)
        {
            m_name = "View_1";

            // Only the front face has scene art; the other five faces get the black texture.
            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_scenes.Add(m_SBS);

            // Emily            
            m_emily = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_emily");
            // Built once and reused. The countdown adds it to the front layer, and after the last
            // line it is played again before being removed.
            m_emily_anim = new AlphaAnimation(m_game, 25, true, m_emily);

            m_look_at_emily = Matrix.Identity;
            // The X tilt of the fixed target, which every later random goal is built on.
            Matrix rotX = Matrix.CreateRotationX(0.06283186f);
            m_look_at_emily = m_look_at_emily * rotX;

            m_flash = m_room.m_CL.LoadSound("Sound/flash");
        }

        /// <summary>
        /// The animation is cleared before its reference is dropped; the null check lets Clear run
        /// more than once without failing.
        /// </summary>
        public override void Clear()
        {
            m_flash = null;

            m_emily = null;
            if (m_emily_anim != null)
            {
                m_emily_anim.Clear();
                m_emily_anim = null;
            }

            base.Clear();
        }

        /// <summary>
        /// Runs on entering the view. It locks out cursor, inventory and saving, then arms the
        /// three-second countdown that starts the cutscene.
        /// </summary>
        public override void Reset()
        {
            base.Reset();       
            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_game_menu.m_save_disabled = true;

            m_timer = new TimeSpan(0, 0, 3);
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

      

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }


        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Reapplied every frame, so the HUD and cursor stay hidden for as long as this view
            // updates.
            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
            m_game.m_show_cursor = false;

            // Counts down only while positive. The frame it crosses zero starts the cutscene
            // exactly once, because the timer then stays at or below zero.
            if (m_timer.TotalSeconds > 0)
            {
                m_timer -= elapsed;
                if (m_timer.TotalSeconds <= 0)
                {
                    m_show_emily = true;
                    m_hide_emily = false;
                    m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                    m_game.m_show_cursor = false;
                    m_game.m_inventory_enabled = false;
                    // Input is disabled here and nothing in this view turns it back on before the
                    // area changes.
                    m_game.m_input_enabled = false;

                    // This overlay is removed later with RemoveFrontLayerAnimation(0) once its
                    // replay has stopped.
                    m_SBS.AddFrontLayerAnimation(m_emily_anim, new Rectangle(0, 0, 1280, 1280), Animation2D.LOOP_TYPE.NO_LOOP, null);
                    // Both the return view and the first ease's start are the current camera, so
                    // the first ease begins without a jump.
                    m_camera_view = m_SBS.m_camera.m_view_matrix;
                    m_look_at_start = m_SBS.m_camera.m_view_matrix;
                    m_look_at_goal = m_look_at_emily;
                    m_look_at_delta = 0;
                    m_first_look = true;
                    m_text_state = TEXT_STATE.WAIT;
                    m_text = "";
                    m_text_alpha = 0;

                    m_game.PlaySound(m_flash, 1.0f);
                    m_game.PlayMusic(m_game.m_music4);
                }
            }
            if (m_show_emily)
            {
                // In the closing phase, the overlay comes off the front layer once its replay
                // reports stopped.
                if (m_hide_emily && m_emily_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_SBS.RemoveFrontLayerAnimation(0);
                }

                if (m_first_look)
                {
                    // First-ease step: dt * 2 * (1.015 - delta). The extra 0.015 keeps the step
                    // above zero near 1, so delta really reaches 1 instead of only nearing it. At
                    // 60 fps from 0, the first step is about 0.034, and steps shrink as delta
                    // grows.
                    m_look_at_delta += (float)elapsed.TotalSeconds * 2 * (1.0f - m_look_at_delta + 0.015f);
                }
                else
                {
                    // Later-ease step: dt * speed * (1 - delta/2), which never falls below half
                    // the starting rate. With speed 0.5, delta = 2(1 - e^(-t/4)) reaches 1 after
                    // about 2.8 seconds.
                    m_look_at_delta += (float)elapsed.TotalSeconds * m_look_at_delta_speed * (1.0f - m_look_at_delta * 0.5f);
                }
                // Delta reaching 1 ends the current ease. A finished first ease starts the first
                // subtitle unless hiding, and a finished ease while hiding leaves the area. In
                // every case a new ease toward a jittered goal begins.
                if (m_look_at_delta >= 1)
                {                    
                    if (m_first_look)
                    {
                        m_first_look = false;
                        if (!m_hide_emily)
                        {
                            m_text_alpha = 0;
                            m_text_state = TEXT_STATE.FADE_IN;
                            m_text = "Emily: This is the place, Jim.";
                            m_text_index = 0;
                            m_text_timer = new TimeSpan(0, 0, 5);
                        }
                    }
                    // Hiding plus a finished ease means the camera is back at m_camera_view.
                    // Clearing m_show_emily stops all further cutscene logic in this view before
                    // the door state is stored and the area changes.
                    if (m_hide_emily)
                    {
                        // change to other area
                        m_show_emily = false;
                        // Start's View_1 reads "2" in HandleDoorState: it removes the front
                        // barricade and enables only the front door trigger.
                        m_game.m_game_data.SetState("Start.DoorState", "2");
                        m_game.FadeOutMusic();
                        m_game.ChangeArea("Start", "View_1", false);
                    }

                    m_look_at_delta = 0;
                    // The next ease starts from the camera's current matrix, so consecutive eases
                    // join without a jump.
                    m_look_at_start = m_SBS.m_camera.m_view_matrix;

                    // Random values from GetRandom(-10, 10) are scaled by 0.001, so each jitter
                    // rotation is about a hundredth of a radian at most. The camera keeps swaying
                    // gently around the fixed target.
                    float randX = m_game.GetRandom(-10, 10);
                    Matrix x = Matrix.CreateRotationX(randX * 0.001f);
                    float randY = m_game.GetRandom(-10, 10);
                    Matrix y = Matrix.CreateRotationY(randY * 0.001f);

                    m_look_at_goal = m_look_at_emily;
                    m_look_at_goal = m_look_at_goal * x;
                    m_look_at_goal = m_look_at_goal * y;
                }

                // Matrix.Lerp blends the two matrices element by element, using the factor
                // computed above.
                m_SBS.m_camera.m_view_matrix = Matrix.Lerp(m_look_at_start, m_look_at_goal, m_look_at_delta);

                switch (m_text_state)
                {
                    case TEXT_STATE.FADE_IN:
                        {
                            // Alpha rises by elapsed seconds, so a fade in, or later a fade out,
                            // takes about one second.
                            m_text_alpha += (float)elapsed.TotalSeconds;

                            if (m_text_alpha >= 1)
                            {
                                m_text_alpha = 1.0f;
                                m_text_state = TEXT_STATE.SHOW;
                            }
                        }
                        break;

                    case TEXT_STATE.SHOW:
                        {
                            m_text_timer -= elapsed;
                            // Show time counts down only in SHOW and fades are extra; a
                            // five-second line is visible for about seven seconds in all.
                            if (m_text_timer.TotalSeconds < 0)
                            {
                                m_text_state = TEXT_STATE.FADE_OUT;
                            }
                        }
                        break;

                    case TEXT_STATE.FADE_OUT:
                        {
                            m_text_alpha -= (float)elapsed.TotalSeconds;

                            if (m_text_alpha <= 0)
                            {
                                m_text_alpha = 0;

                                // The next line and its show time are chosen by the index of the
                                // line that just faded. For example, after index 0 fades, index 1
                                // is set with six seconds.
                                switch (m_text_index)
                                {
                                    case 0:
                                        m_text_index = 1;
                                        m_text_timer = new TimeSpan(0, 0, 6);
                                        m_text = "Emily: This is where we actually are in the real world.";
                                        break;

                                    case 1:
                                        m_text_index = 2;
                                        m_text_timer = new TimeSpan(0, 0, 5);
                                        m_text = "Emily: At the bottom of this river ...";
                                        break;

                                    case 2:
                                        m_text_index = 3;
                                        m_text_timer = new TimeSpan(0, 0, 4);
                                        m_text = "Emily: ... Jim ...";
                                        break;

                                    case 3:
                                        m_text_index = 4;
                                        m_text_timer = new TimeSpan(0, 0, 6);
                                        m_text = "Emily: ... you must face Oswald White in the real world.";
                                        break;

                                    case 4:
                                        m_text_index = 5;
                                        m_text_timer = new TimeSpan(0, 0, 7);
                                        m_text = "Emily: If you make the right choices you can release all his slaves ...";
                                        break;

                                    case 5:
                                        m_text_index = 6;
                                        m_text_timer = new TimeSpan(0, 0, 5);
                                        m_text = "Emily: ... and make everything right.";
                                        break;

                                    case 6:
                                        m_text_index = 7;
                                        m_text_timer = new TimeSpan(0, 0, 5);
                                        m_text = "Emily: We can be a family again, Jim!";
                                        break;

                                    case 7:
                                        m_text_index = 8;
                                        m_text_timer = new TimeSpan(0, 0, 5);
                                        m_text = "Emily: Please be careful ... I love you so much ...";
                                        break;

                                    // After the last line fades, the closing phase starts: the
                                    // overlay is replayed and the camera eases back to
                                    // m_camera_view using the first-ease formula. The text state
                                    // is left in FADE_OUT.
                                    case 8:
                                        m_text_index = 9;
                                        m_hide_emily = true;

                                        m_emily_anim.m_reverse = false;
                                        m_emily_anim.Play();

                                        m_look_at_delta = 0;
                                        m_look_at_start = m_SBS.m_camera.m_view_matrix;
                                        m_look_at_goal = m_camera_view;
                                        m_first_look = true;
                                        m_text_state = TEXT_STATE.FADE_OUT;

                                        m_game.m_show_cursor = false;
                                        m_game.m_inventory_enabled = false;
                                        m_game.m_input_enabled = false;
                                        break;
                                }

                                // Index 9 matches no case and skips this step, so FADE_OUT keeps
                                // running with alpha clamped at 0 and no visible text until the
                                // area changes.
                                if (m_text_index <= 8)
                                {
                                    m_text_state = TEXT_STATE.FADE_IN;
                                }
                            }
                        }
                        break;
                }
            }
        }

        public override void Draw(SpriteBatch SB)
        {            
            base.Draw(SB);

            if (m_show_emily)
            {
                // Emily texts
                
                Vector2 text_size = m_game.m_hud.m_font2.MeasureString(m_text);
                // The line is centred horizontally in VIEW_RECT and placed two text heights above
                // the bottom of TS_AREA. For example, a 200-wide line is drawn at X = (1280 - 200)
                // / 2 = 540 if VIEW_RECT is 1280 wide.
                Vector2 text_pos = new Vector2((Game.VIEW_RECT.Width - text_size.X) / 2, (Game.TS_AREA.Bottom - text_size.Y * 2));
                // White multiplied by m_text_alpha applies the fade to the subtitle.
                m_game.m_hud.DrawText3(SB, m_text, text_pos, Color.White * m_text_alpha);
            }
        }
    }

}
