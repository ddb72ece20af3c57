/*
 * Outdoor close-up that is entered from View_2 and returns to it, with a stick and a coin drawn
 * over its background. Setup builds the back trigger and two pickup triggers, then hides any item
 * that saved state marks as removed with "1", not the "0" the cabin close-ups use. Picking up
 * either item stores its state, hides it, disables its trigger and raises
 * Outside.View_2_BackZoom.onPickup to the game. Coin events are ignored unless this view is the
 * room's current view.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PELSARACore;
using SGSXML;

namespace Game.World.Outside
{
    class View_2_BackZoom : View
    {
        #region RESOURCES

        /// <summary>
        /// Overlay textures for the two pickable items, drawn on top of the background scene.
        /// </summary>
        private Texture2D       m_stick             = null;
        private Texture2D       m_coin              = null;
        #endregion

        #region DISPLAY PROPERTIES
        /// <summary>
        /// Draw flags that start true and are cleared only by the removal handlers.
        /// </summary>
        private bool            m_show_stick        = true;
        private bool            m_show_coin         = true;

        #endregion


        public View_2_BackZoom(Game game, Area room)
            :
            base(game, room)
        {
            m_name                              = "View_2_BackZoom";

            // All content comes from the View_2 subfolder of the area's content path.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/back_zoom")));

            m_stick                             = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/back_zoom_stick");
            m_coin                              = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/back_zoom_coin");

            m_enable_navigator                  = false;
            m_hud_state                         = HUD.HUD_STATE.BACK;
            m_compass_dir                       = 0.154086f;
           
        }

        public override void Clear()
        {
            
            // Only the two overlay references are released before the base clear; this view holds
            // no sound.
            m_stick                             = null;
            m_coin                              = null;

            base.Clear();
        }

        public override void Setup()

        {
            // Going back fades to black into View_2, and the trigger carries the event name
            // Outside.View_2.Enter.
            m_back_trigger             = new ViewTrigger(m_game, this, m_room.GetView("View_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_event     = "Outside.View_2.Enter";

            m_back_trigger.m_camera_rotation = new Vector2(0.275f, -2.987507f);

            // stick
            CursorTrigger cursor    = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/back_stick", "Stick", Trigger.TRIGGER_TYPE.USE);
            // The stick is added first, so it is trigger 0 for HandleStickRemoved.
            m_triggers.Add(         cursor);

            // coin
            cursor                  = new CursorTrigger(m_game, new Rectangle(325, 230, 355, 260), "Coin", Trigger.TRIGGER_TYPE.USE_SMALL);
            // The coin uses a fixed rectangle instead of a collision texture. XNA's Rectangle
            // takes x, y, width and height, so it covers x 325 to 680 and y 230 to 490. It becomes
            // trigger 1.
            m_triggers.Add(         cursor);

            // Here "1" means removed; any other stored value leaves the item in place. Both
            // triggers already exist, so the handlers can index them.
            if (m_game.m_game_data.GetState("Outside.View_2_BackZoom.StickRemoved") == "1")
            {
                HandleStickRemoved();
            }

            if (m_game.m_game_data.GetState("Outside.View_2_BackZoom.CoinRemoved") == "1")
            {
                HandleCoinRemoved();
            }

        }

        public override void Reset()
        {
            base.Reset();
            
        }

        private void HandleStickRemoved()
        {
            // The state is written first, then the stick is hidden and trigger 0 disabled. Setup
            // runs the same handler for a stick taken on an earlier visit.
            m_game.m_game_data.SetState("Outside.View_2_BackZoom.StickRemoved", "1");
            m_show_stick            = false;
            m_triggers[0].m_enabled = false;
        }

        private void HandleCoinRemoved()
        {
            // Same steps for the coin, which owns trigger 1.
            m_game.m_game_data.SetState("Outside.View_2_BackZoom.CoinRemoved", "1");
            m_show_coin             = false;
            m_triggers[1].m_enabled = false;
        }

        public override void HandleEvent(string s_event)
        {

            switch (s_event)
            {
                case "Stick":
                    {
                        m_game.m_inventory.AskPickup(s_event);
                        break;
                    }

                case "Coin":
                    {
                        // The coin request counts only while this view is the room's current view;
                        // otherwise nothing is asked, and the event still reaches the base.
                        if (m_room.m_current_view != this) break;
                        m_game.m_inventory.AskPickup(s_event);
                        break;
                    }

                case "PickupStick":
                    {
                        HandleStickRemoved();
                        // Both pickups raise the same game event, so a listener cannot tell from
                        // the name which item was taken.
                        m_game.HandleEvent("Outside.View_2_BackZoom.onPickup");

                        break;
                    }
                
                case "PickupCoin":
                    {
                        // The same current-view check applies to the coin pickup, so the coin
                        // stays shown if the event arrives while another view is current.
                        if (m_room.m_current_view != this) break;
                        HandleCoinRemoved();
                        m_game.HandleEvent("Outside.View_2_BackZoom.onPickup");

                        break;

                    }
            }
            // Every event is passed on to the base view after the switch.
            base.HandleEvent(s_event);
            
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }


        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

        }

        public override void Draw(SpriteBatch SB)
        {
            // The base draws the background first, and the overlays follow on top.
            base.Draw(SB);

            if (m_show_stick)
            {                
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                // The stick's top-left corner is at (2, 50), and it is drawn at double size like
                // the coin.
                SB.Draw(m_stick, new Vector2(2, 50), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }

            if (m_show_coin)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                // With scale 2, a 16-pixel coin texture covers x 634 to 666 on screen.
                SB.Draw(m_coin, new Vector2(634, 448), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }

        }
    }
}
