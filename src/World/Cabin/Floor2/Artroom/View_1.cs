/*
 * Builds the art room's main view: a skybox with a diary page on the left wall and, on the right
 * wall, zoom triggers to the hand, priest, baby and three bowls. Once the right-hole state is "1",
 * those right-wall zooms give way to a single trigger for the opened hole. Images of the hole and
 * of the lockpick, gun and bullet inside it are then layered onto the right wall. Each item taken
 * from the hole, and the note once removed, is saved as a "0" state and loses its layer image.
 * Setup replays these states so the view is rebuilt as it was left.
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

namespace Game.World.Cabin.Floor2.Artroom
{
    class View_1 : SkyboxView
    {
        /// <summary>
        /// The hole textures are loaded up front, but only HandleRightHole places them on the wall.
        /// </summary>
        private Texture2D m_right_hole = null;
        private Texture2D m_right_hole_lockpick = null;
        private Texture2D m_right_hole_gun = null;
        private Texture2D m_right_hole_bullet = null;

        /// <summary>
        /// These hold the layer ids returned by AddRightLayerImage, so each item image can be taken
        /// off again; -1 means not placed or already removed.
        /// </summary>
        private int m_lockpick_id = -1;
        private int m_gun_id = -1;
        private int m_bullet_id = -1;
    
        public View_1(Game game, Area room) : base(game, room, 1280)
        {
            // Basic settings
            m_name = "View_1";

            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "back"));
            // The left side also gets the note as its only layer image, so the note sits at index
            // 0, which HandleNoteRemoved relies on.
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "left"));
            // Add left note
            m_SBS.AddLeftLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "left_note"), new Rectangle(914, 829, 92, 32));

            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "right"));
            m_right_hole = m_room.m_CL.LoadTexture(m_room.m_content_path + "right_hole_small");
            m_right_hole_lockpick = m_room.m_CL.LoadTexture(m_room.m_content_path + "right_hole_lockpick");
            m_right_hole_gun = m_room.m_CL.LoadTexture(m_room.m_content_path + "right_hole_gun");
            m_right_hole_bullet = m_room.m_CL.LoadTexture(m_room.m_content_path + "right_hole_bullet");
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "up"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "down"));
            m_scenes.Add(m_SBS);
            
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.FRONT);
        }
        public override void Clear()
        {
            m_right_hole = null;
            m_right_hole_lockpick = null;
            m_right_hole_gun = null;
            m_right_hole_bullet = null;
            base.Clear();
        }
        public override void Setup()
        {
            // Trigger order fixes the indices the handlers use: 0 is the back door, 1 to 3 the
            // hand, priest and baby, 4 to 6 the bowls, 7 the hole and 8 the note.
            SkyBoxCursorTrigger sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_door", "Floor2.Artroom.onBackDoor", Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(sbct);
            m_triggers.Add(sbct);

            ViewTrigger viewtrigger;

            viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Hand_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_hand", viewtrigger, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddRightTrigger(sbct);
            m_triggers.Add(sbct);

            viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Priest_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_priest", viewtrigger, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddRightTrigger(sbct);
            m_triggers.Add(sbct);

            viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Baby_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_baby", viewtrigger, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddRightTrigger(sbct);
            m_triggers.Add(sbct);

            viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Right_bowl_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_bowl1", viewtrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_SBS.AddRightTrigger(sbct);
            m_triggers.Add(sbct);

            viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Right_bowl_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_bowl2", viewtrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_SBS.AddRightTrigger(sbct);
            m_triggers.Add(sbct);

            viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Right_bowl_3"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_bowl3", viewtrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_SBS.AddRightTrigger(sbct);
            m_triggers.Add(sbct);

            viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Right_hole"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_hole", viewtrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            // The hole trigger stays off until the right-hole state opens it.
            sbct.m_enabled = false;
            m_SBS.AddRightTrigger(sbct);
            m_triggers.Add(sbct);

            // Left note
            sbct = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_note", "DiaryPage10", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_SBS.AddLeftTrigger(sbct);
            m_triggers.Add(sbct);

            // Check states
            HandleRightHole();

            // HandleRightHole runs first because the item removals below use the layer ids it
            // assigns.
            if (m_game.m_game_data.GetState("Cabin.Floo2.Artroom.Right_hole.Lockpick") == "0")
                HandleLockpickRemoved();
            if (m_game.m_game_data.GetState("Cabin.Floo2.Artroom.Right_hole.Gun") == "0")
                HandleGunRemoved();
            if (m_game.m_game_data.GetState("Cabin.Floo2.Artroom.Right_hole.Bullet") == "0")
                HandleBulletRemoved();

            if (m_game.m_game_data.GetState("Cabin.Floo2.Artroom.Note") == "0")
                HandleNoteRemoved();
        }
        public override void Reset()
        {
            base.Reset();

            // Cursor, cursor updates, inventory and input are all turned back on each time this
            // view is reset.
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
            m_game.m_input_enabled = true;
        }

        void HandleRightHole()
        {
            // This acts only when the state is already "1", so whatever raises the event must set
            // the state first. Setup also calls it, so a reload restores the open hole.
            if (m_game.m_game_data.GetState("Cabin.Floor2.Artroom.Right_hole") == "1")
            {
                // Switches off every right-wall zoom, leaving the back door at index 0 alone, so
                // the hole trigger at index 7 is the only one active on that side.
                m_triggers[1].m_enabled = false;
                m_triggers[2].m_enabled = false;
                m_triggers[3].m_enabled = false;
                m_triggers[4].m_enabled = false;
                m_triggers[5].m_enabled = false;
                m_triggers[6].m_enabled = false;            

                m_triggers[2].m_enabled = false;
                m_triggers[7].m_enabled = true;

                // The hole image goes on first, then the three items at fixed positions inside it,
                // each at its texture's own size; the item ids are kept for later removal.
                m_SBS.AddRightLayerImage(m_right_hole, new Rectangle(553, 480, m_right_hole.Width, m_right_hole.Height));
                m_lockpick_id = m_SBS.AddRightLayerImage(m_right_hole_lockpick, new Rectangle(576, 698, m_right_hole_lockpick.Width, m_right_hole_lockpick.Height));
                m_gun_id = m_SBS.AddRightLayerImage(m_right_hole_gun, new Rectangle(624, 698, m_right_hole_gun.Width, m_right_hole_gun.Height));
                m_bullet_id = m_SBS.AddRightLayerImage(m_right_hole_bullet, new Rectangle(635, 707, m_right_hole_bullet.Width, m_right_hole_bullet.Height));
            }
        }
        void HandleLockpickRemoved()
        {
            // Called both from Setup when the saved state is "0" and from the matching event.
            m_SBS.RemoveRightLayerImage(m_lockpick_id);
            m_lockpick_id = -1;
        }
        void HandleGunRemoved()
        {
            m_SBS.RemoveRightLayerImage(m_gun_id);
            m_gun_id = -1;
        }
        void HandleBulletRemoved()
        {
            m_SBS.RemoveRightLayerImage(m_bullet_id);
            m_bullet_id = -1;
        }
        void HandleNoteRemoved()
        {
            // Saves the removal so that Setup hides the note again the next time the view is
            // built.
            m_game.m_game_data.SetState("Cabin.Floo2.Artroom.Note", "0");
            m_SBS.RemoveLeftLayerImage(0);
            // Index 8 is the note trigger; disabling it stops the page from being offered twice.
            m_triggers[8].m_enabled = false;
        }
        public override void HandleEvent(string s_event)
        {
            switch(s_event)
            {
                case "DiaryPage10":
                    // This only offers the page; the view removes it when PickupDiaryPage10
                    // arrives.
                    m_game.m_inventory.AskPickup(s_event);
                    break;
                case "PickupDiaryPage10":
                    HandleNoteRemoved();
                    break;
                // leave room
                case "Floor2.Artroom.onBackDoor":
                    // Music fades before the move to the hallway's View_2.
                    m_game.FadeOutMusic();
                    m_game.ChangeArea("Cabin.Floor2.Hallway", "View_2", true, new Vector2(0.05f, -1.533296f));                   
                    break;
                // The item event names below match the state keys that Setup checks.
                case "Cabin.Floor2.Artroom.Right_hole":
                    HandleRightHole();
                    break;
                case "Cabin.Floo2.Artroom.Right_hole.Lockpick":
                    HandleLockpickRemoved();
                    break;
                case "Cabin.Floo2.Artroom.Right_hole.Gun":
                    HandleGunRemoved();
                    break;
                case "Cabin.Floo2.Artroom.Right_hole.Bullet":
                    HandleBulletRemoved();
                    break;                    
            }
            // Every event, matched or not, also goes to the base handler.
            base.HandleEvent(s_event);
        }
        /// <summary>
        /// No use events are handled here; items used on this view go straight to the base handler.
        /// </summary>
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
            base.Draw(SB);
        }
    }
}
