/*
 * Runs the close-up of the outside door with three cursor triggers whose indices matter: 0 zooms
 * to the wall hole, 1 reports the door as locked, and 2, disabled at first, offers to enter. Setup
 * restores saved state, changing the scene when the bucket or handle was taken and swapping
 * triggers 1 and 2 when the door was unlocked. Using Key01 removes the key, records the unlock and
 * plays the lock sound; entering changes to the cabin area.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

using PELSARACore;
using PELSARAXml;

namespace Game.World.Outside
{
    class View_2_Door : View
    {
        SoundEffect m_lock_sound = null;

        public View_2_Door( Game game, Area room ) : base( game, room )
        {
            m_name = "View_2_Door";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/door_zoom")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/door_zoom2")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;

            m_compass_dir = MathHelper.Pi;

            m_lock_sound = m_room.m_CL.LoadSound("Sound/door_lock_opens");
        }

        public override void Clear()
        {
            m_lock_sound = null;

            base.Clear();
        }

        public override void Setup()
        {
            // back button
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            m_back_trigger.m_event = "Outside.View_2.Enter";

            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("View_2_WallHole"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            // Trigger 0: clicking this rectangle zooms to View_2_WallHole;
            // HandleBucketHandleRemoved disables it by index.
            CursorTrigger ct = new CursorTrigger( m_game, new Rectangle(60, 190, 150, 295), vt, Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(ct);

            // Triggers 1 and 2 share the door collision mask and only one is enabled at a time, so
            // a click reports the locked door until the unlock swaps them.
            ct = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/door_zoom", "View_2_Door.onDoorLocked", Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(ct);
            ct = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/door_zoom", "View_2_Door.onDoorUnlocked", Trigger.TRIGGER_TYPE.USE);
            ct.m_enabled = false;
            m_triggers.Add(ct);
            
            // Game-data states are strings; "0" is treated as the item having been removed, so the
            // view is rebuilt as it was left.
            if( m_game.m_game_data.GetState( "Outside.View_2_WallHole.Bucket" ) == "0" )
            {
                HandleBucketRemoved();
            }
            
            if( m_game.m_game_data.GetState("Outside.View_2_WallHole.BucketHandle") == "0" )
            {
                HandleBucketHandleRemoved();
            }

            // Replays the unlock after loading; its SetState call writes the same value back.
            if (m_game.m_game_data.GetState("Outside.View_2_Door.DoorUnlocked") == "1")
            {
                HandleDoorUnlocked();
            }
        }

        public override void Reset() { base.Reset(); }

        #region EVENT HANDLING
        private void HandleBucketRemoved()
        {
            ChangeScene(1);
        }

        private void HandleBucketHandleRemoved()
        {
            // The hole stays as the bucket left it: the view has no third scene.
            ChangeScene(1);
            // Removing the handle also turns off the wall-hole zoom trigger at index 0.
            m_triggers[0].m_enabled = false;
        }

        private void HandleDoorUnlocked()
        {
            // Saved so that Setup can restore the unlocked door later.
            m_game.m_game_data.SetState("Outside.View_2_Door.DoorUnlocked", "1");
            m_triggers[1].m_enabled = false;
            m_triggers[2].m_enabled = true;
        }

        /// <summary>
        /// Pickup events change the scene here. Door events show either the locked text or an
        /// ENTER/CANCEL prompt tied to View_2_Door.onUseDoor. The base handler still receives every
        /// event.
        /// </summary>
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "PickupBucket":
                    HandleBucketRemoved();                    
                    break;

                case "PickupBucketHandle":                 
                    HandleBucketHandleRemoved();
                    break;

                case "View_2_Door.onDoorLocked":
                    m_game.m_hud.ShowText("The door is locked.", m_use_text_fade);
                    break;

                case "View_2_Door.onDoorUnlocked":
                    m_game.m_hud.ShowAsk("", "ENTER", "CANCEL", "View_2_Door.onUseDoor", "", m_use_text_fade);
                    break;

                case "View_2_Door.onUseDoor":
                    m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                    // Leaves for the View_1 view of the cabin's first room.
                    m_game.ChangeArea("Cabin.Floor1.Room1", "View_1", true);
                    break;

                default:
                    break;
            }
           
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {            
            switch (s_event)
            {                   
                // Key01 is used up: the item leaves the inventory, the triggers swap and the lock
                // sound plays. Returning true marks the use as handled.
                case "Key01":
                    m_game.m_inventory.RemoveItem(s_event);
                    HandleDoorUnlocked();
                    m_game.PlaySound(m_lock_sound);
                    return true;

                default:
                    break;
            }              

            // Any other item falls through to the base view's handling.
            return base.HandleUseEvent(s_event);
        }
        #endregion

        public override void Update(TimeSpan elapsed)
        {
            base.Update( elapsed);
        }

        public override void Draw( SpriteBatch SB)
        {
            base.Draw( SB);
        }
    }//CLASS
}//NAMESPACE
