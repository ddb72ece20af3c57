/*
 * Shows a close-up of one bowl in the art room, where the player places a ring, cross or napp from
 * the inventory or takes the placed one back. The bowl's content lives only in the game-data state
 * Cabin.Floor2.Artroom.Right_bowl_1.Item. HandleUseEvent writes it, and HandleItem reads it back
 * into the show flags and pickup trigger used by Draw and HandleEvent. Placing an item plays a
 * short alpha animation drawn in place of the static sprite. Placing the ring while bowls 2 and 3
 * hold 2 and 3 starts a one-second timer that locks input, marks the right hole open and fades
 * back to View_1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor2.Artroom
{
    class Right_bowl_1 : View
    {
        SoundEffect m_open_sound;

        Texture2D m_cross;
        Texture2D m_ring;
        Texture2D m_napp;

        /// <summary>
        /// Each is non-null only while that item's placement animation runs. Update clears and
        /// nulls it once it stops, and Draw uses it instead of the static texture.
        /// </summary>
        AlphaAnimation m_ring_anim;
        AlphaAnimation m_cross_anim;
        AlphaAnimation m_napp_anim;

        /// <summary>
        /// HandleItem sets these from the saved state, and at most one is true. They choose both
        /// which item is offered for pickup and which sprite is drawn.
        /// </summary>
        bool m_show_cross;
        bool m_show_ring;
        bool m_show_napp;

        float m_completed_timer;

        public Right_bowl_1(Game game, Area room) : base(game, room)
        {
            m_name = "Right_bowl_1";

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

            if(m_ring_anim != null)
            {
                m_ring_anim.Clear();
                m_ring_anim = null;
            }

            if (m_cross_anim != null)
            {
                m_cross_anim.Clear();
                m_cross_anim = null;
            }

            if(m_napp_anim != null)
            {
                m_napp_anim.Clear();
                m_napp_anim = null;
            }
            

            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"),
                                        ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            m_back_trigger.m_camera_rotation = new Vector2(0.214852f, 1.244879f);

            // This is index 0 in m_triggers: the pickup hotspot over the bowl item, kept disabled
            // until HandleItem finds an item in the bowl.
            CursorTrigger CT = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/bowl_item",
                                                    "Floor2.Artroom.Right_bowl_1.onItem", Trigger.TRIGGER_TYPE.USE);
            CT.m_enabled = false;

            m_triggers.Add(CT);


            // This is index 1 in m_triggers. Update activates it when the puzzle completes, fading
            // back to View_1 more slowly and with the open sound.
            ViewTrigger VT = new ViewTrigger(m_game, this, m_room.GetView("View_1"),
                                        ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            VT.m_fade_to_black_speed = 0.75f;
            VT.m_sound = m_open_sound;
            VT.m_sound_pitch = -1f;
            VT.m_camera_rotation = new Vector2(0.058505f, 1.559485f);

            m_triggers.Add(VT);


            // This call must come after both triggers are added, since it indexes m_triggers[0].
            // It restores the bowl from saved state each time the view is set up.
            HandleItem();

        }

        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Rebuilds the view from the saved item value. Everything is hidden and the pickup trigger
        /// disabled first, then one flag and the trigger are switched on for the value found.
        /// </summary>
        private void HandleItem()
        {
            //Disable puzzle trigger
            m_triggers[0].m_enabled = false;

            //Hide items
            m_show_cross = false;
            m_show_ring = false;
            m_show_napp = false;

            // Values map as 1 ring, 2 cross, 3 napp. An empty string, as written after a pickup,
            // or any other value leaves the bowl empty.
            switch (m_game.m_game_data.GetState("Cabin.Floor2.Artroom.Right_bowl_1.Item"))
            {
                case "1":
                    //Show ring and enable puzzle
                    m_show_ring = true;
                    m_triggers[0].m_enabled = true;
                    break;
                case "2":
                    //Show cross and enable puzzle
                    m_show_cross = true;
                    m_triggers[0].m_enabled = true;
                    break;
                case "3":
                    //Show napp and enable puzzle
                    m_show_napp = true;
                    m_triggers[0].m_enabled = true;
                    break;
                default:
                    break;
            }
        }


        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                // Offers whichever item is shown for pickup and returns early, so the base handler
                // never sees this event.
                case "Floor2.Artroom.Right_bowl_1.onItem":
                    //Based on what found ask based on state.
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
                // Pickup events for all three items arrive here. The saved item is cleared only
                // while this bowl is the current view.
                case "PickupCross":
                case "PickupRing":
                case "PickupNapp":
                    //Only set empty if in this room
                    if (m_room.m_current_view == this)
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Artroom.Right_bowl_1.Item", "");
                        HandleItem();
                    }
                    break;
                default:
                    break;
            }


            base.HandleEvent(s_event);
        }

        /// <summary>
        /// The three bowl items are removed from the inventory, saved as the bowl value and
        /// animated, and true marks the use as handled. Anything else goes to the base view, as
        /// does every item while the bowl holds one.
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
                    m_game.m_game_data.SetState("Cabin.Floor2.Artroom.Right_bowl_1.Item", "1");
                    HandleItem();

                    m_ring_anim = new AlphaAnimation(m_game, 25, true, m_ring);
                    m_ring_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

                    //Check if puzzle is fixed
                    if(m_game.m_game_data.GetState("Cabin.Floor2.Artroom.Right_bowl_1.Item") == "1" &&
                        m_game.m_game_data.GetState("Cabin.Floor2.Artroom.Right_bowl_2.Item") == "2" &&
                        m_game.m_game_data.GetState("Cabin.Floor2.Artroom.Right_bowl_3.Item") == "3")
                    {
                        // This is reached only when the ring was just saved as 1, bowl 2 holds 2
                        // and bowl 3 holds 3. For example, states 1, 2, 3 start the one-second
                        // timer, while 1, 3, 2 do not.
                        m_completed_timer = 1f;
                    }
                    return true;
                case "Cross":
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Artroom.Right_bowl_1.Item", "2");
                    HandleItem();

                    m_cross_anim = new AlphaAnimation(m_game, 25, true, m_cross);
                    m_cross_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                    return true;
                case "Napp":
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Artroom.Right_bowl_1.Item", "3");
                    HandleItem();

                    m_napp_anim = new AlphaAnimation(m_game, 25, true, m_napp);
                    m_napp_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                    return true;
            }


            return base.HandleUseEvent(s_event);
        }

        public override void Update(System.TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (m_ring_anim != null)
            {
                m_ring_anim.Update(elapsed);
                // A stopped animation is cleared and nulled, which lets Draw fall back to the
                // static sprite chosen by the show flags.
                if (m_ring_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    m_ring_anim.Clear();
                    m_ring_anim = null;
                }
            }

            if(m_cross_anim != null)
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

            //Check if puzzle is completed
            if(m_completed_timer > 0)
            {
                //Disable input
                m_game.m_show_cursor = false;
                // The cursor, inventory, input and HUD are switched off again on every frame the
                // timer runs, so the player cannot act before the result.
                m_game.m_inventory_enabled = false;
                m_game.m_input_enabled = false;
                m_game.m_hud.m_state = HUD.HUD_STATE.NONE;

                // Counts down in real seconds: from 1 at 60 frames per second, about 60 frames
                // pass. The block below runs once, since the timer then stays at or below zero.
                m_completed_timer -= (float)elapsed.TotalSeconds;
                if(m_completed_timer <= 0)
                {
                    //Set state for this puzzle
                    m_game.m_game_data.SetState("Cabin.Floor2.Artroom.Right_hole", "1");
                    //Call event for puzzle
                    m_game.HandleEvent("Cabin.Floor2.Artroom.Right_hole");
                    //Fade back to starting view.
                    m_game.ActivateTrigger(m_triggers[1]);                    
                }
            }
        }

        /// <summary>
        /// Draws at most one item. A running placement animation takes priority and returns early;
        /// otherwise the shown item's sprite is drawn at twice its size.
        /// </summary>
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            if(m_ring_anim != null)
            {
                // The destination is the texture doubled at the same spot as the static sprite.
                // For example, a 20 by 16 ring fills 40 by 32 at (592, 378), matching the scale 2
                // draw below.
                m_ring_anim.Draw(SB, new Rectangle(592, 378, m_ring.Width * 2, m_ring.Height * 2), new Rectangle(0, 0, m_ring.Width, m_ring.Height), Color.White);
                return;
            }

            if(m_cross_anim != null)
            {
                m_cross_anim.Draw(SB, new Rectangle(554, 338, m_cross.Width * 2, m_cross.Height * 2), new Rectangle(0, 0, m_cross.Width, m_cross.Height), Color.White);
                return;
            }

            if(m_napp_anim != null)
            {
                m_napp_anim.Draw(SB, new Rectangle(552, 248, m_napp.Width * 2, m_napp.Height * 2), new Rectangle(0, 0, m_napp.Width, m_napp.Height), Color.White);
                return;
            }

            if (m_show_cross)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_cross, new Vector2(554, 338), null, Color.White, 0, Vector2.Zero, 2f, SpriteEffects.None, 0);
                SB.End();
            }

            if(m_show_ring)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_ring, new Vector2(592, 378), null, Color.White, 0, Vector2.Zero, 2f, SpriteEffects.None, 0);
                SB.End();
            }

            if(m_show_napp)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_napp, new Vector2(552, 248), null, Color.White, 0, Vector2.Zero, 2f, SpriteEffects.None, 0);
                SB.End();
            }
        }
    }
}
