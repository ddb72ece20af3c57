using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PELSARACore;
using SGSXML;
using Microsoft.Xna.Framework.GamerServices;

namespace Game
{
    /// <summary>
    /// Helper class that contains all the logic for handling the options menu
    /// </summary>
    public class OptionsMenu
    {
        #region Variables
        /// <summary>
        /// Plain black texture, stretched full screen and tinted to dim the menu behind the saving
        /// message.
        /// </summary>
        protected Texture2D m_fade;
        /// <summary>
        /// Background for the options menu
        /// </summary>
        protected Texture2D m_bkg;
        /// <summary>
        /// Continue button
        /// </summary>
        protected Texture2D m_continue;
        /// <summary>
        /// New game button
        /// </summary>
        protected Texture2D m_new_game;
        /// <summary>
        /// Options button
        /// </summary>
        protected Texture2D m_options;
        /// <summary>
        /// Exit button
        /// </summary>
        protected Texture2D m_exit;
        /// <summary>
        /// The A button
        /// </summary>
        protected Texture2D m_a_button;
        /// <summary>
        /// The B button
        /// </summary>
        protected Texture2D m_b_button;
        /// <summary>
        /// The options background
        /// </summary>
        protected Texture2D m_options_bkg;
        /// <summary>
        /// The brightness slider
        /// </summary>
        protected Texture2D m_brightness;
        /// <summary>
        /// The sound slider
        /// </summary>
        protected Texture2D m_sound;
        /// <summary>
        /// The default settings button
        /// </summary>
        protected Texture2D m_default;
        /// <summary>
        /// The back button
        /// </summary>
        protected Texture2D m_back;
        /// <summary>
        /// The slider arrows
        /// </summary>
        protected Texture2D m_arrow;
        /// <summary>
        /// The sprite font for slider texts
        /// </summary>
        protected SpriteFont m_font;
        /// <summary>
        /// A handle to the game class
        /// </summary>
        protected Game m_game;
        /// <summary>
        /// The current state of the options menu
        /// </summary>
        protected OPTIONS_STATE m_state;
        /// <summary>
        /// The current selection in the options menu
        /// </summary>
        protected OPTIONS_SELECTION m_selection;
        /// <summary>
        /// The current state of the slider arrows
        /// </summary>
        protected OPTIONS_ARROW_STATE m_arrow_state;
        /// <summary>
        /// Are the player's settings to be saved?
        /// </summary>
        protected bool m_save_settings;
        /// <summary>
        /// The position of the options menu
        /// </summary>
        protected Vector2 m_pos = Vector2.Zero;
        #endregion
        #region Core
        /// <summary>
        /// The constructor for the core options menu class
        /// </summary>
        /// <param name="game">A handle to the game class</param>
        /// <param name="pos">The position of the options menu</param>
        public OptionsMenu(Game game, Vector2 pos)
        {
            m_game = game;   
            m_pos = pos;

            m_fade = m_game.Content.Load<Texture2D>("HUD/black");
            m_brightness = m_game.Content.Load<Texture2D>( "OptionsMenu/brightness" );
            m_sound = m_game.Content.Load<Texture2D>( "OptionsMenu/sound" );
            m_default = m_game.Content.Load<Texture2D>( "OptionsMenu/default" );
            m_back = m_game.Content.Load<Texture2D>( "OptionsMenu/back" );
            m_arrow = m_game.Content.Load<Texture2D>( "OptionsMenu/arrow_white" );
            m_font = m_game.Content.Load<SpriteFont>( "Fonts/SpriteFont2" );

            m_selection = OPTIONS_SELECTION.BRIGHTNESS;

            // Passing through SetGamma sets m_save_settings, so it is cleared again right after.
            SetGamma( m_game.m_game_settings.m_brightness );

            m_save_settings = false;
        }
        #endregion
        #region Options Menu States and Options
        /// <summary>
        /// The different states the options menu can have
        /// </summary>
        protected enum OPTIONS_STATE
        {
            /// <summary>
            /// Default state
            /// </summary>
            DEFAULT,
            /// <summary>
            /// Save settings was setected, show the text for it
            /// </summary>
            SAVE_SETTINGS
        };
        /// <summary>
        /// The slider arrow states
        /// </summary>
        protected enum OPTIONS_ARROW_STATE
        {
            /// <summary>
            /// Show no arrow active
            /// </summary>
            NONE,
            /// <summary>
            /// Increase brightness arrow
            /// </summary>
            BRIGHTNESS_INCREASE,
            /// <summary>
            /// Decrease brightness arrow
            /// </summary>
            BRIGHTNESS_DECREASE,
            /// <summary>
            /// Increase the sound
            /// </summary>
            SOUND_INCREASE,
            /// <summary>
            /// Decrease the sound
            /// </summary>
            SOUND_DECREASE
        };
        /// <summary>
        /// The different selection options
        /// </summary>
        protected enum OPTIONS_SELECTION
        {
            /// <summary>
            /// Select to increase or decrease brightness
            /// </summary>
            BRIGHTNESS,
            /// <summary>
            /// Select to increase or decrease sound
            /// </summary>
            SOUND,
            /// <summary>
            /// Default button
            /// </summary>
            DEFAULT,
            /// <summary>
            /// Backbutton
            /// </summary>
            BACK
        };
        #endregion
        #region Update and Draw Methods
        /// <summary>
        /// Perform any memory clean up
        /// </summary>
        public virtual void Clear()
        {
            m_game = null;
            
            if( m_fade != null )
            {
                m_fade.Dispose();
                m_fade = null;
            }
            // Only m_fade is null-checked; the other textures are assumed loaded, so Clear should
            // run once.
            m_brightness.Dispose();
            m_brightness = null;
            m_sound.Dispose();
            m_sound = null;
            m_default.Dispose();
            m_default = null;
            m_back.Dispose();
            m_back = null;
            m_arrow.Dispose();
            m_arrow = null;
            // The font is only dropped, not disposed.
            m_font = null;
        }
        /// <summary>
        /// Updates the options menu
        /// </summary>
        /// <param name="elapsed">The amount of time that has passed since last call</param>
        public virtual void Update( TimeSpan elapsed )
        {
            KeyboardState ks = Keyboard.GetState();

            switch( m_selection )
            {
                case OPTIONS_SELECTION.BRIGHTNESS:
                    // A left or right press on a slider returns early, which skips the B, up and
                    // down checks for that frame.
                    if( GamePad.GetState( Game.PLAYER_INDEX ).DPad.Left == ButtonState.Pressed || GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left.X < -0.2f || ks.IsKeyDown( Keys.Left ) )
                    {
                        // Edge detection: a value changes once per press, not once per frame. The
                        // flag is kept on Game, so it carries between menus.
                        if( !m_game.m_left_pressed )
                        {
                            m_game.m_left_pressed = true;
                            m_arrow_state = OPTIONS_ARROW_STATE.BRIGHTNESS_DECREASE;
                            // Brightness stays within 0 to 10; for example 0 minus 1 is clamped
                            // back to 0.
                            m_game.m_game_settings.m_brightness--;
                            if( m_game.m_game_settings.m_brightness < 0 )
                                m_game.m_game_settings.m_brightness = 0;
                            SetGamma( m_game.m_game_settings.m_brightness );
                        }
                        return;
                    }
                    else
                    {
                        // The arrow highlight clears only on the frame the key is released.
                        if( m_game.m_left_pressed )
                            m_arrow_state = OPTIONS_ARROW_STATE.NONE;

                        m_game.m_left_pressed = false;
                    }

                    if( GamePad.GetState( Game.PLAYER_INDEX ).DPad.Right == ButtonState.Pressed || GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left.X > 0.2f || ks.IsKeyDown( Keys.Right ) )
                    {
                        if( !m_game.m_right_pressed )
                        {
                            m_game.m_right_pressed = true;
                            m_arrow_state = OPTIONS_ARROW_STATE.BRIGHTNESS_INCREASE;
                            m_game.m_game_settings.m_brightness++;
                            if( m_game.m_game_settings.m_brightness > 10 )
                                m_game.m_game_settings.m_brightness = 10;
                            SetGamma( m_game.m_game_settings.m_brightness );
                        }
                        return;
                    }
                    else
                    {
                        if( m_game.m_right_pressed )
                            m_arrow_state = OPTIONS_ARROW_STATE.NONE;

                        m_game.m_right_pressed = false;
                    }
                    break;

                case OPTIONS_SELECTION.SOUND:
                    if( GamePad.GetState( Game.PLAYER_INDEX ).DPad.Left == ButtonState.Pressed || GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left.X < -0.2f || ks.IsKeyDown( Keys.Left ) )
                    {
                        if( !m_game.m_left_pressed )
                        {
                            m_game.m_left_pressed = true;
                            m_arrow_state = OPTIONS_ARROW_STATE.SOUND_DECREASE;
                            m_game.m_game_settings.m_sound_volume--;
                            if( m_game.m_game_settings.m_sound_volume < 0 )
                                m_game.m_game_settings.m_sound_volume = 0;
                            SetSound( m_game.m_game_settings.m_sound_volume );
                        }
                        return;
                    }
                    else
                    {
                        if( m_game.m_left_pressed )
                            m_arrow_state = OPTIONS_ARROW_STATE.NONE;

                        m_game.m_left_pressed = false;
                    }

                    if( GamePad.GetState( Game.PLAYER_INDEX ).DPad.Right == ButtonState.Pressed || GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left.X > 0.2f || ks.IsKeyDown( Keys.Right ) )
                    {
                        if( !m_game.m_right_pressed )
                        {
                            m_game.m_right_pressed = true;
                            m_arrow_state = OPTIONS_ARROW_STATE.SOUND_INCREASE;
                            m_game.m_game_settings.m_sound_volume++;
                            if( m_game.m_game_settings.m_sound_volume > 10 )
                                m_game.m_game_settings.m_sound_volume = 10;
                            SetSound( m_game.m_game_settings.m_sound_volume );
                        }
                        return;
                    }
                    else
                    {
                        if( m_game.m_right_pressed )
                            m_arrow_state = OPTIONS_ARROW_STATE.NONE;

                        m_game.m_right_pressed = false;
                    }
                    break;

                case OPTIONS_SELECTION.DEFAULT:
                    m_arrow_state = OPTIONS_ARROW_STATE.NONE;
                    if( GamePad.GetState( Game.PLAYER_INDEX ).Buttons.A == ButtonState.Pressed || ks.IsKeyDown( Keys.Enter ) )
                    {
                        if( !m_game.m_a_pressed )
                        {
                            m_game.m_a_pressed = true;
                            // Defaults are 5 brightness and 10 volume; the settings object is
                            // created first if it is missing.
                            if( m_game.m_game_settings == null )
                                m_game.m_game_settings = new GameSettings();

                            m_game.m_game_settings.m_brightness = 5;
                            m_game.m_game_settings.m_sound_volume = 10;
                            SetGamma( m_game.m_game_settings.m_brightness );
                            SetSound( m_game.m_game_settings.m_sound_volume );
                        }
                    }
                    else
                        m_game.m_a_pressed = false;
                    break;

                case OPTIONS_SELECTION.BACK:
                    m_arrow_state = OPTIONS_ARROW_STATE.NONE;
                    if( GamePad.GetState( Game.PLAYER_INDEX ).Buttons.A == ButtonState.Pressed || ks.IsKeyDown( Keys.Enter ) )
                    {
                        if( !m_game.m_a_pressed )
                        {
                            m_game.m_a_pressed = true;
                            // In trial mode nothing is saved and the menu closes straight away.
                            if( Guide.IsTrialMode ) // No need to save anything during the trial version
                                m_save_settings = false;

                            // When there are unsaved changes the menu does not close yet. Draw
                            // shows the saving message, saves, and then closes it.
                            if( m_save_settings )
                            {
                                m_save_settings = false;
                                m_state = OPTIONS_STATE.SAVE_SETTINGS;
                            }
                            else
                                m_game.onOptionsClosed();
                        }
                    }
                    else
                        m_game.m_a_pressed = false;
                    break;

                default:
                    break;
            }


            // B acts like Back from any selection.
            if( GamePad.GetState( Game.PLAYER_INDEX ).Buttons.B == ButtonState.Pressed || ks.IsKeyDown( Keys.B ) )
            {
                if( !m_game.m_b_pressed )
                {
                    m_game.m_b_pressed = true;
                    if( Guide.IsTrialMode ) // No need to save anything during the trial version
                        m_save_settings = false;

                    if( m_save_settings )
                    {
                        m_save_settings = false;
                        m_state = OPTIONS_STATE.SAVE_SETTINGS;
                    }
                    else
                        m_game.onOptionsClosed();
                }
            }
            else
                m_game.m_b_pressed = false;


            if( GamePad.GetState( Game.PLAYER_INDEX ).DPad.Down == ButtonState.Pressed || GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left.Y < -0.2f || ks.IsKeyDown( Keys.Down ) )
            {
                if( !m_game.m_down_pressed )
                {
                    m_game.m_down_pressed = true;
                    // The selection wraps around: down from BACK goes to BRIGHTNESS and up from
                    // BRIGHTNESS goes to BACK. This relies on the enum order.
                    if( m_selection == OPTIONS_SELECTION.BACK )
                        m_selection = OPTIONS_SELECTION.BRIGHTNESS;
                    else
                        m_selection++;
                }
            }
            else
                m_game.m_down_pressed = false;


            if( GamePad.GetState( Game.PLAYER_INDEX ).DPad.Up == ButtonState.Pressed || GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left.Y > 0.2f || ks.IsKeyDown( Keys.Up ) )
            {
                if( !m_game.m_up_pressed )
                {
                    m_game.m_up_pressed = true;
                    if( m_selection == OPTIONS_SELECTION.BRIGHTNESS )
                        m_selection = OPTIONS_SELECTION.BACK;
                    else
                        m_selection--;
                }
            }
            else
                m_game.m_up_pressed = false;

        }
        /// <summary>
        /// Sets the gamma (brightness)
        /// </summary>
        /// <param name="gamma">The gamma value</param>
        public void SetGamma( float gamma )
        {
            // The gamma value itself is not applied here; the call only marks the settings as
            // changed.
            m_save_settings = true;
        }
        /// <summary>
        /// Sets the sound volume
        /// </summary>
        /// <param name="sound">The sound volume</param>
        protected void SetSound( float sound )
        {
            m_save_settings = true;

            // Volume 0 to 10 is scaled to 0 to 1 and then multiplied by MUSIC_VOL_DEC_MULTI. For
            // example, 5 gives 0.5 times the multiplier.
            MediaPlayer.Volume = sound * 0.1f * Game.MUSIC_VOL_DEC_MULTI;
            m_game.m_volume_changed = true;
        }
        /// <summary>
        /// Draws the options menu
        /// </summary>
        /// <param name="SB">The sprite batch to be used</param>
        public virtual void Draw( SpriteBatch SB )
        {
            if( SB == null )
                return;

            SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
            
            Vector2 pos = Vector2.Zero;
            Color c = Color.White;
            Color c1 = new Color(255, 30,30,255);
            Color c2 = new Color(30, 255, 30, 255);

            // Slider row width is the label, an 80-pixel gap, the left arrow, an 80-pixel value
            // area and the right arrow, so the row can be centered.
            float w = m_brightness.Width + 80 + m_arrow.Width + 80 + m_arrow.Width;
            pos.X = ( Game.VIEW_RECT.Width - w ) / 2; // Get X position of slider
            pos.Y = 360; // Get Y position of brightness slider (auto-calculates for all other settings)
            pos.X += m_pos.X;
            pos.Y += m_pos.Y;

            // Brightness Slider
            Color c3 = c;
            if( m_selection == OPTIONS_SELECTION.BRIGHTNESS )
                c3 = c1;
            SB.Draw( m_brightness, pos, c3 );

            // The left arrow is flipped horizontally, and the flip does not move its drawn area,
            // so the arrow still covers pos.X to pos.X plus the arrow width.
            pos.X += m_brightness.Width + 80;
            if( m_arrow_state == OPTIONS_ARROW_STATE.BRIGHTNESS_DECREASE )
                SB.Draw( m_arrow, pos, null, c2, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.FlipHorizontally, 0.0f );
            else
                SB.Draw( m_arrow, pos, null, c3, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.FlipHorizontally, 0.0f );

            pos.X += m_arrow.Width;
            float temp = pos.X;
            string brightness = m_game.m_game_settings.m_brightness.ToString();
            // Centers the value text in the 80-pixel gap: half of 80 is 40, minus half the text
            // width.
            pos.X += ( 40 - m_font.MeasureString( brightness ).X / 2 );
            // Drawn once offset in black, then in white on top, to give a drop shadow.
            SB.DrawString( m_font, brightness, new Vector2( pos.X + 1, pos.Y + 2 ), Color.Black );
            SB.DrawString( m_font, brightness, pos, Color.White );

            // The right arrow starts after the 80-pixel value gap, whatever width the text has.
            pos.X = temp + 80;
            if( m_arrow_state == OPTIONS_ARROW_STATE.BRIGHTNESS_INCREASE )
                SB.Draw( m_arrow, pos, c2 );
            else
                SB.Draw( m_arrow, pos, c3 );


            // Sound Slider
            pos.X = ( Game.VIEW_RECT.Width - w ) / 2; // Get X position of slider
            pos.X += m_pos.X;
            pos.Y += m_brightness.Height; // Get Y position of sound slider
            c3 = c;
            if( m_selection == OPTIONS_SELECTION.SOUND )
                c3 = c1;
            SB.Draw( m_sound, pos, c3 );

            // The sound row uses the brightness label width so that both rows line up.
            pos.X += m_brightness.Width + 80;
            if( m_arrow_state == OPTIONS_ARROW_STATE.SOUND_DECREASE )
                SB.Draw( m_arrow, pos, null, c2, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.FlipHorizontally, 0.0f );
            else
                SB.Draw( m_arrow, pos, null, c3, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.FlipHorizontally, 0.0f );

            pos.X += m_arrow.Width;
            temp = pos.X;
            string sound = m_game.m_game_settings.m_sound_volume.ToString();
            pos.X += ( 40 - m_font.MeasureString( sound ).X / 2 );
            SB.DrawString( m_font, sound, new Vector2( pos.X + 1, pos.Y + 2), Color.Black );
            SB.DrawString( m_font, sound, pos, Color.White );

            pos.X = temp + 80;
            if( m_arrow_state == OPTIONS_ARROW_STATE.SOUND_INCREASE )
                SB.Draw( m_arrow, pos, c2 );
            else
                SB.Draw( m_arrow, pos, c3 );


            // Default Settings and Back Buttons
            pos.X = ( Game.VIEW_RECT.Width - m_default.Width ) / 2; // Get X position of default button
            pos.X += m_pos.X;
            // Leaves one empty row height between the sliders and the Default button.
            pos.Y += m_sound.Height * 2; // Get Y position of default button
            c3 = c;
            if( m_selection == OPTIONS_SELECTION.DEFAULT )
                c3 = c1;
            SB.Draw( m_default, pos, null, c3 );

            pos.X = ( Game.VIEW_RECT.Width - m_back.Width ) / 2; // Get X position of back button
            pos.X += m_pos.X;
            pos.Y += m_default.Height * 1.5f; // Get Y position of back button
            c3 = c;
            if( m_selection == OPTIONS_SELECTION.BACK )
                c3 = c1;
            SB.Draw( m_back, pos, c3 );
            
            SB.End();

            // The saving overlay is drawn and presented first, so the message is on screen while
            // the save blocks.
            if( m_state == OPTIONS_STATE.SAVE_SETTINGS )
            {
                SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );

                c = Color.Black * 0.5f;
                SB.Draw( m_fade, Game.VIEW_RECT, c );

                // Draw Text
                string saving_changes = "Saving, do not turn off your console.";

                Vector2 vec = m_font.MeasureString( saving_changes );
                w = vec.X;

                pos.X = ( Game.VIEW_RECT.Width - vec.X ) / 2; // Center the text
                pos.Y = Game.TS_AREA.Bottom - vec.Y; // Bottom

                SB.DrawString( m_font, saving_changes, new Vector2( pos.X + 1, pos.Y + 2 ), Color.Black );
                SB.DrawString( m_font, saving_changes, pos, Color.White );

                SB.End();

                // Draw overlay
                m_game.m_overlay.Draw( SB );
                // Presenting by hand shows this frame before the save call runs.
                m_game.GraphicsDevice.Present();

                m_game.SaveSettings();

                // The render target is restored and cleared so the next normal frame draws into
                // m_RT again.
                m_game.GraphicsDevice.Clear( Color.Black );
                SB.GraphicsDevice.SetRenderTarget( m_game.m_RT );
                SB.GraphicsDevice.Clear( ClearOptions.Target, Color.Black, 0, 0 );

                // The state returns to DEFAULT before closing, so the save runs only once.
                m_state = OPTIONS_STATE.DEFAULT;
                m_game.onOptionsClosed();
            }
        }
        #endregion
    }
}
