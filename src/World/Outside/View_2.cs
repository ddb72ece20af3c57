/*
 * Drives an outdoor view with fog animations on all six skybox sides and clickable areas for a
 * plank pickup, the door, the well, a zoom on back objects and a return to View_1. The constructor
 * builds the animated scene. Setup adds five triggers in a fixed order, then replays saved
 * progress by adding fog layers for the taken plank, the used bucket and the removed stick or
 * coin. HandleEvent applies the same changes live, and Update pans the area's whisper sound to
 * follow the camera.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Outside
{
    class View_2 : SkyboxView
    {
        Outside_2 m_outside;

        public View_2(Game game,
            Area room)
            : base(game,
                    room,
                    640)
        {
            // The cast throws if the owning area is not an Outside_2; the reference is kept so
            // Update can reach the whisper sound instance.
            m_outside = (Outside_2)m_room;
            m_name = "View_2";

            // The front animation is loaded first because the other five sides take it as their
            // last argument, tying them to it.
            TextureAnimation FrontAnimation = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/FrontFog/");
            m_SBS.SetFrontAnimation(FrontAnimation, Animation2D.LOOP_TYPE.PING_PONG);
            m_SBS.SetBackAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/BackFog/"),
                Animation2D.LOOP_TYPE.PING_PONG, FrontAnimation);
            m_SBS.SetLeftAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/LeftFog/"),
                Animation2D.LOOP_TYPE.PING_PONG, FrontAnimation);
            m_SBS.SetRightAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/RightFog/"),
                Animation2D.LOOP_TYPE.PING_PONG, FrontAnimation);
            m_SBS.SetUpAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/UpFog/"),
                Animation2D.LOOP_TYPE.PING_PONG, FrontAnimation);
            m_SBS.SetDownAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/DownFog/"),
                Animation2D.LOOP_TYPE.PING_PONG, FrontAnimation);            
            m_scenes.Add(m_SBS);
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.BACK);
        }

        public override void Setup()
        {
            // Trigger order matters: m_triggers[0] must stay the plank trigger and m_triggers[4]
            // the back-objects trigger, because HandlePlankRemoved and HandleBackObjects reach
            // them by index.
            SkyBoxCursorTrigger sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/plank",
                "Plank", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_SBS.AddLeftTrigger(sbct);
            m_triggers.Add(sbct);
          
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/back",
                "Outside.View_2.onView_1", Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddBackTrigger(sbct);
            m_triggers.Add(sbct);

            // The door and well triggers both sit on the front side; each fades to black into its
            // own sub-view and carries an event string for that move.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("View_2_Door"), 
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_event = "Outside.View_2.Leave";
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/door",
                vt, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddFrontTrigger(sbct);
            m_triggers.Add(sbct);

            vt = new ViewTrigger(m_game, this, m_room.GetView("View_2_Well"), 
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_event = "Outside.View_2_Well.Enter";
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/well",
                vt, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddFrontTrigger(sbct);
            m_triggers.Add(sbct);


            vt = new ViewTrigger(m_game, this, m_room.GetView("View_2_BackZoom"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/back_objects",
                vt, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            // Starts disabled; HandleBackObjects turns it on when the saved stick and coin states
            // call for it.
            sbct.m_enabled = false;
            m_SBS.AddBackTrigger(sbct);
            m_triggers.Add(sbct);


            // "0" is the value HandlePlankRemoved writes, so a saved "0" restores the removed look
            // before the view is shown.
            if (m_game.m_game_data.GetState("Outside.View_2.Plank") == "0")
            {
                HandlePlankRemoved();
            }    

            if(m_game.m_game_data.GetState("Outside.View_2_Well.Bucket")=="1")
            {
                HandleBucket();
            }

            // Called on every setup so the back layer and the zoom trigger's enabled flag follow
            // the saved stick and coin states.
            HandleBackObjects();
       }

        public override void Clear()
        {
            m_outside = null;            
            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();
        }

        private void HandlePlankRemoved()
        {
            // When reached from HandleEvent this records the pickup; during Setup it rewrites the
            // value already saved.
            m_game.m_game_data.SetState("Outside.View_2.Plank", "0");
            m_SBS.AddLeftLayerAnimation((Animation2D)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/LeftFog2/"), new Rectangle(149, 319, 320, 272), Animation2D.LOOP_TYPE.PING_PONG,
                m_SBS.m_front_anim);
            // Index 0 is the plank trigger added first in Setup; disabling it stops the plank from
            // being offered again.
            m_triggers[0].m_enabled = false;
        }

        private void HandleBucket()
        {
            m_SBS.AddFrontLayerAnimation((Animation2D)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/FrontFog2/"), new Rectangle(410, 335, 64, 64), Animation2D.LOOP_TYPE.PING_PONG,
                m_SBS.m_front_anim);
        }

        private void HandleBackObjects()
        {
            // Both "0": BackFog2 layer, zoom enabled. Both "1": BackFog3, zoom disabled. Only
            // stick "1": BackFog3, zoom on. Only coin "1": BackFog2, zoom on. Any other values
            // match no branch and leave the trigger as it was.
            if (m_game.m_game_data.GetState("Outside.View_2_BackZoom.StickRemoved") == "0" && m_game.m_game_data.GetState("Outside.View_2_BackZoom.CoinRemoved") == "0")
            {
                m_SBS.AddBackLayerAnimation((Animation2D)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/BackFog2/"), new Rectangle(260, 347, 224, 128),
                    Animation2D.LOOP_TYPE.PING_PONG, m_SBS.m_front_anim);
                m_triggers[4].m_enabled = true;
            }
            else if( m_game.m_game_data.GetState("Outside.View_2_BackZoom.StickRemoved") == "1" && m_game.m_game_data.GetState("Outside.View_2_BackZoom.CoinRemoved") == "1")
            {
                m_SBS.AddBackLayerAnimation((Animation2D)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/BackFog3/"), new Rectangle(260, 347, 224, 128),
                    Animation2D.LOOP_TYPE.PING_PONG, m_SBS.m_front_anim);
                m_triggers[4].m_enabled = false;
            }
            else if (m_game.m_game_data.GetState("Outside.View_2_BackZoom.StickRemoved") == "1")
            {
                m_SBS.AddBackLayerAnimation((Animation2D)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/BackFog3/"), new Rectangle(260, 347, 224, 128),
                    Animation2D.LOOP_TYPE.PING_PONG, m_SBS.m_front_anim);
                m_triggers[4].m_enabled = true;
            }
            else if (m_game.m_game_data.GetState("Outside.View_2_BackZoom.CoinRemoved") == "1")
            {
                m_SBS.AddBackLayerAnimation((Animation2D)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/BackFog2/"), new Rectangle(260, 347, 224, 128),
                    Animation2D.LOOP_TYPE.PING_PONG, m_SBS.m_front_anim);
                m_triggers[4].m_enabled = true;
            }

        }

        public override void HandleEvent(string s_event)
        {
            // Handled events still reach base.HandleEvent after the switch, so the base view sees
            // every event too.
            switch (s_event)
            {
                case "Outside.View_2.onView_1":
                    // Returns to the Outside area's View_1 with a Vector2 whose second component
                    // is 180 degrees converted to radians.
                    m_game.ChangeArea("Outside", "View_1", false, new Vector2(0, MathHelper.ToRadians(180.0f)));
                    break;
                case "Plank":
                    // The plank trigger raises "Plank"; this only asks the inventory to offer the
                    // pickup, and the scene changes when "PickupPlank" arrives.
                    m_game.m_inventory.AskPickup(s_event);
                    break;                
                case "PickupPlank":
                    HandlePlankRemoved();
                    break;                
                case "Outside.View_2_Well.Bucket":
                    HandleBucket();
                    break;                
                // Re-evaluates the stick and coin states after something is picked up in the back
                // zoom view.
                case "Outside.View_2_BackZoom.onPickup":
                    HandleBackObjects();
                    break;               
            }
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Pan follows the X of the camera's forward vector; m_outside must still be set, so
            // Update must not run after Clear has nulled it.
            m_outside.m_whisper_inst.Pan = m_SBS.m_camera.m_view_matrix.Forward.X;
            
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);           
        }
    }
}
