/*
 * Plays a scripted shot and branches on its outcome. After Reset starts a two-second wait, the gun
 * animation runs; at frame 5 the outcome is chosen from Game.SHOW_EXTRAS_ENDING and, when that is
 * 0, from whether the inventory holds GunLoaded. A shot shows a 100 ms flash, then m_ow_dead until
 * the animation stops, and trigger 0 moves to OWDead1. A miss clicks, freezes the gun and, after
 * two seconds, fades two dialogue lines in and out before trigger 1 moves to Grave. m_timer is
 * shared by the wait, flash and miss pauses, so each phase reloads it before counting down.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;

namespace Game.World.White
{
    class ShootOW : View
    {
        TextureAnimation m_gun_anim;
        Texture2D m_gun_flash;
        Texture2D m_ow_dead;
        SoundEffect m_gun_click;
        SoundEffect m_gun_shoot;

        /// <summary>
        /// Holds the current dialogue line, its fade alpha from 0 to 1, which line is showing (2
        /// once both are done), and the time left at full alpha.
        /// </summary>
        String m_text = "";
        float m_text_alpha;
        int m_text_index = 0;
        TimeSpan m_timer;
        TimeSpan m_text_timer;

        /// <summary>
        /// Shot phases: WAIT, then PULL_TRIGGER, then either GUN_FLASH followed by FIRE, or FAILED.
        /// WAIT is the default value, so a new instance starts there.
        /// </summary>
        enum STATE
        {
            WAIT,
            PULL_TRIGGER,
            GUN_FLASH,
            FIRE,
            SHOW_DEAD,
            FAILED
        };

        /// <summary>
        /// Dialogue fade phases. WAIT is the default and leaves the text switch in Update idle
        /// until the miss path sets FADE_IN.
        /// </summary>
        enum TEXT_STATE
        {
            WAIT,
            FADE_IN,
            SHOW,
            FADE_OUT
        };

        STATE m_state;
        TEXT_STATE m_text_state;

        public ShootOW( Game game, Area room ) : base( game, room )
        {
            m_name = "ShootOW";
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "front_view" ) ) );

            // The animation is started and then paused at once, so it is drawn but does not
            // advance until WAIT calls Play again.
            m_gun_anim = (TextureAnimation)m_room.m_CL.GetContent( m_room.m_content_path + "Animations/Gun/" );
            m_gun_anim.Play( Animation2D.LOOP_TYPE.NO_LOOP );
            m_gun_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
            m_gun_flash = m_room.m_CL.LoadTexture( m_room.m_content_path + "gun_flash" );

            m_ow_dead = m_room.m_CL.LoadTexture( m_room.m_content_path + "front_dead" );

            m_gun_click = m_room.m_CL.LoadSound( m_room.m_content_path + "Sound/office_gunclick" );
            m_gun_shoot = m_room.m_CL.LoadSound( m_room.m_content_path + "Sound/office_gunshot" );

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }

        /// <summary>
        /// The animation is torn down through its own Clear; the null check lets a second Clear
        /// call skip it.
        /// </summary>
        public override void Clear()
        {
            m_gun_click = null;
            m_gun_shoot = null;
            m_ow_dead = null;
            m_gun_flash = null;

            if ( m_gun_anim != null )
            {
                m_gun_anim.Clear();
                m_gun_anim = null;
            }

            base.Clear();
        }

        /// <summary>
        /// Reset locks out the cursor, inventory and saving, and fades the music out; the shot or
        /// miss path later restarts it with m_music4.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_game_menu.m_save_disabled = true;

            m_timer = new TimeSpan( 0, 0, 2 );

            m_game.FadeOutMusic();
        }

        /// <summary>
        /// Trigger order matters: index 0 (OWDead1) is fired after a shot and index 1 (Grave) after
        /// the miss dialogue.
        /// </summary>
        public override void Setup()
        {
            ViewTrigger vt = new ViewTrigger( m_game, this, m_room.GetView( "OWDead1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
            vt.m_fade_to_black_speed = 0.25f;
            m_triggers.Add( vt );

            vt = new ViewTrigger( m_game, this, m_room.GetView( "Grave" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
            vt.m_fade_to_black_speed = 0.25f;
            m_triggers.Add( vt );
        }

        public override void HandleEvent( string s_event )
        {
            base.HandleEvent( s_event );
        }

        public override bool HandleUseEvent( string s_event )
        {
            return base.HandleUseEvent( s_event );
        }

        public override void Update( TimeSpan elapsed )
        {
            base.Update( elapsed );

            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
            m_game.m_show_cursor = false;

            switch ( m_state )
            {
                // Counts down the two seconds set by Reset, then plays the gun animation once.
                case STATE.WAIT:
                {
                    if ( m_timer.TotalSeconds > 0 )
                    {
                        m_timer -= elapsed;

                        if ( m_timer.TotalSeconds <= 0 )
                        {
                            m_state = STATE.PULL_TRIGGER;
                            m_gun_anim.Play( Animation2D.LOOP_TYPE.NO_LOOP );
                        }
                    }
                }
                break;

                case STATE.PULL_TRIGGER:
                {
                    m_gun_anim.Update( elapsed );

                    // The outcome is decided on the first frame the animation reaches frame 5 or
                    // later; the state then changes, so this check does not run again.
                    if ( m_gun_anim.m_current_frame >= 5 )
                    {
                        // SHOW_EXTRAS_ENDING selects the outcome. A value of 0 fires only if
                        // GunLoaded is in the inventory, 5 always misses, and any other value
                        // always fires; for example, 2 shoots even with no loaded gun.
                        if ( Game.SHOW_EXTRAS_ENDING == 0 )
                        {
                            if ( m_game.m_inventory.FindItem( "GunLoaded" ) )
                            {
                                // The state ends as GUN_FLASH with a 100 ms timer, and FIRE
                                // follows once that timer runs out.
                                m_state = STATE.FIRE;
                                m_state = STATE.GUN_FLASH;
                                m_timer = new TimeSpan( 0, 0, 0, 0, 100 );
                                m_game.PlaySound( m_gun_shoot );
                            }
                            else
                            {
                                // The gun is reset to frame 0 and paused, so Draw shows a still
                                // gun while the dialogue plays; m_timer now times the two-second
                                // pause before the first line.
                                m_state = STATE.FAILED;

                                m_game.PlaySound( m_gun_click );

                                m_gun_anim.SetFrame( 0 );
                                m_gun_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;

                                m_timer = new TimeSpan( 0, 0, 2 );

                                // play music
                                m_game.PlayMusic( m_game.m_music4 );
                                m_game.FadeInMusic();
                            }
                        }
                        else if ( Game.SHOW_EXTRAS_ENDING != 5 )
                        {
                            m_state = STATE.FIRE;
                            m_state = STATE.GUN_FLASH;
                            m_timer = new TimeSpan( 0, 0, 0, 0, 100 );
                            m_game.PlaySound( m_gun_shoot );
                        }
                        else
                        {
                            // Same miss handling as the unloaded-gun case above.
                            m_state = STATE.FAILED;

                            m_game.PlaySound( m_gun_click );

                            m_gun_anim.SetFrame( 0 );
                            m_gun_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;

                            m_timer = new TimeSpan( 0, 0, 2 );

                            // play music
                            m_game.PlayMusic( m_game.m_music4 );
                            m_game.FadeInMusic();
                        }
                    }
                }
                break;

                // The flash lasts until the 100 ms timer goes negative, and the animation keeps
                // advancing underneath it. With 16 ms frames, that happens on the seventh update.
                case STATE.GUN_FLASH:
                {
                    m_gun_anim.Update( elapsed );
                    m_timer -= elapsed;

                    if ( m_timer.TotalSeconds < 0 )
                    {
                        m_state = STATE.FIRE;

                        // play music
                        m_game.PlayMusic( m_game.m_music4 );
                        m_game.FadeInMusic();
                    }
                }
                break;

                case STATE.FIRE:
                {
                    m_gun_anim.Update( elapsed );

                    // Play was called with NO_LOOP at the end of WAIT; trigger 0 fires once the
                    // animation reports STOPPED.
                    if ( m_gun_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED )
                    {
                        m_game.ActivateTrigger( m_triggers[ 0 ] );
                    }
                }
                break;

                case STATE.FAILED:
                {
                    if ( m_timer.TotalSeconds > 0 )
                    {
                        m_timer -= elapsed;

                        // After the two-second pause, the first line is loaded with alpha 0 and a
                        // 5-second hold, and its fade-in begins.
                        if ( m_timer.TotalSeconds <= 0 )
                        {
                            m_text_alpha = 0;
                            m_text_state = TEXT_STATE.FADE_IN;
                            m_text = "White: You're a fool, Jim!";
                            m_text_index = 0;

                            m_text_timer = new TimeSpan( 0, 0, 5 );
                        }
                    }
                }
                break;
            }

            // Alpha moves by the elapsed seconds, so each fade takes one second. The first line is
            // visible for 1 + 5 + 1 = 7 seconds and the second for 1 + 6 + 1 = 8 seconds.
            switch ( m_text_state )
            {
                case TEXT_STATE.FADE_IN:
                {
                    m_text_alpha += (float)elapsed.TotalSeconds;

                    if ( m_text_alpha >= 1.0f )
                    {
                        // The clamp keeps alpha from exceeding 1 in the SHOW phase and in Draw.
                        m_text_alpha = 1.0f;
                        m_text_state = TEXT_STATE.SHOW;
                    }
                }
                break;

                case TEXT_STATE.SHOW:
                {
                    m_text_timer -= elapsed;
                    if ( m_text_timer.TotalSeconds < 0 )
                    {
                        m_text_state = TEXT_STATE.FADE_OUT;
                    }
                }
                break;

                case TEXT_STATE.FADE_OUT:
                {
                    m_text_alpha -= (float)elapsed.TotalSeconds;

                    if ( m_text_alpha <= 0.0f )
                    {
                        m_text_alpha = 0.0f;

                        // When a fade-out ends, m_text_index decides what comes next: after the
                        // first text, the second is queued with a 6-second hold; after the second,
                        // input is locked and trigger 1 fires. There is no case for 2, so once the
                        // sequence is done each frame just re-clamps alpha at 0.
                        switch ( m_text_index )
                        {
                            case 0:
                            {
                                m_text_index = 1;
                                m_text_timer = new TimeSpan( 0, 0, 6 );
                                m_text = "White: Now, you and your family will suffer!";
                            }
                            break;

                            case 1:
                            {
                                m_text_index = 2;
                                m_text_state = TEXT_STATE.FADE_OUT;

                                m_game.m_show_cursor = false;
                                m_game.m_inventory_enabled = false;
                                m_game.m_input_enabled = false;

                                m_game.ActivateTrigger( m_triggers[ 1 ] );
                            }
                            break;
                        }

                        // Only indices 0 and 1 restart the fade-in; index 2 leaves the state at
                        // FADE_OUT, which ends the sequence.
                        if ( m_text_index <= 1 )
                        {
                            m_text_state = TEXT_STATE.FADE_IN;
                        }
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Draw follows m_state. In GUN_FLASH the flash texture covers the whole view rect under
        /// the gun, in FIRE m_ow_dead is drawn instead, and text appears only in FAILED.
        /// </summary>
        public override void Draw( SpriteBatch SB )
        {
            base.Draw( SB );

            switch ( m_state )
            {
                case STATE.WAIT:
                {
                    m_gun_anim.Draw( SB );
                }
                break;

                case STATE.PULL_TRIGGER:
                {
                    m_gun_anim.Draw( SB );
                }
                break;

                case STATE.GUN_FLASH:
                {
                    SB.Begin( SpriteSortMode.Immediate, BlendState.AlphaBlend );
                    SB.Draw( m_gun_flash, Game.VIEW_RECT, Color.White );
                    SB.End();

                    m_gun_anim.Draw( SB );
                }
                break;

                case STATE.FIRE:
                {
                    SB.Begin( SpriteSortMode.Immediate, BlendState.AlphaBlend );
                    // Drawn at scale 2 from (486, 138), which are the sums of the offsets shown.
                    SB.Draw( m_ow_dead, new Vector2( 274 + 200 + 12, 69 + 69 ), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0 );
                    SB.End();

                    m_gun_anim.Draw( SB );
                }
                break;

                case STATE.FAILED:
                {
                    m_gun_anim.Draw( SB );

                    Vector2 size = m_game.m_hud.m_font2.MeasureString( m_text );
                    // Centres the text horizontally and places its top two text heights above
                    // TS_AREA.Bottom. For example, with a 1280-wide view and text 400 wide, x is
                    // 440.
                    Vector2 pos = new Vector2( ( Game.VIEW_RECT.Width - size.X ) / 2, ( Game.TS_AREA.Bottom ) - ( size.Y ) * 2 );
                    // Multiplying White by the alpha fades the whole colour, so an alpha of 0.5
                    // draws the text at half intensity.
                    m_game.m_hud.DrawText3( SB, m_text, pos, Color.White * m_text_alpha );
                }
                break;

                case STATE.SHOW_DEAD:
                {
                }
                break;
            }


        }
    }
}
