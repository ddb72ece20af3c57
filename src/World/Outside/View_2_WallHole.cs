/*
 * Shows a close-up of a hole in the wall in three scenes: the bucket in place, the bucket gone
 * with its handle still inside, and both gone. Clicking the bucket offers it for pickup. Using the
 * Plank item while scene 1 shows offers the handle. Each removal is saved as a game-state value of
 * "0", and Setup replays those values so the view returns to the same scene with the matching
 * triggers switched on or off.
 */
using System;
using System.Linq;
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
    class View_2_WallHole : View
    {
        public View_2_WallHole(Game game, Area room) : base(game, room)
        {
            // Basic settings
            m_name = "View_2_WallHole";
            // Scene indices 0, 1 and 2 follow this add order, and ChangeScene and HandleUseEvent
            // rely on those indices.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/hink_zoom")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/hink_zoom2")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/hink_zoom3")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 2.746241f;
        }
        public override void Clear()
        {
            base.Clear();
        }
        public override void Setup()
        {
            // The back action returns to View_2_Door with a fade out.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_2_Door"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);        

            // Setup triggers
            CursorTrigger c;

            // bucket
            c = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/hink", "Bucket", Trigger.TRIGGER_TYPE.USE);
            // This trigger must stay at index 0 and the handle trigger at index 1, because the
            // removal handlers switch triggers by position.
            m_triggers.Add(c);
            
            // handle
            c = new CursorTrigger(m_game, new Rectangle(295, 175, 385, 210), "View_2_WallHole.onHandle", Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            // The handle trigger stays off until the bucket is gone, when HandleBucketRemoved
            // turns it on.
            c.m_enabled = false;
            m_triggers.Add(c);

            // Check states
            if (m_game.m_game_data.GetState("Outside.View_2_WallHole.Bucket") == "0")
                HandleBucketRemoved();            
            if (m_game.m_game_data.GetState("Outside.View_2_WallHole.BucketHandle") == "0")
                HandleBucketHandleRemoved();
        }
        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// This handler runs both from Setup on a saved "0" and from the pickup event, so it writes
        /// the state either way; writing "0" again changes nothing.
        /// </summary>
        void HandleBucketRemoved()
        {
            m_game.m_game_data.SetState("Outside.View_2_WallHole.Bucket", "0");
            ChangeScene(1);
            m_triggers[0].m_enabled = false;
            m_triggers[1].m_enabled = true;
        }
        void HandleBucketHandleRemoved()
        {
            m_game.m_game_data.SetState("Outside.View_2_WallHole.BucketHandle", "0");
            ChangeScene(2);
            m_triggers[0].m_enabled = false;
            m_triggers[1].m_enabled = false;
        }
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Bucket":
                    m_game.m_inventory.AskPickup(s_event);
                    break;
                case "PickupBucket":
                    HandleBucketRemoved();
                    break;
                case "View_2_WallHole.onHandle":
                    // Clicking the handle only shows this message; taking it needs the Plank used
                    // on the view.
                    m_game.m_hud.ShowText("I can't reach it from here ...", m_use_text_fade);
                    break;
                case "PickupBucketHandle":
                    HandleBucketHandleRemoved();
                    break;
            }
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                // In scene 0 neither branch matches, so the break passes the plank to the base
                // handler.
                case "Plank":
                    if (m_current_scene == 1)
                    {
                        m_game.m_inventory.AskPickup("BucketHandle");
                        return true;
                    }
                    else if (m_current_scene == 2)
                    {
                        m_game.m_hud.ShowText("I've already got the handle.", m_use_text_fade);
                        return true;
                    }
                        
                    break;
            }
            return base.HandleUseEvent(s_event);
        }


        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
