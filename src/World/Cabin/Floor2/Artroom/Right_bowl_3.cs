/*
 * Right_bowl_3 shows one bowl of a three-bowl puzzle and keeps what it holds in the saved state
 * key Cabin.Floor2.Artroom.Right_bowl_3.Item, where "1" stands for Ring, "2" for Cross and "3" for
 * Napp. Using an item writes that key. HandleItem then turns the key into display flags and
 * enables the pickup trigger, and a fade-in animation plays over the bowl. Clicking the bowl asks
 * the inventory to pick the item back up, and the pickup event clears the key. Placing the Napp
 * while the other two bowls hold their matching values starts a one-second timer; when it runs
 * out, Right_hole is opened and the view fades back to View_1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace Game.World.Cabin.Floor2.Artroom
{
    internal class Right_bowl_3 : View
    {
        private SoundEffect m_open_sound;
        private Texture2D m_cross;
        private Texture2D m_ring;
        private Texture2D m_napp;
        /// <summary>
        /// Each animation is non-null only while its fade-in plays. Update clears and drops it once
        /// it stops, and Draw uses its presence to skip the static sprite.
        /// </summary>
        private AlphaAnimation m_ring_anim;
        private AlphaAnimation m_cross_anim;
        private AlphaAnimation m_napp_anim;

        /// <summary>
        /// Display flags rebuilt by HandleItem from the saved state. At most one is true, and the
        /// true one also decides which item onItem offers for pickup.
        /// </summary>
        private bool m_show_cross;
        private bool m_show_ring;
        private bool m_show_napp;

        /// <summary>
        /// Seconds left before the solved sequence runs; a value of zero or below means no sequence
        /// is pending.
        /// </summary>
        private float m_completed_timer;

        public Right_bowl_3(Game game, Area room)
            : base(game, room)
        {
            m_name = "Right_bowl_3";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "right_zoom")));
            m_cross = m_room.m_CL.LoadTexture(m_room.m_content_path + "right_bowl_cross");
            m_ring = m_room.m_CL.LoadTexture(m_room.m_content_path + "right_bowl_ring");
            m_napp = m_room.m_CL.LoadTexture(m_room.m_content_path + "right_bowl_napp");

            m_enable_navigator = false;

            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = MathHelper.PiOver2;

            m_open_sound = m_room.m_CL.LoadSound("Sound/drawer");
        }

        public override void Clear()
        {
            m_open_sound = null;
            m_cross = null;
            m_ring = null;
            m_napp = null;

            if (m_ring_anim != null)
            {
                m_ring_anim.Clear();
                m_ring_anim = null;
            }

            if (m_cross_anim != null)
            {
                m_cross_anim.Clear();
                m_cross_anim = null;
            }

            if (m_napp_anim != null)
            {
                m_napp_anim.Clear();
                m_napp_anim = null;
            }

            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_camera_rotation = new Vector2(0.215602f, 1.884241f);

            // Must stay at index 0, because HandleItem enables and disables m_triggers[0]. It
            // starts disabled so that an empty bowl offers nothing to click.
            CursorTrigger ct = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/bowl_item", "Floor2.Artroom.Right_bowl_3.onItem", Trigger.TRIGGER_TYPE.USE);
            ct.m_enabled = false;
            m_triggers.Add(ct);

            // Index 1 is the exit that Update activates when the completion timer runs out, fading
            // to View_1 with the drawer sound.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_fade_to_black_speed = 0.75f;
            vt.m_sound = m_open_sound;
            vt.m_sound_pitch = -1.0f;
            vt.m_camera_rotation = new Vector2(0.058505f, 1.559485f);
            m_triggers.Add(vt);

            // Runs HandleItem so the bowl matches the saved state as soon as the triggers exist;
            // this call must come after m_triggers[0] has been added.
            HandleItem();
        }

        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Clears every flag and disables the pickup trigger first, then re-enables the trigger
        /// only for a stored value of "1", "2" or "3". Any other value, including the one written
        /// after a pickup, leaves the bowl empty. For example, state "2" ends with only
        /// m_show_cross set and trigger 0 enabled.
        /// </summary>
        private void HandleItem()
        {
            m_triggers[0].m_enabled = false;

            m_show_cross = false;
            m_show_ring = false;
            m_show_napp = false;

            switch (m_game.m_game_data.GetState("Cabin.Floor2.Artroom.Right_bowl_3.Item"))
            {
                case "1":
                    m_show_ring = true;
                    m_triggers[0].m_enabled = true;
                    break;
                case "2":
                    m_show_cross = true;
                    m_triggers[0].m_enabled = true;
                    break;
                case "3":
                    m_show_napp = true;
                    m_triggers[0].m_enabled = true;
                    break;
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Floor2.Artroom.Right_bowl_3.onItem":
                    // The flags are exclusive, so at most one pickup is offered. Returning early
                    // skips base.HandleEvent for this click.
                    if (m_show_cross)
                    {
                        m_game.m_inventory.AskPickup("Cross");
                        return;
                    }
                    else if (m_show_ring)
                    {
                        m_game.m_inventory.AskPickup("Ring");
                        return;
                    }
                    else if (m_show_napp)
                    {
                        m_game.m_inventory.AskPickup("Napp");
                        return;
                    }
                    break;
                case "PickupCross":
                case "PickupRing":
                case "PickupNapp":
                    // Only the view on screen clears its key, so a pickup of the same item kind
                    // handled while another view is current leaves this bowl's state alone.
                    if (m_room.m_current_view == this)
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Artroom.Right_bowl_3.Item", "");
                        HandleItem();
                    }
                    break;
            }
            base.HandleEvent(s_event);
        }

        /// <summary>
        /// Each item case consumes the inventory item, stores its value, refreshes the flags and
        /// starts a one-shot fade-in. Returning true reports the use as handled, and other items
        /// fall through to the base view, as does every item while the bowl holds one.
        /// </summary>
        public override bool HandleUseEvent(string s_event)
        {
            if (m_show_cross || m_show_ring || m_show_napp)
            {
                return base.HandleUseEvent(s_event);
            }
            switch (s_event)
            {
                case "Ring":
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Artroom.Right_bowl_3.Item", "1");
                    HandleItem();
                    m_ring_anim = new AlphaAnimation(m_game, 25, true, m_ring);
                    m_ring_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                    return true;
                case "Cross":
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Artroom.Right_bowl_3.Item", "2");
                    HandleItem();
                    m_cross_anim = new AlphaAnimation(m_game, 25, true, m_cross);
                    m_cross_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                    return true;
                case "Napp":
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Artroom.Right_bowl_3.Item", "3");
                    HandleItem();
                    m_napp_anim = new AlphaAnimation(m_game, 25, true, m_napp);
                    m_napp_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

                    // The solve check runs only in the Napp case. Completion is therefore detected
                    // at the moment the Napp lands here while bowl 1 already holds "1" and bowl 2
                    // holds "2".
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Artroom.Right_bowl_1.Item") == "1" &&
                        m_game.m_game_data.GetState("Cabin.Floor2.Artroom.Right_bowl_2.Item") == "2" &&
                        m_game.m_game_data.GetState("Cabin.Floor2.Artroom.Right_bowl_3.Item") == "3")
                    {
                        // One second of delay lets the Napp fade-in play before the scene changes.
                        m_completed_timer = 1.0f;
                    }
                    return true;
            }
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Finished animations are cleared and dropped here, which hands drawing back to the
            // static sprites.
            if (m_ring_anim != null)
            {
                m_ring_anim.Update(elapsed);
                if (m_ring_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_ring_anim.Clear();
                    m_ring_anim = null;
                }
            }
            if (m_cross_anim != null)
            {
                m_cross_anim.Update(elapsed);
                if (m_cross_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_cross_anim.Clear();
                    m_cross_anim = null;
                }
            }
            if (m_napp_anim != null)
            {
                m_napp_anim.Update(elapsed);
                if (m_napp_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_napp_anim.Clear();
                    m_napp_anim = null;
                }
            }
            if (m_completed_timer > 0)
            {
                // Input, cursor, inventory and HUD are locked again on every frame while the timer
                // runs, so the player cannot act during the delay.
                m_game.m_show_cursor = false;
                m_game.m_inventory_enabled = false;
                m_game.m_input_enabled = false;
                m_game.m_hud.m_state = HUD.HUD_STATE.NONE;

                // For example, at 60 frames per second each step subtracts about 0.0167, so a
                // timer starting at 1.0 expires after roughly 60 frames. The expiry branch runs
                // once, because later frames see a timer at or below zero.
                m_completed_timer -= (float)elapsed.TotalSeconds;
                if (m_completed_timer <= 0)
                {
                    // Saves the opened hole before broadcasting its event, so the state is already
                    // stored when the event goes out. It then fades back to View_1 through trigger
                    // 1.
                    m_game.m_game_data.SetState("Cabin.Floor2.Artroom.Right_hole", "1");
                    m_game.HandleEvent("Cabin.Floor2.Artroom.Right_hole");
                    m_game.ActivateTrigger(m_triggers[1]);
                }
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            // A running animation is drawn in place of the static sprite, followed by an early
            // return. HandleItem has already set the matching flag, so this return keeps the item
            // from being drawn twice during the fade.
            if (m_ring_anim != null)
            {
                // The destination is the texture at double its width and height, placed at the
                // same spot the static draw uses, with the whole texture as the source.
                m_ring_anim.Draw(SB,
                    new Rectangle(592, 378, m_ring.Width * 2, m_ring.Height * 2),
                    new Rectangle(0, 0, m_ring.Width, m_ring.Height), Color.White);
                return;
            }
            if (m_cross_anim != null)
            {
                m_cross_anim.Draw(SB,
                    new Rectangle(554, 338, m_cross.Width * 2, m_cross.Height * 2),
                    new Rectangle(0, 0, m_cross.Width, m_cross.Height), Color.White);
                return;
            }
            if (m_napp_anim != null)
            {
                m_napp_anim.Draw(SB,
                    new Rectangle(552, 248, m_napp.Width * 2, m_napp.Height * 2),
                    new Rectangle(0, 0, m_napp.Width, m_napp.Height), Color.White);
                return;
            }

            // Static sprites use scale 2 from the same top-left corners as the animations, so
            // nothing shifts when an animation ends.
            if (m_show_cross)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_cross, new Vector2(554, 338), null, Color.White, 0.0f, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }
            if (m_show_ring)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_ring, new Vector2(592, 378), null, Color.White, 0.0f, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }
            if (m_show_napp)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_napp, new Vector2(552, 248), null, Color.White, 0.0f, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }
        }
    }
}
