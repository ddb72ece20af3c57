/*
 * Provides the main skybox view of Room7, built from six face textures with BACK set as north.
 * Setup attaches three cursor triggers to skybox faces: a zoom to Left_zoom on the left face, a
 * back-door use event that moves to the hallway, and a coin pickup on the right face. A coin
 * already taken in saved state starts with its trigger disabled. Update copies the X part of the
 * camera's left vector to the room as its sfx pan value.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor2.Room7
{
    class View_1 : SkyboxView
    {
        /// <summary>
        /// The same object as m_room, cast once so Update can set the room's m_sfx_pan.
        /// </summary>
        private Room7 m_room7;

        public View_1(Game game, Area room)
            : base(game, room, 1280)
        {
            m_room7 = (Room7)m_room;
            m_name = "View_1";

            // setup skybox scene
            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "back"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "left"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "right"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "up"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "down"));

            m_scenes.Add(m_SBS);
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.BACK);
        }

        public override void Clear()
        {
            m_room7 = null;

            base.Clear();
        }

        public override void Setup()
        {
            // cursor triggers
            ViewTrigger v = new ViewTrigger(m_game, this, m_room.GetView("Left_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // Trigger order matters: index 2 is the coin, which HandleCoinRemoved disables by that
            // index.
            SkyBoxCursorTrigger t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left", v, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddLeftTrigger(t);
            m_triggers.Add(t);

            t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_door", "Floor2.Room7.onBackDoor", Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(t);
            m_triggers.Add(t);

            t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right", "Coin", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_SBS.AddRightTrigger(t);
            m_triggers.Add(t);

            // state
            if(m_game.m_game_data.GetState("Cabin.Floor2.Room7.Coin") == "0")
            {
                // A saved coin state of "0" means the coin was already taken, so its trigger
                // starts disabled.
                HandleCoinRemoved();
            }
        }

        public override void Reset()
        {
            base.Reset();

            // Turns the cursor, inventory and input flags back on; BalanceSequence switches
            // several of these off.
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
            m_game.m_input_enabled = true;
        }

       

        private void HandleCoinRemoved()
        {
            // Saves the coin as taken and disables its trigger; calling it again changes nothing
            // further.
            m_game.m_game_data.SetState("Cabin.Floor2.Room7.Coin", "0");
            m_triggers[2].m_enabled = false;
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Coin":
                    m_game.m_inventory.AskPickup(s_event);
                    break;
                case "PickupCoin":
                    // Handled only while this view is the room's current view, so the coin is not
                    // marked taken from elsewhere.
                    if (m_room.m_current_view != this)
                    {
                        break;
                    }
                    HandleCoinRemoved();

                    break;
                case "Floor2.Room7.onBackDoor":
                    
                    // Moves to the hallway's View_1 with the given camera rotation.
                    m_game.ChangeArea("Cabin.Floor2.Hallway", "View_1", true, new Vector2(0.044865f, -4.341511f));
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        /// <summary>
        /// After the skybox scene updates, the X part of the camera's left vector is stored on the
        /// room as m_sfx_pan on every call, so it changes as the camera turns.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            // update scene
            base.Update(elapsed);

            // update left set
            m_room7.m_sfx_pan = m_SBS.m_camera.m_view_matrix.Left.X;
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            
        }
    }
}
