/*
 * Runs a skybox room view where the player can pick up a screwdriver and a diary note, enter a
 * hole once the shelf has moved, open a locked briefcase and reach a bomb puzzle. Setup registers
 * cursor triggers and view transitions in a fixed order, and the rest of the class reaches them by
 * index in m_triggers, so that order must be kept. Progress lives in the game's state store under
 * Cabin.Floor1.Room4 keys. The Handle methods both write those keys and change the scene, and
 * Setup replays them for saved state.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using PELSARACore;


namespace Game.World.Cabin.Floor1.Room4
{
    class View_1 : SkyboxView
    {
        private SoundEffect m_open_sound;

        /// <summary>
        /// Overlay for the back side once the shelf has moved. It is kept loaded so
        /// HandleShelfMoved can add it at any time.
        /// </summary>
        private Texture2D m_back_open;
        /// <summary>
        /// Seconds left before the Shelf view is opened. It is nonzero only after Reset found the
        /// shelf state empty.
        /// </summary>
        private float m_shelf_timer;
        /// <summary>
        /// True until the first bomb click that could show the save prompt, so the prompt is
        /// offered at most once per instance of this view.
        /// </summary>
        private bool m_ask_save = true;

        public View_1(Game game, Area room)
            : base(game, room, 1280)
        {
            m_name = "View_1";

            // setup skybox
            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "back"));
            m_back_open = m_room.m_CL.LoadTexture(m_room.m_content_path + "back_open_small");

            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "left"));
            // The screwdriver overlay is the only left layer this class adds, and
            // HandleScrewdriverRemoved later removes it as index 0.
            m_SBS.AddLeftLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "left_sd_small"), new Rectangle(810, 929, 56, 32));

            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "right"));
            // The note overlay is the only right layer this class adds, and HandleNoteRemoved
            // later removes it as index 0.
            m_SBS.AddRightLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "right_note_small"), new Rectangle(1019, 980, 152, 76));

            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "up"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "down"));
            m_scenes.Add(m_SBS);

            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.RIGHT);

            // sound
            m_open_sound = m_room.m_CL.LoadSound("Sound/locker_open");
        }

        public override void Clear()
        {
            m_open_sound = null;
            m_back_open = null;

            base.Clear();
        }

        public override void Setup()
        {
            SkyBoxCursorTrigger c; 
            ViewTrigger vt;

            // Trigger 0 is the back hole, routed to Room4.onShelf, which shows either the blocked
            // message or the enter prompt.
            c = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_hole", "Room4.onShelf", Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddBackTrigger(c);
            m_triggers.Add(c);

            // Trigger 1 uses the same mask but starts disabled.
            c = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_hole", "Room4.onHole", Trigger.TRIGGER_TYPE.ZOOM);
            c.m_enabled = false;
            m_SBS.AddBackTrigger(c);
            m_triggers.Add(c);

            // Trigger 2 is the bomb on the right side.
            c = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_bomb", "Room4.onBomb", Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_SBS.AddRightTrigger(c);
            m_triggers.Add(c);

            // Trigger 3 is the transition to the Shelf view, fired when the Update countdown ends.
            vt = new ViewTrigger(m_game, this, m_room.GetView("Shelf"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(vt);

            // Trigger 4 is the screwdriver. Its event name is also the item id passed to
            // AskPickup.
            c = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_sd", "Screwdriver", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_SBS.AddLeftTrigger(c);
            m_triggers.Add(c);

            // Trigger 5 is the Front_lock view, used by the UNLOCK answer.
            vt = new ViewTrigger(m_game, this, m_room.GetView("Front_lock"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(vt);

            // Trigger 6 is the Briefcase_open view. It plays the locker sound with m_sound_pitch
            // set to 0.5.
            vt = new ViewTrigger(m_game, this, m_room.GetView("Briefcase_open"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_sound = m_open_sound;
            vt.m_sound_pitch = 0.5f;
            m_triggers.Add(vt);

            // Trigger 7 is the briefcase itself.
            c = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/front_briefcase", "Room4.onBriefcase", Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddFrontTrigger(c);
            m_triggers.Add(c);

            // Trigger 8 is the note, whose event is the DiaryPage05 item id.
            c = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_note", "DiaryPage05", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_SBS.AddRightTrigger(c);
            m_triggers.Add(c);

            // Trigger 9 is the BombPuzzle view, reached from Room4.onBomb.
            vt = new ViewTrigger(m_game, this, m_room.GetView("BombPuzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_triggers.Add(vt);

            // Saved progress is replayed only after all triggers exist, because the Handle methods
            // disable triggers by index. A Screwdriver or Note state of "0" means taken, and a
            // Shelf state of "1" means moved.
            if (m_game.m_game_data.GetState("Cabin.Floor1.Room4.Screwdriver") == "0")
            {
                HandleScrewdriverRemoved();
            }

            if (m_game.m_game_data.GetState("Cabin.Floor1.Room4.Shelf") == "1")
            {
                HandleShelfMoved();
            }

            if (m_game.m_game_data.GetState("Cabin.Floor1.Room4.Note") == "0")
            {
                HandleNoteRemoved();
            }
        }
        
        public override void Reset()
        {
            base.Reset();
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
            m_game.m_input_enabled = true;

            // An empty Shelf state means the shelf sequence has not run. The game is told
            // Room4.Shelf.onReset, and input is locked for 3 seconds, after which Update opens the
            // Shelf view.
            if (m_game.m_game_data.GetState("Cabin.Floor1.Room4.Shelf") == "")
            {
                m_game.HandleEvent("Room4.Shelf.onReset");
                m_shelf_timer = 3.0f;
                m_game.m_input_enabled = false;
            }
        }

        /// <summary>
        /// Each Handle method writes its state key first, so replaying it from Setup just rewrites
        /// the same value before updating the scene and triggers.
        /// </summary>
        private void HandleScrewdriverRemoved()
        {
            m_game.m_game_data.SetState("Cabin.Floor1.Room4.Screwdriver", "0");
            m_SBS.RemoveLeftLayerImage(0);
            m_triggers[4].m_enabled = false;
        }

        private void HandleShelfMoved()
        {
            m_game.m_game_data.SetState("Cabin.Floor1.Room4.Shelf", "1");
            m_SBS.AddBackLayerImage(m_back_open, new Rectangle(901, 485, m_back_open.Width, m_back_open.Height));
            m_triggers[2].m_enabled = false;
        }

        private void HandleNoteRemoved()
        {
            m_game.m_game_data.SetState("Cabin.Floor1.Room4.Note", "0");
            m_SBS.RemoveRightLayerImage(0);
            m_triggers[8].m_enabled = false;
        }

        public override void HandleEvent(String s_event)
        {
            switch (s_event)
            {

                case "Screwdriver":
                case "DiaryPage05":
                    // The matching PickupScrewdriver and PickupDiaryPage05 events are handled by
                    // the next two cases.
                    m_game.m_inventory.AskPickup(s_event);
                    break;
                case "PickupScrewdriver":
                    HandleScrewdriverRemoved();
                    break;
                case "PickupDiaryPage05":
                    HandleNoteRemoved();
                    break;
                case "Room4.onShelf":
                    if (m_game.m_game_data.GetState("Cabin.Floor1.Room4.Shelf") != "1")
                    {
                        m_game.m_hud.ShowText("The shelf is blocking the way.", true);
                    }
                    else
                    {
                        // Once the shelf has moved, the ENTER answer raises Room4.onEnterHole.
                        m_game.m_hud.ShowAsk("", "ENTER", "CANCEL", "Room4.onEnterHole", "", true);
                    }
                    break;
                case "Room4.onEnterHole":
                    // Moves to Room3's View_1, passing a Vector2 of (0, -π/2), about (0, -1.571).
                    m_game.ChangeArea("Cabin.Floor1.Room3", "View_1", false, new Vector2(0.0f, -(float)Math.PI / 2.0f));
                    break;
                case "Cabin.Floor1.Room4.ShelfMoved":
                    HandleShelfMoved();
                    break;
                case "Room4.onBriefcase":
                    // Until BriefcaseUnlocked is "1", the briefcase offers UNLOCK, which opens
                    // Front_lock. Afterwards it offers OPEN, which opens Briefcase_open.
                    if (m_game.m_game_data.GetState("Cabin.Floor1.Room4.BriefcaseUnlocked") != "1")
                    {
                        m_game.m_hud.ShowAsk("It's locked.", "UNLOCK", "CANCEL", "Room4.onUnlockBriefcase", "", false);
                    }
                    else
                    {
                        m_game.m_hud.ShowAsk("", "OPEN", "CANCEL", "Room4.onOpenBriefcase", "", false);
                    }
                    break;
                case "Room4.onUnlockBriefcase":
                    m_game.ActivateTrigger(m_triggers[5]);
                    break;
                case "Room4.onOpenBriefcase":
                    m_game.ActivateTrigger(m_triggers[6]);
                    break;

                case "Room4.onBomb":
                    // The save prompt is offered only while m_game_data_found is false and it has
                    // not been offered yet. m_ask_save is cleared before asking, so the next bomb
                    // click goes straight to trigger 9 whether the player saved or cancelled.
                    if (!m_game.m_game_data_found && m_ask_save)
                    {
                        m_ask_save = false;
                        m_game.m_hud.ShowAsk("It is recommended you save your progress.", "SAVE", "CANCEL", "Room4.View_1.onSave", "", true);
                    }
                    else
                    {
                        m_game.ActivateTrigger(m_triggers[9]);
                    }
                    break;
                case "Room4.View_1.onSave":
                    // Stops gamepad vibration, then opens the game menu on its SAVE entry. It
                    // pauses through this same HandleEvent and lets the inventory react to the
                    // menu if one exists. Only then does it start the save.
                    GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
                    
                    m_game.m_game_menu.m_selection = GameMenu.GAMEMENU_SELECTION.SAVE;
                    m_game.m_show_game_menu = true;
                    HandleEvent("Game.Pause");

                    if (m_game.m_inventory != null)
                    {
                        m_game.m_inventory.onGameMenu();
                    }

                    m_game.m_game_menu.onSave();
                    break;
            }

            // Every event, handled above or not, is also passed to the base view.
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            
            // While the shelf countdown runs, inventory and input are forced off every frame,
            // overriding anything that turns them back on. Example: starting at 3.0 with an
            // elapsed of 1/60 s, the timer reaches zero after about 180 frames. It then clamps to
            // 0 and fires trigger 3 once, since this check fails from then on.
            if (m_shelf_timer > 0.0f)
            {
                m_game.m_inventory_enabled = false;
                m_game.m_input_enabled = false;
                m_shelf_timer -= (float)elapsed.TotalSeconds;
                if (m_shelf_timer <= 0.0f)
                {
                    m_shelf_timer = 0.0f;
                    m_game.ActivateTrigger(m_triggers[3]);
                }
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
