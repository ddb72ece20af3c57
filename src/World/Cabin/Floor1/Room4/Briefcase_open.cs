/*
 * Close-up of an open briefcase holding a flashlight, the m_hc and m_lp items and a diary note,
 * each drawn as an overlay over the empty case. Setup creates a back trigger to View_1 and four
 * small use triggers, then hides items that saved state marks as taken with "0". Item events ask
 * the inventory for a pickup. The Pickup-prefixed events store the taken state, disable the item's
 * trigger and clear its draw flag. Some state keys differ from event names: Lockpick1 is stored as
 * Lockpick, and DiaryPage08 is stored as DiaryPage04.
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

namespace Game.World.Cabin.Floor1.Room4
{
    class Briefcase_open : View
    {
        /// <summary>
        /// Sound played by the back trigger; it comes from the shared Sound folder rather than this
        /// room's path.
        /// </summary>
        SoundEffect             m_open_sound        = null;

        #region RESOURCES

        /// <summary>
        /// Overlay textures for each item, drawn separately so that a taken item can be left out.
        /// </summary>
        private Texture2D       m_flashlight        = null;

        private Texture2D       m_hc                = null;
        private Texture2D       m_lp                = null;
        
        private Texture2D       m_note              = null;
        #endregion

        #region DISPLAY PROPERTIES
        /// <summary>
        /// Draw flags start true; only the removal handlers turn them off.
        /// </summary>
        private bool            m_show_flashlight   = true;
        private bool            m_show_hc           = true;
        private bool            m_show_lp           = true;

        private bool            m_show_note         = true;
        #endregion


        public Briefcase_open(Game game, Area room)
            :
            base(game, room)
        {
            m_name                      = "Briefcase_open";

            // The single scene is the case without items; everything pickable is drawn over it.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "briefcase_empty")));

            m_flashlight                = m_room.m_CL.LoadTexture(m_room.m_content_path + "flashlight");
            m_hc                        = m_room.m_CL.LoadTexture(m_room.m_content_path + "hc");
            m_lp                        = m_room.m_CL.LoadTexture(m_room.m_content_path + "lp");
            m_note                      = m_room.m_CL.LoadTexture(m_room.m_content_path + "note");

            m_enable_navigator          = false;
            m_hud_state                 = HUD.HUD_STATE.BACK;
            m_compass_dir               = -1.71513f;

            m_open_sound                = m_room.m_CL.LoadSound("Sound/locker_open");
           
        }

        /// <summary>
        /// Releases the sound and texture references, then lets the base clear the rest.
        /// </summary>
        public override void Clear()

        {
            m_open_sound        = null;

            m_flashlight        = null;

            m_hc                = null;
            m_lp                = null;

            m_note              = null;

            base.Clear();
        }

        public override void Setup()

        {
            base.Setup();

            // Leaving fades to black into View_1, playing the open sound at pitch 0.75 with the
            // given camera rotation.
            m_back_trigger          = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_sound  = m_open_sound;
            m_back_trigger.m_sound_pitch    = 0.75f;
            m_back_trigger.m_camera_rotation    = new Vector2(0.509557f, 0.178319f);

            // Flashlight
            CursorTrigger cursor    = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/fl", "Flashlight", Trigger.TRIGGER_TYPE.USE_SMALL);
            // The flashlight is added first, so it is trigger 0. The order of the four adds must
            // match the indices the removal handlers use: flashlight 0, handcuffs 1, lockpick 2,
            // note 3.
            m_triggers.Add(         cursor);

            // Handcuffs
            cursor                  = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/hc", "Handcuffs", Trigger.TRIGGER_TYPE.USE_SMALL);
            // The handcuffs trigger uses the hc collision texture and becomes trigger 1, whose
            // removal hides m_hc.
            m_triggers.Add(         cursor);

            // Lockpick
            cursor                  = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/lp", "Lockpick1", Trigger.TRIGGER_TYPE.USE_SMALL);
            // The lockpick trigger raises Lockpick1, the name HandleEvent matches for both the
            // request and the pickup.
            m_triggers.Add(         cursor);
            
            // Diary
            cursor                  = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/note", "DiaryPage08", Trigger.TRIGGER_TYPE.USE_SMALL);
            // The note trigger raises DiaryPage08 and is the fourth trigger, index 3.
            m_triggers.Add(         cursor);

            // All triggers exist before these checks, so the handlers can index m_triggers. The
            // check order does not need to match the add order.
            if (m_game.m_game_data.GetState("Cabin.Floor1.Room4.Handcuffs") == "0")
            {
                // Replaying the handler writes the same "0" back and hides the handcuffs again for
                // this visit.
                HandleHandcuffsRemoved();
            }

            if (m_game.m_game_data.GetState("Cabin.Floor1.Room4.Flashlight") == "0")
            {
                HandleFlashlightRemoved();
            }

            if (m_game.m_game_data.GetState("Cabin.Floor1.Room4.Lockpick") == "0")
            {
                HandleLockpickRemoved();
            }

            // The note's taken state is read from the DiaryPage04 key, the same key
            // HandleDiaryPageRemoved writes.
            if (m_game.m_game_data.GetState("Cabin.Floor1.Room4.DiaryPage04") == "0")
            {
                HandleDiaryPageRemoved();
            }

        }

        public override void Reset()
        {
            base.Reset();

  

            
            // Assigned after base.Reset so these values override anything the base sets. The view
            // then restores a normal cursor without the crosshair and calls onCursorOut.
            m_game.m_show_cursor                                           = true;
            m_game.m_update_cursor                                         = true;
            m_game.m_inventory_enabled                                     = true;

            m_game.m_input_enabled                                         = true;
            m_game.m_cursor.m_use_crosshair                                = false;
            m_game.onCursorOut();


        }

        // Handle picking up the items.
        private void HandleHandcuffsRemoved()
        {
            // Stores the handcuffs as taken, disables trigger 1 and stops drawing m_hc.
            m_game.m_game_data.SetState("Cabin.Floor1.Room4.Handcuffs", "0");
            m_triggers[1].m_enabled   = false;
            m_show_hc           = false;
        }

        private void HandleFlashlightRemoved()
        {
            // Stores the flashlight as taken, disables trigger 0 and stops drawing it.
            m_game.m_game_data.SetState("Cabin.Floor1.Room4.Flashlight", "0");
            m_triggers[0].m_enabled   = false;
            m_show_flashlight   = false;
        }

        private void HandleLockpickRemoved()
        {
            // Stores the state under Lockpick, disables trigger 2 and stops drawing m_lp.
            m_game.m_game_data.SetState("Cabin.Floor1.Room4.Lockpick", "0");
            m_triggers[2].m_enabled   = false;
            m_show_lp           = false;
        }

        private void HandleDiaryPageRemoved()
        {
            // Stores the note under DiaryPage04, disables trigger 3 and stops drawing it.
            m_game.m_game_data.SetState("Cabin.Floor1.Room4.DiaryPage04", "0");
            m_triggers[3].m_enabled   = false;
            m_show_note         = false;
        }
        
        public override void HandleEvent(string s_event)
        {

            // The four item names only forward a pickup request to the inventory. Removal waits
            // for the Pickup-prefixed event with the same item name.
            switch (s_event)
            {
                case "Flashlight":
                case "Lockpick1":
                case "Handcuffs":
                case "DiaryPage08":
                    {
                        m_game.m_inventory.AskPickup(s_event);
                        break;
                    }
                case "PickupHandcuffs":
                    {
                        HandleHandcuffsRemoved();
                        break;
                    }
                case "PickupFlashlight":
                    {
                        HandleFlashlightRemoved();
                        break;
                    }
                case "PickupLockpick1":
                    {
                        HandleLockpickRemoved();
                        break;
                    }
                

                case "PickupDiaryPage08":
                    {
                        HandleDiaryPageRemoved();
                        break;
                    }
            }
            // Every event also reaches the base view, including those handled above.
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
            // The scene is drawn by the base first; the overlays below are drawn on top in this
            // order.
            base.Draw(SB);

            if (m_show_flashlight)
            {                
                // Separate Begin/End per item with alpha blending; scale 2 doubles the texture
                // from its top-left corner, so a 30-pixel-tall flashlight covers y 352 to 412.
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_flashlight, new Vector2(372, 352), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }

            if (m_show_hc)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_hc, new Vector2(516, 368), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }

            if (m_show_lp)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_lp, new Vector2(564, 504), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }
            
            if (m_show_note)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                // The note sits highest on screen, with its top-left corner at (482, 142).
                SB.Draw(m_note, new Vector2(482, 142), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }

        }
    }
}
