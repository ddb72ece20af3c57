/*
 * Close-up of an open box with a plate, a compass and a diary page, each drawn as its own overlay
 * over a picture of the box without items. Setup builds a back trigger to View_1 and one use
 * trigger per item. It then replays saved state so that items taken earlier stay hidden. Clicking
 * an item only asks the inventory to pick it up. The matching Pickup-prefixed event records the
 * item as taken with the value "0", disables its trigger and stops drawing it. Reset turns the
 * cursor, inventory and input back on after the base reset.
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

namespace Game.World.Cabin.Floor2.Hallway
{
    class Front_box_open : View
    {
        /// <summary>
        /// Sound handed to the back trigger in Setup; it is loaded in the constructor and released
        /// in Clear.
        /// </summary>
        SoundEffect             m_sound             = null;

        #region RESOURCES

        /// <summary>
        /// Item overlays are kept apart from the scene texture so that each one can be hidden on
        /// its own.
        /// </summary>
        private Texture2D       m_plate             = null;
        private Texture2D       m_compass           = null;


        private Texture2D       m_note              = null;
        
        #endregion

        #region DISPLAY PROPERTIES
        /// <summary>
        /// Each flag decides whether its overlay is drawn; they start true and only the removal
        /// handlers set them to false.
        /// </summary>
        private bool            m_show_plate        = true;
        private bool            m_show_compass      = true;

        private bool            m_show_note         = true;

        #endregion


        public Front_box_open(Game game, Area room)
            :
            base(game, room)
        {
            m_name                      = "Front_box_open";

            // The only scene is the box without items; the item textures loaded below are drawn
            // over it in Draw.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "front_box_open_empty")));

            m_plate                     = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_box_plate");
            m_compass                   = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_box_compass");

            m_note                      = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_box_note");
            
            m_enable_navigator          = false;
            m_hud_state                 = HUD.HUD_STATE.BACK;
            m_compass_dir               = -0.3f;

            // This sound comes from the shared Outside sound folder, not from this room's content
            // path.
            m_sound                     = m_room.m_CL.LoadSound("World/Outside/Sound/gnissel");
           
        }

        /// <summary>
        /// Releases this view's references to its sound and overlay textures, then lets the base
        /// clear the rest.
        /// </summary>
        public override void Clear()

        {
            m_sound                     = null;

            m_plate                     = null;
            m_compass                   = null;

            m_note                      = null;

            base.Clear();
        }

        public override void Setup()

        {
            base.Setup();

            // Going back fades to black into the room's View_1; the trigger also carries m_sound,
            // its pitch and a camera rotation.
            m_back_trigger          = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_fade_to_black_speed = 1;
            m_back_trigger.m_sound  = m_sound;
            m_back_trigger.m_sound_pitch     = -1f;
            m_back_trigger.m_camera_rotation    = new Vector2(0.15f, 0.0875f);

            // Plate
            CursorTrigger cursor    = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/plate", "Plate", Trigger.TRIGGER_TYPE.USE);
            // The add order fixes each trigger's index that the removal handlers use: plate at 0,
            // compass at 1, note at 2. Reordering these adds would disable the wrong item's
            // trigger.
            m_triggers.Add(         cursor);

            // Compass
            cursor                  = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/compass", "Compass", Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(         cursor);

                      // Diary
            cursor                  = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/note", "DiaryPage03", Trigger.TRIGGER_TYPE.USE);
            // The note's trigger event is DiaryPage03, and HandleEvent passes that string to
            // AskPickup unchanged.
            m_triggers.Add(         cursor);


            // Saved state is checked only after all three triggers exist, because the handlers
            // index into m_triggers. "0" means the item was already taken; any other value leaves
            // it shown.
            if (m_game.m_game_data.GetState("Cabin.Floor2.Hallway.Front_box.Compass") == "0")
            {
                // Calling the handler here also writes "0" again, which leaves the stored value as
                // it was.
                HandleCompassRemoved();
            }

            if  (m_game.m_game_data.GetState("Cabin.Floor2.Hallway.Front_box.Plate") == "0")
            {
                HandlePlateRemoved();
            }

            
            if (m_game.m_game_data.GetState("Cabin.Floor2.Hallway.Front_box.Note") == "0")
            {
                HandleDiaryPageRemoved();
            }

        }

        public override void Reset()
        {
            base.Reset();

  

            
            // These are set after base.Reset, so they replace whatever the base reset assigned to
            // the same fields. The crosshair is turned off and onCursorOut is called to finish the
            // cursor state.
            m_game.m_show_cursor                                           = true;
            m_game.m_update_cursor                                         = true;
            m_game.m_inventory_enabled                                     = true;

            m_game.m_input_enabled                                         = true;
            m_game.m_cursor.m_use_crosshair                                = false;
            m_game.onCursorOut();


        }

        // Handle picking up the items.
        private void HandleCompassRemoved()
        {
            // Records the compass as taken, disables trigger 1 and hides its overlay. The same
            // path runs for a live pickup and when Setup replays saved state.
            m_game.m_game_data.SetState("Cabin.Floor2.Hallway.Front_box.Compass", "0");
            m_triggers[1].m_enabled = false;
            m_show_compass          = false;
        }

        private void HandlePlateRemoved()
        {
            // Same steps for the plate, which owns trigger 0.
            m_game.m_game_data.SetState("Cabin.Floor2.Hallway.Front_box.Plate", "0");
            m_triggers[0].m_enabled = false;
            m_show_plate            = false;
        }

        

        private void HandleDiaryPageRemoved()
        {
            // Same steps for the note, which owns trigger 2 and is stored under the Note key.
            m_game.m_game_data.SetState("Cabin.Floor2.Hallway.Front_box.Note", "0");
            m_triggers[2].m_enabled = false;
            m_show_note             = false;
        }
        
        public override void HandleEvent(string s_event)
        {

            // An item name only asks the inventory to pick the item up; the view changes nothing
            // until the matching Pickup-prefixed event is handled.
            switch (s_event)
            {
                case "Compass":
                case "Plate":
                case "DiaryPage03":
                    {
                        m_game.m_inventory.AskPickup(s_event);
                        break;
                    }
                case "PickupCompass":
                    {
                        HandleCompassRemoved();
                        break;
                    }
                case "PickupPlate":
                    {
                        HandlePlateRemoved();
                        break;
                    }
                

                case "PickupDiaryPage03":
                    {
                        HandleDiaryPageRemoved();
                        break;
                    }
            }
            // Every event, handled above or not, is also passed on to the base view.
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
            // The base draws the scene first, so the item overlays land on top of it.
            base.Draw(SB);

            // Plate
            if (m_show_plate)
            {                
                // Each overlay gets its own Begin/End with alpha blending. The position is the
                // top-left corner in pixels, and scale 2 doubles the texture, so a 40-pixel-wide
                // plate spans x 274 to 354.
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_plate, new Vector2(274, 272), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }

            // Compass
            if (m_show_compass)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_compass, new Vector2(718, 386), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }

            
            // Diary
            if (m_show_note)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_note, new Vector2(554, 288), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                SB.End();
            }

        }
    }
}
