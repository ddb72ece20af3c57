/*
 * Plays the scripted gun ending as a timed state machine driven by Update. After a two-second wait
 * the gun animation plays. Two seconds later the shot either fires, followed by a white flash, the
 * fall animation and five seconds of stillness, or only clicks, followed by two captions that fade
 * in and out. Both paths end by firing the single trigger built in Setup, which fades to the Grave
 * view. Reset must run first to set the wait timer and switch off the cursor, inventory, saving
 * and music.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.World.White
{
    class ShootSelf : View
    {
        /// <summary>
        /// Stages of the ending in order; FAILED replaces FALL and DEAD when the gun only clicks.
        /// </summary>
        enum STATE
        {
            WAIT,
            AIM,
            FIRE,
            FALL,
            DEAD,
            FAILED
        }

        /// <summary>
        /// Caption cycle used only on the FAILED path: each caption fades in, stays for its timer,
        /// then fades out.
        /// </summary>
        enum TEXT_STATE
        {
            WAIT,
            FADE_IN,
            SHOW,
            FADE_OUT
        }

        SoundEffect m_gun_shoot = null;
        SoundEffect m_gun_click = null;

        TextureAnimation m_gun_anim = null;

        TextureAnimation m_fall_anim = null;
        AlphaAnimation m_gun_flash = null;

        /// <summary>
        /// Shared countdown: Reset sets it for WAIT, and it is given a new value on entering FIRE,
        /// DEAD and FAILED.
        /// </summary>
        TimeSpan m_timer;
        /// <summary>
        /// Starts as WAIT because that is the enum's first value and fields default to it.
        /// </summary>
        STATE m_state;

        float m_text_alpha;
        string m_text = "";
        /// <summary>
        /// Which caption is showing: 0 and 1 are the two lines, and 2 means both are done.
        /// </summary>
        int m_text_index;
        TimeSpan m_text_timer;
        TEXT_STATE m_text_state;

        public ShootSelf( Game game, Area room ) : base( game, room )
        {
            m_name = "ShootSelf";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path+"front_view")));

            m_gun_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/GunSelf/");
            m_fall_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/Fall/");
            m_gun_flash = new AlphaAnimation(m_game, 25, false, m_room.m_CL.LoadTexture("HUD/white"));
            m_gun_shoot = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/office_gunshot");
            m_gun_click = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/office_gunclick");

            m_enable_navigator = false;

            m_hud_state = HUD.HUD_STATE.NONE;
        }

        public override void Clear()
        {
            m_gun_shoot = null;
            m_gun_click = null;

            if( m_gun_flash != null )
            {
                m_gun_flash.Clear();
                m_gun_flash = null;
            }

            if (m_gun_anim != null)
            {
                m_gun_anim.Clear();
                m_gun_anim = null;
            }

            base.Clear();
        }        

        public override void Reset()
        {
            base.Reset();

            // Locks the player out for the whole scene: no cursor, no inventory, and saving
            // disabled in the game menu.
            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            
            m_game.m_inventory_enabled = false;

            m_game.m_game_menu.m_save_disabled = true;

            // Two seconds of the still front view before the gun animation starts.
            m_timer = new TimeSpan(0, 0, 2);

             m_game.FadeOutMusic();            
        }

        public override void Setup()
        {
            // The only trigger; Update fires it as m_triggers[0], with a slow fade of speed 0.25
            // to the Grave view.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("Grave"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_fade_to_black_speed = 0.25f;
            m_triggers.Add(vt);
        }

        #region EVENT HANDLING
        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        /// <returns>TRUE if used</returns>
        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }
        #endregion

        public override void Update( TimeSpan elapsed)
        {
            base.Update( elapsed);
           
            // Forced every frame, so the HUD and cursor stay hidden even if something else turns
            // them back on.
            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
            m_game.m_show_cursor = false;

            if (m_state == STATE.WAIT)
            {
                // The positive check makes the transition fire once: after it, the timer is at or
                // below zero and this branch only returns.
                if (m_timer.TotalSeconds > 0)
                {
                    m_timer -= elapsed;
                    if (m_timer.TotalSeconds <= 0.0f)
                    {
                        m_state = STATE.AIM;
                        m_gun_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                    }
                }
                return;
            }
            else if (m_state == STATE.AIM)
            {
                m_gun_anim.Update(elapsed);

                // Played with NO_LOOP, so it stops at its end and the two-second shot countdown
                // begins.
                if (m_gun_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_state = STATE.FIRE;
                    m_timer = new TimeSpan(0, 0, 2);
                }
            }
            else if (m_state == STATE.FIRE)
            {
                m_timer -= elapsed;

                if (m_timer.TotalSeconds <= 0.0f)
                {
                    // SHOW_EXTRAS_ENDING picks the outcome: at 0 the inventory decides (a
                    // GunLoaded item fires, otherwise the gun clicks), at 6 the shot always fires,
                    // and any other value always clicks. Both outcomes start the same music.
                    if (Game.SHOW_EXTRAS_ENDING == 0)
                    {
                        if (m_game.m_inventory.FindItem("GunLoaded"))
                        {
                            m_state = STATE.FALL;
                            m_game.PlaySound(m_gun_shoot);
                            // The gun is frozen on its first frame; once FALL begins it is no
                            // longer drawn.
                            m_gun_anim.SetFrame(0);
                            m_gun_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
                            m_gun_flash.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                            m_fall_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

                            m_game.PlayMusic(m_game.m_music4);
                            m_game.FadeInMusic();
                        }
                        else
                        {
                            m_game.PlaySound(m_gun_click);
                            m_state = STATE.FAILED;
                            m_timer = new TimeSpan(0, 0, 2);

                            m_game.PlayMusic(m_game.m_music4);
                            m_game.FadeInMusic();
                        }
                    }
                    else if (Game.SHOW_EXTRAS_ENDING == 6)
                    {
                        m_state = STATE.FALL;
                        m_game.PlaySound(m_gun_shoot);
                        m_gun_anim.SetFrame(0);
                        m_gun_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
                        m_gun_flash.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                        m_fall_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

                        m_game.PlayMusic(m_game.m_music4);
                        m_game.FadeInMusic();
                    }
                    else
                    {
                        m_game.PlaySound(m_gun_click);
                        m_state = STATE.FAILED;
                        m_timer = new TimeSpan(0, 0, 2);

                        m_game.PlayMusic(m_game.m_music4);
                        m_game.FadeInMusic();
                    }
                }
            }
            else if (m_state == STATE.FALL)
            {
                m_gun_flash.Update(elapsed);
                m_fall_anim.Update(elapsed);

                // DEAD keeps the fall animation on screen for five seconds before going to the
                // grave.
                if (m_fall_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_state = STATE.DEAD;
                    m_timer = new TimeSpan(0, 0, 5);
                }
            }
            else if (m_state == STATE.DEAD)
            {
                m_timer -= elapsed;

                if (m_timer.TotalSeconds <= 0.0f)
                {
                    m_game.ActivateTrigger(m_triggers[0]);// goto grave
                }
            }
            else if (m_state == STATE.FAILED)
            {
                // As in WAIT, the timer counts down only while positive, so the first caption is
                // set up exactly once.
                if (m_timer.TotalSeconds > 0)
                {
                    m_timer -= elapsed;
                    if (m_timer.TotalSeconds <= 0.0f)
                    {
                        m_text_alpha = 0;
                        m_text_state = TEXT_STATE.FADE_IN;
                        m_text = "White: You're a fool, Jim!";
                        m_text_index = 0;
                        m_text_timer = new TimeSpan(0, 0, 5);
                    }
                }
            }

            // Captions update after the story state each frame; on the shot path m_text_state
            // keeps its default WAIT, so this block does nothing.
            if (m_text_state == TEXT_STATE.FADE_IN)
            {
                // Changes at one unit per second, so a full fade in or out takes one second.
                m_text_alpha += (float)elapsed.TotalSeconds * 1;
                if (m_text_alpha >= 1.0f)
                {
                    m_text_alpha = 1.0f;
                    m_text_state = TEXT_STATE.SHOW;
                    return;
                }
            }
            else if (m_text_state == TEXT_STATE.SHOW)
            {
                m_text_timer -= elapsed;
                if (m_text_timer.TotalSeconds < 0.0f)
                {
                    m_text_state = TEXT_STATE.FADE_OUT;
                    return;
                }
            }
            else if (m_text_state == TEXT_STATE.FADE_OUT)
            {
                m_text_alpha -= (float)elapsed.TotalSeconds * 1;
                if (m_text_alpha <= 0.0f)
                {
                    m_text_alpha = 0.0f;

                    // time for new text or fade in next effect
                    switch (m_text_index)
                    {
                        case 0:
                            m_text_index = 1;
                            m_text_timer = new TimeSpan(0, 0, 6);
                            m_text = "White: Now, you and your family will suffer!";
                            break;

                        case 1:
                            m_text_index = 2;
                            m_text_state = TEXT_STATE.FADE_OUT;
                            m_game.m_show_cursor = false;
                            m_game.m_inventory_enabled = false;
                            m_game.m_input_enabled = false;
                            m_game.ActivateTrigger(m_triggers[0]);// goto grave
                            break;
                    }

                    // update text
                    if (m_text_index <= 1)
                    {
                        m_text_state = TEXT_STATE.FADE_IN;
                    }
                }
            }
        }//UPDATE

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            // The gun animation is drawn while it plays and while the shot waits. After a shot the
            // fall animation replaces it; after a click it stays under the captions.
            if (m_state == STATE.AIM || m_state == STATE.FIRE)
            {
                m_gun_anim.Draw(SB);
            }
            else if (m_state == STATE.FALL || m_state == STATE.DEAD)
            {
                m_fall_anim.Draw(SB);
                if (m_gun_flash.m_state != AlphaAnimation.ANIM_STATE.ANIM_STATE_STOPPED)
                    m_gun_flash.Draw(SB);
            }
            else if (m_state == STATE.FAILED)
            {
                m_gun_anim.Draw(SB);

                Vector2 size = m_game.m_hud.m_font2.MeasureString(m_text);
                // Centred across the view and placed two text heights above the bottom of TS_AREA:
                // text 30 pixels tall starts 60 pixels above it.
                Vector2 pos = new Vector2((Game.VIEW_RECT.Width - size.X) / 2, Game.TS_AREA.Bottom - size.Y*2);
                m_game.m_hud.DrawText3(SB, m_text, pos, Color.White * m_text_alpha);
            }
        }//DRAW   
    }//CLASS
}//NAMESPACE
