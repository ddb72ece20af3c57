/*
 * Runs the in-game pause menu as a state machine: Update reads gamepad and keyboard input and
 * moves m_state between the main list, options, controls, the exit and overwrite prompts and
 * saving, while Draw renders the current state. Presses are edge-triggered through pressed flags
 * kept on the Game object, so each press acts once and a held button does not carry into the next
 * state. A save is requested from Update but carried out inside Draw. In trial mode the save item
 * opens a message box instead, and choosing to unlock leads to the marketplace on a later Update.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Game
{
    public class GameMenu
    {
        /// <summary>
        /// m_state is never assigned in the constructor, so a new menu starts in MENU because it is
        /// the zero value.
        /// </summary>
        public enum GAMEMENU_STATE
        {
            MENU = 0,
            OPTIONS,
            CONTROLS,
            SAVE,
            ASK_EXIT,
            ASK_OVERWRITE,
        }

        /// <summary>
        /// The order of these values is the on-screen order: UpdateMain steps through them with ++
        /// and --, and the MENU branch of Draw stacks the items in the same sequence.
        /// </summary>
        public enum GAMEMENU_SELECTION
        {
            RESUME = 0,
            OPTIONS,
            CONTROLS,
            SAVE,
            EXIT,
        }

        public GAMEMENU_STATE m_state;
        /// <summary>
        /// When true, navigation skips SAVE in both directions and Draw shows the save item faded
        /// and never highlighted.
        /// </summary>
        public bool m_save_disabled = false;
        protected Texture2D m_fade;
        protected Texture2D m_bkg;
        protected Texture2D m_resume;
        protected Texture2D m_options;
        protected Texture2D m_controls;
        protected Texture2D m_controls_bkg;
        protected Texture2D m_save;
        protected Texture2D m_exit;
        protected Texture2D m_a_button;
        protected Texture2D m_b_button;
        protected SpriteFont m_font;
        protected SpriteFont m_font2;
        protected Game m_game;
        public GAMEMENU_SELECTION m_selection;
        protected OptionsMenu m_options_menu;
        /// <summary>
        /// While true, Update and Draw both return at once, so the menu neither reacts nor renders
        /// while the trial message box is open.
        /// </summary>
        protected bool m_trial_message = false;
        protected IAsyncResult m_mb_res;
        /// <summary>
        /// Set from the message box callback when the first button is chosen; Update acts on it
        /// later, once the Guide is no longer visible.
        /// </summary>
        private bool m_goto_store = false;

        /// <summary>
        /// Loads every texture and both fonts through the Game's content loader, takes the shared
        /// fade texture from the Game, and starts the selection on RESUME. The options submenu is
        /// created here with an offset of (0, -80) and lives as long as this menu.
        /// </summary>
        public GameMenu(Game game)
        {
            m_game = game;
            m_fade = m_game.m_fade_texture;
            m_bkg = m_game.m_CL.LoadTexture("Inventory/rost");
            m_resume = m_game.m_CL.LoadTexture("GameMenu/resume");
            m_options = m_game.m_CL.LoadTexture("StartMenu/options");
            m_controls = m_game.m_CL.LoadTexture("StartMenu/controls");
            m_controls_bkg = m_game.m_CL.LoadTexture("StartMenu/controllers");
            m_save = m_game.m_CL.LoadTexture("GameMenu/save");
            m_exit = m_game.m_CL.LoadTexture("StartMenu/exit");
            m_a_button = m_game.m_CL.LoadTexture("HUD/a_button");
            m_b_button = m_game.m_CL.LoadTexture("HUD/b_button");
            m_font = m_game.m_CL.LoadFont("Fonts/SpriteFont1");
            m_font2 = m_game.m_CL.LoadFont("Fonts/SpriteFont2");
            m_selection = GAMEMENU_SELECTION.RESUME;
            m_options_menu = new OptionsMenu(m_game,new Vector2(0,-80));
        }

        /// <summary>
        /// Drops every reference this menu holds, including the Game; Update and Draw both
        /// dereference these fields, so neither should be called on this instance afterwards.
        /// </summary>
        public virtual void Clear()
        {
            m_game = null;
            m_fade = null;
            m_options_menu = null;
            m_bkg = null;
            m_resume = null;
            m_options = null;
            m_controls = null;
            m_controls_bkg = null;
            m_save = null;
            m_exit = null;
            m_a_button = null;
            m_b_button = null;
            m_font = null;
            m_font2 = null;
        }

        /// <summary>
        /// Handles the main list. Each direction follows the same pattern: the first frame a press
        /// is seen sets the shared flag and acts, and later frames do nothing until release clears
        /// the flag.
        /// </summary>
        protected virtual void UpdateMain(TimeSpan elapsed)
        {
            KeyboardState KS = Keyboard.GetState();
            // A stick threshold of 0.2 in either direction gives a dead zone, so slight stick
            // drift does not move the selection.
            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Down == ButtonState.Pressed || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y < -0.2f || KS.IsKeyDown(Keys.Down))
            {
                if (!m_game.m_down_pressed)
                {
                    m_game.m_down_pressed = true;
                    // Down wraps from the last item to the first. With saving disabled, CONTROLS
                    // (2) jumps straight to EXIT (4), so SAVE (3) cannot be reached this way.
                    if (m_selection == GAMEMENU_SELECTION.EXIT)
                        m_selection = GAMEMENU_SELECTION.RESUME;
                    else
                    {
                        if (m_save_disabled)
                        {
                            if (m_selection == GAMEMENU_SELECTION.CONTROLS)
                                m_selection = GAMEMENU_SELECTION.EXIT;
                            else
                                m_selection++;
                        }
                        else
                            m_selection++;
                    }                           
                }
            }
            else
            {
                m_game.m_down_pressed = false;
            }

            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Up == ButtonState.Pressed || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y > 0.2f || KS.IsKeyDown(Keys.Up))
            {
                if (!m_game.m_up_pressed)
                {
                    m_game.m_up_pressed = true;
                    // Up wraps from RESUME to EXIT, and with saving disabled EXIT goes back to
                    // CONTROLS (2), skipping SAVE, mirroring the down rule.
                    if (m_selection == 0)
                        m_selection = GAMEMENU_SELECTION.EXIT;
                    else
                    {
                        if (m_save_disabled)
                        {
                            if (m_selection == GAMEMENU_SELECTION.EXIT)
                                m_selection = GAMEMENU_SELECTION.CONTROLS;
                            else
                                m_selection--;
                        }
                        else
                            m_selection--;
                    }
                }
            }
            else
            {
                m_game.m_up_pressed = false;
            }
            // Confirming uses gamepad A or Enter here, while the exit and overwrite prompts in
            // Update accept gamepad A or the A key.
            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || KS.IsKeyDown(Keys.Enter))
            {
                if (!m_game.m_a_pressed)
                {
                    // Setting m_a_pressed before acting matters: if EXIT opens the ASK_EXIT
                    // prompt, the same held A is still flagged and cannot confirm the exit on the
                    // next frame.
                    m_game.m_a_pressed = true;
                    switch (m_selection)
                    {
                        case GAMEMENU_SELECTION.RESUME:
                            {
                                // Resuming only clears the Game's show-menu flag; the inventory,
                                // if one exists, is told that the menu closed.
                                m_game.m_show_game_menu = false;
                                if (m_game.m_inventory != null)
                                    m_game.m_inventory.onGameMenuClosed();
                                break;
                            }
                        case GAMEMENU_SELECTION.OPTIONS:
                            {
                                m_state = GAMEMENU_STATE.OPTIONS;
                                break;
                            }
                        case GAMEMENU_SELECTION.CONTROLS:
                            {
                                m_state = GAMEMENU_STATE.CONTROLS;
                                break;
                            }
                        case GAMEMENU_SELECTION.SAVE:
                            {
                                onSave();
                                break;
                            }
                        case GAMEMENU_SELECTION.EXIT:
                            {
                                m_state = GAMEMENU_STATE.ASK_EXIT;
                                break;
                            }
                    }
                }
                   
            }
            else
                m_game.m_a_pressed = false;
            // B backs out of the main list the same way RESUME does.
            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || KS.IsKeyDown(Keys.B))
            {
                if (!m_game.m_b_pressed)
                {
                    m_game.m_b_pressed = true;
                    m_game.m_show_game_menu = false;
                    if(m_game.m_inventory != null)
                        m_game.m_inventory.onGameMenuClosed();
                }
            }
            else
            {
                m_game.m_b_pressed = false;
            }
        }

        /// <summary>
        /// In the full game, existing save data leads to the overwrite prompt first; otherwise the
        /// state goes straight to SAVE, which Draw then carries out.
        /// </summary>
        public void onSave()
        {
            if (!Guide.IsTrialMode)
            {
                if (m_game.m_game_data_found)
                    m_state = GAMEMENU_STATE.ASK_OVERWRITE;
                else
                    m_state = GAMEMENU_STATE.SAVE;
            }
            else
            {
                // The message box is asynchronous, so m_trial_message pauses Update and Draw until
                // onMessageFinished clears it. The button list has two entries, and 1 makes the
                // second one the default.
                m_trial_message = true;
                Guide.BeginShowMessageBox(Game.PLAYER_INDEX, "Message", "This feature is only available in the full version.", new List<String> { "Unlock full game", "Ok" }, 
                    1, MessageBoxIcon.None, onMessageFinished, 0);
            }
        }

        /// <summary>
        /// Called when the trial message box closes. A result of 0 is the first button, the unlock
        /// choice; a null result is possible and is treated as no choice.
        /// </summary>
        protected void onMessageFinished(IAsyncResult res)
        {
            try
            {
                int? r = Guide.EndShowMessageBox(res);
                if (r != null && r.GetValueOrDefault() == 0)
                {
                    // Ask user to buy the game
                    m_goto_store = true;
                }
                m_trial_message = false;
            }
            catch { }
            
            
        }

        /// <summary>
        /// Only completes the error message box; the result is not needed.
        /// </summary>
        protected void onMessage2Finished(IAsyncResult res)
        {
            try
            {
                Guide.EndShowMessageBox(res);
            }
            catch { }
            
        }


        /// <summary>
        /// Each frame, a pending store request is handled first and takes the whole update;
        /// otherwise input is sent to the handler for the current state.
        /// </summary>
        public virtual void Update(TimeSpan elapsed)
        {
            KeyboardState KS = Keyboard.GetState();

            if (m_goto_store)
            {
                // The marketplace is opened only after the Guide has closed the message box, so
                // the request may wait several frames.
                if (!Guide.IsVisible)
                {
                    // The flag is cleared before the call, so a failure is reported once through a
                    // message box rather than retried every frame.
                    m_goto_store = false;                    
                    try
                    {
                        Guide.ShowMarketplace(Game.PLAYER_INDEX);
                    }
                    catch(Exception E)
                    {
                        Console.WriteLine(E.Message);
                        Guide.BeginShowMessageBox(Game.PLAYER_INDEX, "Message", E.Message, new List<String> { "Ok" },
                          0, MessageBoxIcon.None, onMessage2Finished, 0);
                    }
                }
            }            
            else
            {
                if (m_trial_message)
                    return;
                // SAVE has no case here; the save runs in Draw, which sets the state back to MENU
                // when it finishes.
                switch (m_state)
                {                    
                    case GAMEMENU_STATE.ASK_EXIT:
                        {                            
                            // A confirms the exit, and the method returns straight away so nothing
                            // else reads input after onExitGame.
                            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || KS.IsKeyDown(Keys.A))
                            {
                                if (!m_game.m_a_pressed)
                                {
                                    m_game.m_a_pressed = true;

                                    m_game.onExitGame();
                                    return;
                                }
                            }
                            else
                                m_game.m_a_pressed = false;
                            // B cancels the prompt and returns to the main list without changing
                            // the selection.
                            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || KS.IsKeyDown(Keys.B))
                            {
                                if (!m_game.m_b_pressed)
                                {
                                    m_game.m_b_pressed = true;
                                    m_state = GAMEMENU_STATE.MENU;
                                }
                            }
                            else
                                m_game.m_b_pressed = false;
                            break;

                        }
                    case GAMEMENU_STATE.ASK_OVERWRITE:
                        {
                            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || KS.IsKeyDown(Keys.A))
                            {
                                // Yes moves to SAVE, and the next Draw performs the save.
                                if (!m_game.m_a_pressed)
                                {
                                    m_game.m_a_pressed = true;
                                    m_state = GAMEMENU_STATE.SAVE;
                                    return;
                                }
                            }
                            else
                                m_game.m_a_pressed = false;
                            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || KS.IsKeyDown(Keys.B))
                            {
                                if (!m_game.m_b_pressed)
                                {
                                    m_game.m_b_pressed = true;
                                    m_state = GAMEMENU_STATE.MENU;
                                }
                            }
                            else
                                m_game.m_b_pressed = false;
                            break;
                        }
                    case GAMEMENU_STATE.MENU:
                        {
                            UpdateMain(elapsed);
                            break;
                        }
                    // The options submenu gets the update; this case never changes m_state itself,
                    // and m_state is public.
                    case GAMEMENU_STATE.OPTIONS:
                        {
                            if (m_options_menu != null)
                                m_options_menu.Update(elapsed);
                            break;
                        }
                    // The controls screen only listens for B, which returns to the main list.
                    case GAMEMENU_STATE.CONTROLS:
                        {
                            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || KS.IsKeyDown(Keys.B))
                            {
                                if (!m_game.m_b_pressed)
                                {
                                    m_game.m_b_pressed = true;
                                    m_state = GAMEMENU_STATE.MENU;
                                }
                            }
                            else
                                m_game.m_b_pressed = false;
                            break;
                        }
                }
                
            }
            
        }

        /// <summary>
        /// Renders the current state. The two prompts draw their own screens and return, and every
        /// other state is handled by the switch below.
        /// </summary>
        public virtual void Draw(SpriteBatch SB)
        {
            if (m_trial_message)
                return;
            // Nothing is drawn when the device is disposed or not in its normal status.
            if (SB.GraphicsDevice.IsDisposed || SB.GraphicsDevice.GraphicsDeviceStatus != GraphicsDeviceStatus.Normal)
                return;
            if (SB == null)
                return;
            
            if (m_state == GAMEMENU_STATE.ASK_EXIT)
            {
                // Each state opens and closes its own batch, so SB must not already be begun when
                // Draw is called.
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                // The background is drawn at quarter strength and the fade texture over it at
                // three quarters, which dims the scene behind the prompt.
                SB.Draw(m_bkg, Game.VIEW_RECT, Color.White * 0.25f);

                SB.Draw(m_fade, Game.VIEW_RECT, Color.White * 0.75f);

                String s2 = "All unsaved progress will be lost.";
                String s1 = "Do you really want to exit?";
                Vector2 dim0 = m_font2.MeasureString(s2);
                Vector2 dim1 = m_font2.MeasureString(s1);
                Vector2 dim = Vector2.Zero;
                float max;
                dim.X = (Game.VIEW_RECT.Width - dim0.X) / 2;
                // The first line is centred and raised 50 pixels above the vertical centre, and
                // the second line is placed directly under it.
                dim.Y = (Game.VIEW_RECT.Height - dim0.Y) / 2 - 50;
               
                // Each string is drawn twice: first in black, shifted 1 right and 2 down as a
                // shadow, then in white at the real position.
                SB.DrawString(m_font2, s2, new Vector2(dim.X + 1, dim.Y + 2), Color.Black);
                SB.DrawString(m_font2, s2, dim, Color.White);
                dim.X = (Game.VIEW_RECT.Width - dim1.X) / 2;
                dim.Y = dim.Y + dim0.Y;
                SB.DrawString(m_font2, s1, new Vector2(dim.X + 1, dim.Y + 2), Color.Black);
                SB.DrawString(m_font2, s1, dim, Color.White);

                s2 = "EXIT"; s1 = "CANCEL";
                
                dim0 = m_font.MeasureString(s2);
                dim1 = m_font.MeasureString(s1);
                // The row width adds up A icon, a 10 gap, label, a 40 gap, B icon, a 10 gap and
                // label, so the row can be centred. For icons 40 wide and labels 60 and 90 wide,
                // max is 290, and on a 1280-wide view the row starts at 495.
                max = m_a_button.Width + 10 + dim0.X + 40 + m_b_button.Width + 10 + dim1.X;
                dim.X = (Game.VIEW_RECT.Width - max) / 2;                
                // The button row sits three label heights below the second text line.
                dim.Y = dim.Y + dim0.Y * 3;
                SB.Draw(m_a_button, dim, Color.White);
                // After each icon or label is drawn, X is advanced past it by its width plus the
                // gap, in the same order as the sum in max.
                dim.X = dim.X + m_a_button.Width + 10;
                SB.DrawString(m_font, s2, new Vector2(dim.X + 1, dim.Y + 2), Color.Black);
                SB.DrawString(m_font, s2, dim, Color.White);
                dim.X = dim.X + dim0.X + 40;
                SB.Draw(m_b_button, dim, Color.White);
                dim.X = dim.X + m_b_button.Width + 10;
                SB.DrawString(m_font, s1, new Vector2(dim.X + 1, dim.Y + 2), Color.Black);
                SB.DrawString(m_font, s1, dim, Color.White);

                SB.End();

                return;
            }
            else if (m_state == GAMEMENU_STATE.ASK_OVERWRITE)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                SB.Draw(m_bkg, Game.VIEW_RECT, Color.White * 0.25f);

                SB.Draw(m_fade, Game.VIEW_RECT, Color.White * 0.75f);

                String s1 = "Overwrite last save?";
                String s2 =   "";
                Vector2 dim0 = m_font2.MeasureString(s1);
                Vector2 dim1 = Vector2.Zero;
                Vector2 dim = Vector2.Zero;
                float max;
                // Same layout as the exit prompt, with a single centred question line.
                dim.X = (Game.VIEW_RECT.Width - dim0.X) / 2;
                dim.Y = (Game.VIEW_RECT.Height - dim0.Y) / 2 - 50;

                SB.DrawString(m_font2, s1, new Vector2(dim.X + 1, dim.Y + 2), Color.Black);
                SB.DrawString(m_font2, s1, dim, Color.White);
              
                s1 = "YES"; s2 = "CANCEL";
                dim0 = m_font.MeasureString(s1);
                dim1 = m_font.MeasureString(s2);
                // Built the same way as the exit prompt's button row, with YES and CANCEL as
                // labels.
                max = m_a_button.Width + 10 + dim0.X + 40 + m_b_button.Width + 10 + dim1.X;
                dim.X = (Game.VIEW_RECT.Width - max) / 2;
                dim.Y = dim.Y + dim0.Y * 3;
                SB.Draw(m_a_button, dim, Color.White);
                dim.X = dim.X + m_a_button.Width + 10;
                SB.DrawString(m_font, s1, new Vector2(dim.X + 1, dim.Y + 2), Color.Black);
                SB.DrawString(m_font, s1, dim, Color.White);
                dim.X = dim.X + dim0.X + 40;
                SB.Draw(m_b_button, dim, Color.White);
                dim.X = dim.X + m_b_button.Width + 10;
                SB.DrawString(m_font, s2, new Vector2(dim.X + 1, dim.Y + 2), Color.Black);
                SB.DrawString(m_font, s2, dim, Color.White);
                
                SB.End();

                return;
            }
            

            switch(m_state)
            {
                case GAMEMENU_STATE.MENU:
                case GAMEMENU_STATE.SAVE:
                    {
                        
                        SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                        SB.Draw(m_bkg, Game.VIEW_RECT, Color.White * 0.25f);

                        SB.Draw(m_fade, Game.VIEW_RECT, Color.White * 0.75f);

                        Vector2 Position = Vector2.Zero;
                        // Each item is centred by its own texture width, and the list starts 300
                        // pixels down.
                        Position.X = (Game.VIEW_RECT.Width - m_resume.Width) / 2;
                        Position.Y = 300;

                        Color NORMAL = Color.White;
                        // The selected item is tinted red; all others use plain white.
                        Color SELECTED = new Color(255, 30, 30, 255);

                        if (m_selection == GAMEMENU_SELECTION.RESUME)
                        {
                            SB.Draw(m_resume, Position, SELECTED);
                        }
                        else
                        {
                            SB.Draw(m_resume, Position, NORMAL);
                        }

                        Position.X = (Game.VIEW_RECT.Width - m_options.Width) / 2;
                        // Only the gap after RESUME adds an extra 10 pixels; the remaining items
                        // are stacked directly on each other's heights.
                        Position.Y += m_resume.Height + 10;
                        if (m_selection == GAMEMENU_SELECTION.OPTIONS)
                        {
                            SB.Draw(m_options, Position, SELECTED);
                        }
                        else
                        {
                            SB.Draw(m_options, Position, NORMAL);
                        }


                        Position.X = (Game.VIEW_RECT.Width - m_controls.Width) / 2;
                        Position.Y += m_options.Height;
                        if (m_selection == GAMEMENU_SELECTION.CONTROLS)
                        {
                            SB.Draw(m_controls, Position, SELECTED);
                        }
                        else
                        {
                            SB.Draw(m_controls, Position, NORMAL);
                        }

                        Position.X = (Game.VIEW_RECT.Width - m_save.Width) / 2;
                        Position.Y += m_controls.Height;
                        if (!m_save_disabled)
                        {
                            if (m_selection == GAMEMENU_SELECTION.SAVE)
                                SB.Draw(m_save, Position, SELECTED);
                            else
                                SB.Draw(m_save, Position, NORMAL);
                        }
                        else
                        {
                            // Multiplying white by 0.3 scales every channel, alpha included, so
                            // the disabled save item appears dim and cannot be highlighted.
                            SB.Draw(m_save, Position, NORMAL * 0.3f);
                        }

                        Position.X = (Game.VIEW_RECT.Width - m_exit.Width) / 2;
                        Position.Y += m_save.Height;
                        if (m_selection == GAMEMENU_SELECTION.EXIT)
                        {
                            SB.Draw(m_exit, Position, SELECTED);
                        }
                        else
                        {
                            SB.Draw(m_exit, Position, NORMAL);
                        }

                        SB.End();

                        // The menu is drawn first, then darkened with a notice anchored to the
                        // bottom of TS_AREA, so the list stays visible behind the saving message.
                        if (m_state == GAMEMENU_STATE.SAVE)
                        {
                            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                            SB.Draw(m_fade, Game.VIEW_RECT, Color.Black * 0.5f);
                            String s = "Saving, do not turn off your console.";
                            Vector2 dim = m_font2.MeasureString(s);
                            Position.X = (Game.VIEW_RECT.Width - dim.X) / 2;
                            Position.Y = Game.TS_AREA.Bottom - dim.Y;
                            SB.DrawString(m_font2, s, new Vector2(Position.X + 1, Position.Y + 2), Color.Black);
                            SB.DrawString(m_font2, s, Position,Color.White);
                            SB.End();
                            // The overlay is drawn and the frame is presented directly, so the
                            // notice is on screen while SaveSettings and SaveGameData run within
                            // this same Draw call.
                            m_game.m_overlay.Draw(SB);                            
                            m_game.GraphicsDevice.Present();
                            m_game.SaveSettings();
                            m_game.SaveGameData();
                            // After saving, the device is cleared, m_RT is bound again and cleared
                            // to black, so whatever is drawn next in this frame starts from a
                            // clean target.
                            m_game.GraphicsDevice.Clear(Color.Black);
                            SB.GraphicsDevice.SetRenderTarget(m_game.m_RT);
                            SB.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0.0f, 0);
                            // Returning to MENU here means the save runs once per request, the
                            // first time Draw sees SAVE.
                            m_state = GAMEMENU_STATE.MENU;
                        }

                        break;
                    }
                case GAMEMENU_STATE.OPTIONS:
                    {
                        
                        SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                        SB.Draw(m_bkg, Game.VIEW_RECT, Color.White * 0.25f);

                        SB.Draw(m_fade, Game.VIEW_RECT, Color.White * 0.75f);

                        // The batch is ended before SB is passed to the options submenu, so it is
                        // not left open when handed over.
                        SB.End();
                        
                        if (m_options_menu != null)
                            m_options_menu.Draw(SB);

                        break;
                    }
                case GAMEMENU_STATE.CONTROLS:
                    {
                        // The controls screen replaces the scene entirely instead of dimming it:
                        // the device is cleared, and m_RT is bound and cleared before drawing.
                        SB.GraphicsDevice.Clear(Color.Black);
                        SB.GraphicsDevice.SetRenderTarget(m_game.m_RT);
                        SB.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0.0f, 0);

                        SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                        // The picture is stretched 20 pixels past TS_AREA on every side. For an
                        // area at (64, 36) of 1152 by 648, the target rectangle is (44, 16, 1192,
                        // 688).
                        SB.Draw(m_controls_bkg, new Rectangle(Game.TS_AREA.X - 20, Game.TS_AREA.Y - 20, Game.TS_AREA.Width + 40, Game.TS_AREA.Height + 40), Color.White);

                        SB.End();
                        if (m_b_button != null)
                        {
                            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                            String s1 = "BACK";
                            Vector2 dim = m_font.MeasureString(s1);
                            Vector2 pos = Vector2.Zero;
                            // The BACK label is aligned to the bottom-right corner of TS_AREA, and
                            // the B icon is placed to its left with a 10-pixel gap, its top level
                            // with the top of the text.
                            pos.X = Game.TS_AREA.Right - dim.X;
                            pos.Y = Game.TS_AREA.Bottom - dim.Y;
                            SB.DrawString(m_font, s1, new Vector2(pos.X + 1, pos.Y + 2), Color.Black);
                            SB.DrawString(m_font, s1, pos, Color.White);
                            pos.X = pos.X - (m_b_button.Width + 10);
                            SB.Draw(m_b_button, pos, Color.White);
                            SB.End();
                        }
                       
         
                        break;
                    }

            }
            
        }

    }
}
