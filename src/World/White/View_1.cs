/*
 * Plays the final confrontation: after a 3-second delay, five villain lines fade in, hold and fade
 * out one after another, and the view switches to the second scene after the first line. In normal
 * play the last line opens a three-option row (A, X, Y). The option chosen, the GunLoaded item and
 * the Game.SaveEmily/Game.SaveLisey flags decide which UnlockEnding event fires and which of three
 * triggers set up in Setup plays. When Game.SHOW_EXTRAS_ENDING is nonzero, no input is shown and
 * that number picks the ending directly. Reset must run before Update, because the sequence starts
 * only once Reset arms m_timer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.World.White
{
    class View_1 : View
    {
        /// <summary>
        /// Button icons are borrowed from the inventory and fetched only in normal play; Draw
        /// touches them only while m_show_input is set, which also happens only in normal play.
        /// </summary>
        Texture2D m_a_button;
        Texture2D m_x_button;
        Texture2D m_y_button;
        /// <summary>
        /// Delay before the first line; it stays zero until Reset arms it, so Update starts nothing
        /// before that.
        /// </summary>
        TimeSpan m_timer = TimeSpan.Zero;
        /// <summary>
        /// Runs from 0 to 1 and moves by elapsed seconds, so each fade in or fade out lasts one
        /// second.
        /// </summary>
        float m_text_alpha;
        /// <summary>
        /// Index of the line currently shown; 5 means the sequence is finished.
        /// </summary>
        int m_text_index;
        string m_text = "";
        /// <summary>
        /// How long the current line holds at full alpha before fading out.
        /// </summary>
        TimeSpan m_text_timer;
        /// <summary>
        /// Defaults to WAIT, which the switch in Update ignores, so nothing animates until the
        /// delay expires.
        /// </summary>
        TEXT_STATE m_text_state;
        /// <summary>
        /// Set only after the last line in normal play; it gates both input polling in Update and
        /// the option row in Draw.
        /// </summary>
        bool m_show_input;

        public View_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "View_1";

            // Scene 0 is the front view and scene 1 the right view; ChangeScene(1) in Update
            // relies on this order.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "front_view")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "right_view")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
            // In replay mode no option row is drawn, so the icons are left null.
            if (Game.SHOW_EXTRAS_ENDING == 0)
            {
                m_a_button = m_game.m_inventory.m_a_button;
                m_x_button = m_game.m_inventory.m_x_button;
                m_y_button = m_game.m_inventory.m_y_button;
            }
        }

        /// <summary>
        /// Only drops the borrowed icon references; the textures are not disposed here.
        /// </summary>
        public override void Clear()
        {
            m_a_button = null;
            m_x_button = null;
            m_y_button = null;
            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();
            // Cursor, inventory and saving stay off for the whole scene.
            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_game_menu.m_save_disabled = true;
            // Arms the 3-second wait that Update counts down before the first line.
            m_timer = new TimeSpan(0, 0, 3);
            if (Game.SHOW_EXTRAS_ENDING != 0) m_game.m_game_menu_enabled = false;
        }

        public override void Setup()
        {
            // Update reaches these triggers by index, so the order must stay: 0 ShootOW, 1
            // ShootSelf, 2 Grave.
            ViewTrigger T = new ViewTrigger(m_game, this, m_room.GetView("ShootOW"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            T.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(T);

            T = new ViewTrigger(m_game, this, m_room.GetView("ShootSelf"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            T.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(T);

            T = new ViewTrigger(m_game, this, m_room.GetView("Grave"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // The Grave transition uses a tenth of the fade speed given to the other two triggers.
            T.m_fade_to_black_speed = 0.1f;
            m_triggers.Add(T);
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
            // Reasserted every frame after base.Update, so the HUD and cursor stay hidden.
            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
            m_game.m_show_cursor = false;

            // The countdown body runs only while positive, so reaching zero starts the first line
            // exactly once.
            if (m_timer.TotalSeconds > 0)
            {
                m_timer -= elapsed;
                if (m_timer.TotalSeconds <= 0)
                {
                    m_text_alpha = 0;
                    m_text_state = TEXT_STATE.FADE_IN;
                    m_text = "White: I never thought you would make it this far, Jim.";
                    m_text_index = 0;
                    // Each line takes about 1 s to fade in, 7 s to hold and 1 s to fade out,
                    // roughly 9 s; five lines plus the delay run about 48 s.
                    m_text_timer = new TimeSpan(0, 0, 7);
                }
            }
            switch (m_text_state)
            {
                case TEXT_STATE.FADE_IN:
                    m_text_alpha += (float)elapsed.TotalSeconds;
                    if (m_text_alpha >= 1f)
                    {
                        m_text_alpha = 1f;
                        m_text_state = TEXT_STATE.SHOW;
                    }
                    break;
                case TEXT_STATE.SHOW:
                    m_text_timer -= elapsed;
                    // For example, at 60 fps the hold runs out after about 420 frames.
                    if (m_text_timer.TotalSeconds < 0)
                    {
                        m_text_state = TEXT_STATE.FADE_OUT;
                    }
                    break;
                case TEXT_STATE.FADE_OUT:
                    m_text_alpha -= (float)elapsed.TotalSeconds;
                    if (m_text_alpha <= 0f)
                    {
                        m_text_alpha = 0;
                        // The next line is chosen only after the previous one has fully faded, so
                        // lines never overlap.
                        switch (m_text_index)
                        {
                            case 0:
                                m_text_index = 1;
                                m_text_timer = new TimeSpan(0, 0, 7);
                                // The view turns only when the first line ends, switching to
                                // right_view.
                                ChangeScene(1);
                                FadeFromScene(0, 0.5f);
                                m_text = "White: I have been waiting for this moment ...";
                                break;

                            case 1:
                                m_text_index = 2;
                                m_text_timer = new TimeSpan(0, 0, 7);
                                m_text = "White: ... ever since I killed you and your family.";
                                break;

                            case 2:
                                m_text_index = 3;
                                m_text_timer = new TimeSpan(0, 0, 7);
                                m_text = "White: Now I'm ready to be a true god!";
                                break;

                            case 3:
                                m_text_index = 4;
                                m_text_timer = new TimeSpan(0, 0, 7);
                                m_text = "White: Just pull the trigger, Jim ...";
                                break;

                            // After the fifth line either the replay ending runs at once or the
                            // option row opens.
                            case 4:
                                m_text_index = 5;
                                // Index 5 with FADE_OUT keeps alpha at 0; later frames re-enter
                                // this switch, match no case and do nothing.
                                m_text_state = TEXT_STATE.FADE_OUT;
                                m_game.m_show_cursor = false;
                                m_game.m_inventory_enabled = false;
                                m_game.m_input_enabled = false;
                                // Replay values 1–8 fire the same unlock and story events as the
                                // matching choice, with no input; an unmatched value leads
                                // nowhere.
                                if (Game.SHOW_EXTRAS_ENDING != 0)
                                {
                                    switch (Game.SHOW_EXTRAS_ENDING)
                                    {
                                        case 1:
                                            m_game.HandleEvent("UnlockEnding1");
                                            m_game.HandleEvent("White.SaveAll");
                                            m_game.ActivateTrigger(m_triggers[0]);
                                            break;

                                        case 2:
                                            m_game.HandleEvent("UnlockEnding2");
                                            m_game.HandleEvent("White.SaveEmily");
                                            m_game.ActivateTrigger(m_triggers[0]);
                                            break;

                                        case 3:
                                            m_game.HandleEvent("UnlockEnding3");
                                            m_game.HandleEvent("White.SaveLisey");
                                            m_game.ActivateTrigger(m_triggers[0]);
                                            break;

                                        case 4:
                                            m_game.HandleEvent("UnlockEnding4");
                                            m_game.HandleEvent("White.SaveNone");
                                            m_game.ActivateTrigger(m_triggers[0]);
                                            break;

                                        case 5:
                                            m_game.HandleEvent("UnlockEnding5");
                                            m_game.HandleEvent("White.AllDead");
                                            m_game.ActivateTrigger(m_triggers[0]);
                                            break;

                                        // Endings 6 and 8 both use the ShootSelf trigger, and
                                        // ending 7 uses the Grave trigger with m_music4 fading in.
                                        case 6:
                                            m_game.HandleEvent("UnlockEnding6");
                                            m_game.HandleEvent("White.AllDead");
                                            m_game.ActivateTrigger(m_triggers[1]);
                                            break;

                                        case 7:
                                            m_game.HandleEvent("UnlockEnding7");
                                            m_game.HandleEvent("White.AllDead");
                                            m_game.PlayMusic(m_game.m_music4);
                                            m_game.FadeInMusic();
                                            m_game.ActivateTrigger(m_triggers[2]);
                                            break;

                                        case 8:
                                            m_game.HandleEvent("UnlockEnding8");
                                            m_game.HandleEvent("White.AllDead");
                                            m_game.ActivateTrigger(m_triggers[1]);
                                            break;
                                    }
                                }
                                else
                                    m_show_input = true;
                                break;
                        }
                        // Restarts the fade-in for the next line; after the fifth line the index
                        // is 5, so this branch is skipped.
                        if (m_text_index <= 4)
                            m_text_state = TEXT_STATE.FADE_IN;
                    }
                    break;
            }

            if (m_show_input)
            {
                KeyboardState S = Keyboard.GetState();

                // X shoots White; it counts only in normal play.
                if ((GamePad.GetState(Game.PLAYER_INDEX).Buttons.X == ButtonState.Pressed ||
                    S.IsKeyDown(Keys.X)) && Game.SHOW_EXTRAS_ENDING == 0)
                {
                    if (!m_game.m_y_pressed)
                    {
                        m_game.m_y_pressed = true;
                        m_show_input = false;
                        // With a loaded gun the saved characters choose the ending: both flags "1"
                        // gives ending 1, only Emily gives 2, only Lisey gives 3, neither gives 4;
                        // without the gun it is ending 5.
                        if (m_game.m_inventory.FindItem("GunLoaded"))
                        {
                            if (m_game.m_game_data.GetState("Game.SaveEmily") == "1" &&
                                m_game.m_game_data.GetState("Game.SaveLisey") == "1")
                            {
                                m_game.HandleEvent("UnlockEnding1");
                                m_game.HandleEvent("White.SaveAll");
                            }
                            else if (m_game.m_game_data.GetState("Game.SaveEmily") == "1")
                            {
                                m_game.HandleEvent("UnlockEnding2");
                                m_game.HandleEvent("White.SaveEmily");
                            }
                            else if (m_game.m_game_data.GetState("Game.SaveLisey") == "1")
                            {
                                m_game.HandleEvent("UnlockEnding3");
                                m_game.HandleEvent("White.SaveLisey");
                            }
                            else
                            {
                                m_game.HandleEvent("UnlockEnding4");
                                m_game.HandleEvent("White.SaveNone");
                            }
                        }
                        else
                        {
                            m_game.HandleEvent("UnlockEnding5");
                            m_game.HandleEvent("White.AllDead");
                        }

                        // Every X outcome plays the ShootOW trigger; only the events fired before
                        // it differ.
                        m_game.ActivateTrigger(m_triggers[0]);
                    }
                }
                else
                    m_game.m_y_pressed = false;

                // A shoots Jim himself: with a loaded gun it unlocks ending 6, otherwise ending 8,
                // and it then plays the ShootSelf trigger. A choice already taken this frame
                // leaves m_show_input false and keeps it from a second one.
                if ((GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed ||
                    S.IsKeyDown(Keys.A)) && Game.SHOW_EXTRAS_ENDING == 0)
                {
                    if (!m_game.m_a_pressed && m_show_input)
                    {
                        m_game.m_a_pressed = true;

                        if (m_game.m_inventory.FindItem("GunLoaded"))
                            m_game.HandleEvent("UnlockEnding6");
                        else
                            m_game.HandleEvent("UnlockEnding8");
                        m_game.HandleEvent("White.AllDead");

                        m_show_input = false;
                        m_game.ActivateTrigger(m_triggers[1]);
                    }
                }
                else
                    m_game.m_a_pressed = false;

                // Y spares White and always gives ending 7; it has no replay check, but
                // m_show_input is only ever set in normal play.
                if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.Y == ButtonState.Pressed ||
                    S.IsKeyDown(Keys.Y))
                {
                    if (!m_game.m_y_pressed && m_show_input)
                    {
                        m_game.m_y_pressed = true;

                        m_game.HandleEvent("UnlockEnding7");
                        m_game.HandleEvent("White.AllDead");

                        m_game.PlayMusic(m_game.m_music4);
                        m_game.FadeInMusic();

                        // Clearing m_show_input right away stops later frames from firing a second
                        // choice.
                        m_show_input = false;
                        m_game.ActivateTrigger(m_triggers[2]);
                    }
                }
                else
                    m_game.m_y_pressed = false;
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            // The line is centred horizontally; for example, with a 1280-wide view and 400-wide
            // text it starts at x = 440, two text heights above TS_AREA.Bottom.
            Vector2 v = m_game.m_hud.m_font2.MeasureString(m_text);
            Vector2 p = new Vector2(
                (Game.VIEW_RECT.Width - v.X) / 2,
                Game.TS_AREA.Bottom - v.Y * 2);
            m_game.m_hud.DrawText3(SB, m_text,
                p, Color.White * m_text_alpha);

            if (m_show_input)
            {
                string s = "Shoot Yourself";
                Vector2 v1 = m_game.m_hud.m_font2.MeasureString(s);

                string s2 = "Shoot Oswald White";
                Vector2 v2 = m_game.m_hud.m_font2.MeasureString(s2);

                string s3 = "Spare Oswald White";
                Vector2 v3 = m_game.m_hud.m_font2.MeasureString(s3);

                // Row width is three icons, each with 10 px after it, plus three labels, plus two
                // 20 px gaps between options; p.X then centres the whole row.
                float total_w = (m_a_button.Width + 10) + v1.X + 20 +
                    (m_x_button.Width + 10) + v2.X + 20 +
                    (m_y_button.Width + 10) + v3.X;
                p.X = (Game.VIEW_RECT.Width - total_w) / 2;
                p.Y = (Game.TS_AREA.Bottom - v1.Y);
                // Each icon is drawn 5 px lower than its label, and the offset is undone before
                // the label is drawn.
                p.Y += 5;
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_a_button, p, Color.White);
                SB.End();
                p.Y -= 5;
                p.X += (m_a_button.Width + 10);
                m_game.m_hud.DrawText2(SB, s, p);
                // Moves past the label and a 20 px gap to the next option.
                p.X += v1.X + 20;

                p.Y += 5;
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_x_button, p, Color.White);
                SB.End();
                p.Y -= 5;
                p.X += (m_x_button.Width + 10);
                m_game.m_hud.DrawText2(SB, s2, p);
                p.X += v2.X + 20;

                p.Y += 5;
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_y_button, p, Color.White);
                SB.End();
                p.Y -= 5;
                p.X += (m_y_button.Width + 10);
                m_game.m_hud.DrawText2(SB, s3, p);
            }
        }

        /// <summary>
        /// Update's switch handles only FADE_IN, SHOW and FADE_OUT; WAIT means no line is active.
        /// </summary>
        enum TEXT_STATE
        {
            WAIT,
            FADE_IN,
            SHOW,
            FADE_OUT
        }
    }
}
