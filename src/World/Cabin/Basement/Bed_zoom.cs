/*
 * Runs the basement bed close-up, which tracks four handcuff overlays. Each overlay has a texture,
 * an AlphaAnimation and a show flag, and its state is saved in the Cabin.Basement.Bed_zoom.HC1 to
 * HC4 game states. HC1 set to "0" means the first cuff was removed; HC2 to HC4 set to "1" mean
 * extra cuffs were applied. HandleEvent and HandleUseEvent change those states, update the outcome
 * and extras flags, and start animations. Update retires finished animations and switches on the
 * static overlays. Draw renders animations, overlays and any bed spirits. Setup restores overlays
 * from saved states without animating them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Game.Inventory;
using Game.Inventory.Items;

namespace Game.World.Cabin.Basement
{
    internal class Bed_zoom : View
    {
        /// <summary>
        /// Each hcN group is a fade animation, its texture and a flag for drawing the texture
        /// statically. The animation exists only while it plays; Update clears and discards it once
        /// it stops.
        /// </summary>
        private AlphaAnimation m_hc1_anim;
        private Texture2D m_hc1;
        private bool m_show_hc1;

        private AlphaAnimation m_hc2_anim;
        private Texture2D m_hc2;
        private bool m_show_hc2;

        private AlphaAnimation m_hc3_anim;
        private Texture2D m_hc3;
        private bool m_show_hc3;

        private AlphaAnimation m_hc4_anim;
        private Texture2D m_hc4;
        private bool m_show_hc4;

        /// <summary>
        /// Set when the first cuff is picked up. It is consumed on the next inventory close, where
        /// the outcome flag is decided.
        /// </summary>
        private bool m_hc1_removed;

        private Basement m_basement;

        /// <summary>
        /// Fade to the GameOver view, fired only by the Basement.Died event while this view is
        /// current.
        /// </summary>
        private ViewTrigger m_game_over_trigger;

        public Bed_zoom(Game game, Area room) : base(game, room)
        {
            // The cast requires that this view belongs to a Basement area. Update reads its
            // haunted flag and Draw reads its bed spirits.
            m_basement = (Basement)m_room;

            m_name = "Bed_zoom";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_bed")));
            m_hc1 = m_room.m_CL.LoadTexture(m_room.m_content_path + "bed_hc1");
            m_hc2 = m_room.m_CL.LoadTexture(m_room.m_content_path + "bed_hc2");
            m_hc3 = m_room.m_CL.LoadTexture(m_room.m_content_path + "bed_hc3");
            m_hc4 = m_room.m_CL.LoadTexture(m_room.m_content_path + "bed_hc4");

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = -1.591026f;
        }

        /// <summary>
        /// Clears each owned animation and the game over trigger before dropping the references;
        /// base.Clear runs last.
        /// </summary>
        public override void Clear()
        {
            m_basement = null;

            if (m_game_over_trigger != null)
            {
                m_game_over_trigger.Clear();
                m_game_over_trigger = null;
            }

            if (m_hc1_anim != null)
            {
                m_hc1_anim.Clear();
                m_hc1_anim = null;
            }

            m_hc1 = null;

            if (m_hc2_anim != null)
            {
                m_hc2_anim.Clear();
                m_hc2_anim = null;
            }

            m_hc2 = null;

            if (m_hc3_anim != null)
            {
                m_hc3_anim.Clear();
                m_hc3_anim = null;
            }

            m_hc3 = null;

            if (m_hc4_anim != null)
            {
                m_hc4_anim.Clear();
                m_hc4_anim = null;
            }

            m_hc4 = null;

            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_camera_rotation = new Vector2(0.120369f, -6.247375f) * 1.0f;

            CursorTrigger c_trigger =
                new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/bed_body", "Basement.Bed_zoom.onZoom", Trigger.TRIGGER_TYPE.ZOOM);
            // The zoom trigger must be m_triggers[0] and must be added before the state checks
            // below, because each HandleHC method disables m_triggers[0]. Added later, those calls
            // would hit an empty list or the wrong trigger.
            m_triggers.Add(c_trigger);

            m_game_over_trigger = new ViewTrigger(m_game, this, m_room.GetView("GameOver"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_game_over_trigger.m_fade_to_black_speed = 1.0f;

            // Saved states restore overlays at once, with no fade: HC1 at "0" shows the first
            // overlay, and HC2 to HC4 at "1" show theirs.
            if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC1") == "0")
            {
                HandleHC1Removed();
            }

            if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC2") == "1")
            {
                HandleHC2();
            }

            if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC3") == "1")
            {
                HandleHC3();
            }

            if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC4") == "1")
            {
                HandleHC4();
            }
        }

        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Each HandleHC method records its state, turns the overlay on and disables the zoom
        /// trigger. Once any cuff changes, clicking the bed no longer shows the zoom text. Repeated
        /// calls are harmless because they only rewrite the same values.
        /// </summary>
        private void HandleHC1Removed()
        {
            m_game.m_game_data.SetState("Cabin.Basement.Bed_zoom.HC1", "0");
            m_show_hc1 = true;
            m_triggers[0].m_enabled = false;
        }

        private void HandleHC2()
        {
            m_game.m_game_data.SetState("Cabin.Basement.Bed_zoom.HC2", "1");
            m_show_hc2 = true;
            m_triggers[0].m_enabled = false;
        }

        private void HandleHC3()
        {
            m_game.m_game_data.SetState("Cabin.Basement.Bed_zoom.HC3", "1");
            m_show_hc3 = true;
            m_triggers[0].m_enabled = false;
        }

        private void HandleHC4()
        {
            m_game.m_game_data.SetState("Cabin.Basement.Bed_zoom.HC4", "1");
            m_show_hc4 = true;
            m_triggers[0].m_enabled = false;
        }

        public override void HandleEvent(string s_event)
        {
            switch(s_event)
            {
                case "Basement.Died":
                    {
                        // The death event can reach views that are not on screen; only the view
                        // currently shown moves to GameOver.
                        if (m_room.m_current_view == this)
                        {
                            m_game.ActivateTrigger(m_game_over_trigger);
                        }
                    }
                    break;

                case "Basement.Bed_zoom.onZoom":
                    {
                        m_game.m_hud.ShowText("Should I release her, or leave her to her own fate?", m_use_text_fade);
                    }
                    break;

                case "PickupHandcuffs":
                    {
                        // HandleHC1Removed turns the overlay on. Hiding it again and starting the
                        // animation lets the animation play first; Update shows the overlay
                        // afterwards only if the animation reports m_reverse.
                        HandleHC1Removed();

                        m_show_hc1 = false;
                        m_hc1_anim = new AlphaAnimation(m_game, 25, true, m_hc1);
                        m_hc1_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

                        // The outcome check waits until the inventory closes, so the pickup prompt
                        // can finish first.
                        m_hc1_removed = true;
                    }
                    break;

                case "Game.onCloseInventory":
                    {
                        // The outcome flag becomes "1" only if the first cuff is off and none of
                        // HC2 to HC4 has ever been set; an empty state means the cuff was never
                        // applied. The check runs once per pickup because the flag is reset first.
                        if (m_hc1_removed)
                        {
                            m_hc1_removed = false;

                            if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC1") == "0" &&
                                m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC2") == "" &&
                                m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC3") == "" &&
                                m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC4") == "")
                            {

                                Console.WriteLine("Game.SaveEmily: 1");

                                m_game.m_game_data.SetState("Game.SaveEmily", "1");
                            }
                        }
                    }
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Handcuffs":
                    {
                        // The Handcuffs state holds the count still carried, as a decimal string.
                        // An empty value means none are held, and the use falls through to the
                        // base handler.
                        string num_state = m_game.m_game_data.GetState("Handcuffs");

                        if (num_state != "")
                        {
                            // Example: "3" becomes 2, which is stored and shown as Handcuffs
                            // (2/4); "1" becomes 0, so the item is removed and the count cleared.
                            // A non-numeric state would make Int32.Parse throw.
                            int num = Int32.Parse(num_state);
                            num--;

                            if (num > 0)
                            {
                                m_game.m_game_data.SetState("Handcuffs", num.ToString());

                                Item item = m_game.m_inventory.GetItem(s_event);
                                item.m_name = "Handcuffs (" + m_game.m_game_data.GetState("Handcuffs") + "/4)";
                            }
                            else
                            {
                                m_game.m_inventory.RemoveItem(s_event);
                                m_game.m_game_data.SetState("Handcuffs", "");
                            }
                        }
                        else
                        {
                            break;
                        }

                        // Check if hc2 was used
                        if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC2") == "")
                        {
                            // Cuffs go onto slots in a fixed order, one per use: HC2, then HC3,
                            // then HC4, and last HC1 if it was removed. Each use sets the outcome
                            // flag to "0", plays that overlay's animation and returns true so the
                            // base handler is skipped.
                            HandleHC2();
                            m_game.HandleEvent("Cabin.Basement.Bed_zoom.HC2");

                            Console.WriteLine("Game.SaveEmily: 0");

                            m_game.m_game_data.SetState("Game.SaveEmily", "0");

                            m_show_hc2 = false;
                            m_hc2_anim = new AlphaAnimation(m_game, 25, true, m_hc2);
                            m_hc2_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

                            return true;
                        }

                        // Check if hc3 was used
                        if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC3") == "")
                        {
                            HandleHC3();
                            m_game.HandleEvent("Cabin.Basement.Bed_zoom.HC3");

                            Console.WriteLine("Game.SaveEmily: 0");

                            m_game.m_game_data.SetState("Game.SaveEmily", "0");

                            m_show_hc3 = false;
                            m_hc3_anim = new AlphaAnimation(m_game, 25, true, m_hc3);
                            m_hc3_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

                            return true;
                        }

                        // Check if hc4 was used
                        if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC4") == "")
                        {
                            HandleHC4();
                            m_game.HandleEvent("Cabin.Basement.Bed_zoom.HC4");

                            Console.WriteLine("Game.SaveEmily: 0");

                            m_game.m_game_data.SetState("Game.SaveEmily", "0");

                            m_show_hc4 = false;
                            m_hc4_anim = new AlphaAnimation(m_game, 25, true, m_hc4);
                            m_hc4_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

                            // The extras unlock needs HC1 in its empty state (never removed, or
                            // cuffed again) and all three extra cuffs applied. Checking
                            // m_extras3_unlocked first means the message appears only the first
                            // time.
                            if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC1") == "" &&
                                m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC2") == "1" &&
                                m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC3") == "1" &&
                                m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC4") == "1")
                            {
                                if (!m_game.m_game_settings.m_extras3_unlocked)
                                {
                                    m_game.m_game_settings.m_extras3_unlocked = true;
                                    m_game.m_hud.ShowText("Extras Unlocked: Left to Suffer", true);
                                }
                            }

                            return true;
                        }

                        // Check if hc1 was used
                        if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC1") == "0")
                        {
                            // Re-cuffing the first slot returns HC1 to empty, the same value as
                            // never removed. That is why the unlock check right below can pass
                            // when HC1 is the last slot filled.
                            m_game.m_game_data.SetState("Cabin.Basement.Bed_zoom.HC1", "");

                            Console.WriteLine("Game.SaveEmily: 0");

                            m_game.m_game_data.SetState("Game.SaveEmily", "0");

                            m_show_hc1 = false;
                            m_hc1_anim = new AlphaAnimation(m_game, 25, false, m_hc1);
                            m_hc1_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

                            if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC1") == "" &&
                                m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC2") == "1" &&
                                m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC3") == "1" &&
                                m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC4") == "1")
                            {
                                if (!m_game.m_game_settings.m_extras3_unlocked)
                                {
                                    m_game.m_game_settings.m_extras3_unlocked = true;
                                    m_game.m_hud.ShowText("Extras Unlocked: Left to Suffer", true);
                                }
                            }

                            return true;
                        }
                    }
                    break;

                case "Key03":
                    {
                        // While the first cuff is still on, the key offers to pick up the
                        // handcuffs. Once it is off and no extra cuff has been applied, false is
                        // returned without calling the base handler. After any extra cuff, the key
                        // only reports that it does not work.
                        if (m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC1") == "")
                        {
                            m_game.m_inventory.AskPickup("Handcuffs"); return true;
                        }
                        else if (
                            m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC2") == "" &&
                            m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC3") == "" &&
                            m_game.m_game_data.GetState("Cabin.Basement.Bed_zoom.HC4") == "")
                        {
                            return false;
                        }
                        else
                        {
                            m_game.m_hud.ShowText("It's not working.", m_use_text_fade);
                            return true;
                        }
                    }

                // All three lockpick items give the same refusal and count as handled.
                case "Lockpick":
                case "Lockpick1":
                case "Lockpick2":
                    {
                        m_game.m_hud.ShowText("It's not working.", m_use_text_fade); return true;
                    }
            }
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (m_hc1_anim != null)
            {
                m_hc1_anim.Update(elapsed);

                if (m_hc1_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    // Unlike hc2 to hc4, which always end visible, hc1 is shown after its
                    // animation only when the animation reports m_reverse. This decides whether
                    // the first overlay stays on screen.
                    if (m_hc1_anim.m_reverse)
                    {
                        m_show_hc1 = true;
                    }

                    m_hc1_anim.Clear();
                    m_hc1_anim = null;
                }
            }

            if (m_hc2_anim != null)
            {
                m_hc2_anim.Update(elapsed);

                if (m_hc2_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_show_hc2 = true;
                    m_hc2_anim.Clear();
                    m_hc2_anim = null;
                }
            }

            if (m_hc3_anim != null)
            {
                m_hc3_anim.Update(elapsed);

                if (m_hc3_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_show_hc3 = true;
                    m_hc3_anim.Clear();
                    m_hc3_anim = null;
                }
            }

            if (m_hc4_anim != null)
            {
                m_hc4_anim.Update(elapsed);

                if (m_hc4_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_show_hc4 = true;
                    m_hc4_anim.Clear();
                    m_hc4_anim = null;
                }
            }

            // While the basement is haunted, the HUD compass turns 4 units per second, scaled by
            // frame time. Example: at 60 frames per second it gains about 0.067 per frame.
            if (m_basement.m_haunted)
            {
                m_game.m_hud.m_compass_dir += (float)elapsed.TotalSeconds * 4.0f;
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            // Animations draw into a destination twice the texture size, which matches the 2.0
            // scale of the static draws, so the animated and settled overlays line up. Positions
            // are fixed screen coordinates over the zoom image.
            if (m_hc1_anim != null)
            {
                m_hc1_anim.Draw(SB, new Rectangle(282, 444, m_hc1.Width * 2, m_hc1.Height * 2),
                    new Rectangle(0, 0, m_hc1.Width, m_hc1.Height), Color.White);
            }

            if(m_show_hc1)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_hc1, new Vector2(282, 444), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f);
                SB.End();
            }

            if (m_hc2_anim != null)
            {
                m_hc2_anim.Draw(SB, new Rectangle(384, 116, m_hc2.Width * 2, m_hc2.Height * 2),
                    new Rectangle(0, 0, m_hc2.Width, m_hc2.Height), Color.White);
            }

            if (m_show_hc2)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_hc2, new Vector2(384, 116), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f);
                SB.End();
            }

            if (m_hc3_anim != null)
            {
                m_hc3_anim.Draw(SB, new Rectangle(896, 204, m_hc3.Width * 2, m_hc3.Height * 2),
                    new Rectangle(0, 0, m_hc3.Width, m_hc3.Height), Color.White);
            }

            if (m_show_hc3)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_hc3, new Vector2(896, 204), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f);
                SB.End();
            }

            if (m_hc4_anim != null)
            {
                m_hc4_anim.Draw(SB, new Rectangle(918, 258, m_hc4.Width * 2, m_hc4.Height * 2),
                    new Rectangle(0, 0, m_hc4.Width, m_hc4.Height), Color.White);
            }

            if (m_show_hc4)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_hc4, new Vector2(918, 258), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f);
                SB.End();
            }

            // Bed spirits are drawn once the basement's spirit index reaches 1, and null slots in
            // the array are skipped.
            if (m_basement.m_spirit_index >= 1)
            {
                for (int i = 0; i < m_basement.m_bed_spirits.Length; i++)
                {
                    if (m_basement.m_bed_spirits[i] != null)
                    {
                        m_basement.m_bed_spirits[i].Draw(SB);
                    }
                }
            }
        }
    }
}
