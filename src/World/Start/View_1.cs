/*
 * Builds the Start skybox view, whose overlays and door triggers depend on the saved
 * Start.DoorState. The constructor sets the six faces and lays barricade images over the front and
 * right faces. Setup adds four cursor triggers in a fixed order (front door, left door, right
 * door, back ladder) and then applies the door state, which addresses those triggers by position.
 * Reset plays music and enters either the tutorial question or the normal scene state. HandleEvent
 * turns front and right door events into area changes.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using PELSARACore;

namespace Game.World.Start
{    
    internal class View_1 : SkyboxView
    {
        /// <summary>
        /// Plain textures go on the skybox faces. The _barricaded ones are drawn as layer images at
        /// fixed positions.
        /// </summary>
        private Texture2D m_front;
        private Texture2D m_front_barricaded;
        private Texture2D m_back;
        private Texture2D m_left;
        private Texture2D m_left_barricaded;
        private Texture2D m_right;
        private Texture2D m_right_barricaded;
        private Texture2D m_up;
        private Texture2D m_down;

        /// <summary>
        /// Set by door states "1" and "2"; while it is true, Update keeps turning the skybox's
        /// north direction.
        /// </summary>
        private bool m_compass_broken;

        public View_1(Game game, Area room)
            : base(game, room, 1024)
        {
            m_name = "View_1";

            // Textures
            m_front = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/" + "front");
            m_front_barricaded = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/" + "front_barricaded");
            // The front barricade becomes front layer image 0, which door state "2" removes.
            m_SBS.AddFrontLayerImage(m_front_barricaded, new Rectangle(379, 452, m_front_barricaded.Width, m_front_barricaded.Height));
            m_back = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/" + "back");
            m_left = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/" + "left");
            // Loaded here but added to the left face only by HandleDoorState.
            m_left_barricaded = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/" + "left_barricaded");
            m_right = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/" + "right");
            m_right_barricaded = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/" + "right_barricaded");
            // The right barricade becomes right layer image 0, which door state "1" removes.
            m_SBS.AddRightLayerImage(m_right_barricaded, new Rectangle(106, 416, m_right_barricaded.Width, m_right_barricaded.Height));
            m_up = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/" + "up");
            m_down = m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/" + "down");
            m_SBS.SetFrontTexture(m_front);
            m_SBS.SetBackTexture(m_back);
            m_SBS.SetLeftTexture(m_left);
            m_SBS.SetRightTexture(m_right);
            m_SBS.SetUpTexture(m_up);
            m_SBS.SetDownTexture(m_down);

            m_scenes.Add(m_SBS);
        }

        public override void Clear()
        {
            // Textures
            m_front = null;
            m_front_barricaded = null;
            m_back = null;
            m_left = null;
            m_left_barricaded = null;
            m_right = null;
            m_right_barricaded = null;
            m_up = null;
            m_down = null;

            base.Clear();
        }

        public override void Setup()
        {
            SkyBoxCursorTrigger trigger = null;

            trigger = new SkyBoxCursorTrigger(m_game, m_room.m_CL,
                                              m_room.m_content_path + "View_1/Collision/front_door_collision", "Start.onFrontDoor", Trigger.TRIGGER_TYPE.USE);
            // The front door starts disabled and only door state "2" enables it; its event is
            // handled in HandleEvent.
            trigger.m_enabled = false;
            m_SBS.AddFrontTrigger(trigger);
            m_triggers.Add(trigger);

            // left
            ViewTrigger vTrigger = new ViewTrigger(m_game, this, m_room.GetView("Logo"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vTrigger.m_sound = m_game.m_door_open;
            vTrigger.m_sound_vol = 0.2f;
            // The left door leads to the Logo view with a door sound at 0.2 volume. It is enabled
            // by default, and both door states disable it.
            trigger = new SkyBoxCursorTrigger(m_game, m_room.m_CL,
                                              m_room.m_content_path + "View_1/Collision/left_door_collision", vTrigger, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddLeftTrigger(trigger);
            m_triggers.Add(trigger);

            // right
            trigger = new SkyBoxCursorTrigger(m_game, m_room.m_CL,
                                              m_room.m_content_path + "View_1/Collision/right_door_collision", "Start.onRightDoor", Trigger.TRIGGER_TYPE.USE);
            // The right door starts disabled; door state "1" enables it, and its event changes the
            // area to River.
            trigger.m_enabled = false;
            m_SBS.AddRightTrigger(trigger);
            m_triggers.Add(trigger);

            // dir triggers
            vTrigger = new ViewTrigger(m_game, this, m_room.GetView("Back_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // The back ladder zooms to Back_zoom, and no door state touches it.
            trigger = new SkyBoxCursorTrigger(m_game, m_room.m_CL,
                                              m_room.m_content_path + "View_1/Collision/back_ladder_collision", vTrigger, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddBackTrigger(trigger);
            m_triggers.Add(trigger);

            // Must run after all four triggers are added, because HandleDoorState addresses them
            // as m_triggers[0] to m_triggers[2].
            HandleDoorState();
        }

        public override void Reset()
        {
            base.Reset();


            // Music starts on every reset, before either branch below.
            m_game.PlayMusic(m_game.m_music5);

            // While AskTutorial is "1", the game enters ASK_TUTORIAL with the HUD in BACK state,
            // faded in from zero alpha. The method then returns before the save flag below is
            // touched.
            if (m_game.m_game_data.GetState("AskTutorial") == "1")
            {
                // m_input_enabled is set false and then true here; the later value is the one that
                // stays.
                m_game.m_input_enabled = false;
                m_game.m_show_cursor = true;
                m_game.m_inventory_enabled = false;
                m_game.m_input_enabled = true;
                m_game.m_game_menu_enabled = true;

                m_game.m_state = Game.GAME_STATE.ASK_TUTORIAL;
                m_game.m_tutorial_state = Game.TUTORIAL_STATE.MOVE_CURSOR;
                m_game.m_hud.m_state = HUD.HUD_STATE.BACK;
                m_game.m_hud.ClearAlpha();
                m_game.m_hud.FadeIn();
                return;
            }
            else
            {
                m_game.m_show_cursor = true;
                m_game.m_update_cursor = true;
                m_game.m_inventory_enabled = true;
                m_game.m_game_menu_enabled = true;
                m_game.m_state = Game.GAME_STATE.SCENE;

                // The HUD state is set to NONE only while the tutorial is in a state other than
                // NONE, WAIT_FOR_PICKUP, WAIT_FOR_COMPASS or INVENTORY. In those four it is left
                // as it was.
                if (m_game.m_tutorial_state != Game.TUTORIAL_STATE.NONE && m_game.m_tutorial_state != Game.TUTORIAL_STATE.WAIT_FOR_PICKUP && m_game.m_tutorial_state != Game.TUTORIAL_STATE.WAIT_FOR_COMPASS && m_game.m_tutorial_state != Game.TUTORIAL_STATE.INVENTORY)
                {
                    m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                }

                m_game.m_hud.FadeIn();
            }

            // Saving is disabled whenever Start.DoorState holds any non-empty value, such as the
            // "2" the River cutscene stores.
            m_game.m_game_menu.m_save_disabled = false;
            if (m_game.m_game_data.GetState("Start.DoorState") != "")
            {
                m_game.m_game_menu.m_save_disabled = true;
            }
        }

        /// <summary>
        /// State "1" barricades the left face, drops the right barricade, disables the left door
        /// and enables the right door. State "2" barricades the left face, drops the front
        /// barricade, disables the left and right doors and enables the front door. Any other value
        /// changes nothing.
        /// </summary>
        private void HandleDoorState()
        {
            switch (m_game.m_game_data.GetState("Start.DoorState"))
            {
                case "1":
                    m_compass_broken = true;
                    m_SBS.AddLeftLayerImage(m_left_barricaded, new Rectangle(685, 421, m_left_barricaded.Width, m_left_barricaded.Height));
                    m_SBS.RemoveRightLayerImage(0);
                    // Indices follow Setup's order: 0 is the front door, 1 the left door and 2 the
                    // right door.
                    m_triggers[1].m_enabled = false;
                    m_triggers[2].m_enabled = true;
                    break;
                case "2":
                    m_compass_broken = true;
                    m_SBS.AddLeftLayerImage(m_left_barricaded, new Rectangle(685, 421, m_left_barricaded.Width, m_left_barricaded.Height));
                    m_SBS.RemoveFrontLayerImage(0);
                    m_triggers[1].m_enabled = false;
                    m_triggers[2].m_enabled = false;
                    m_triggers[0].m_enabled = true;
                    break;
            }
        }

        public override void HandleEvent(string s_event)
        {
            // Door events change the area before the base handler also receives the event.
            switch (s_event)
            {
                case "Start.onFrontDoor":
                    m_game.FadeOutMusic();
                    // The front door leads to White's View_1 and passes true. The River cutscene
                    // passes false when it changes back to Start.
                    m_game.ChangeArea("White", "View_1", true);
                    break;

                case "Start.onRightDoor":
                    m_game.FadeOutMusic();
                    m_game.ChangeArea("River", "View_1", true);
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

            if (m_compass_broken)
            {
                // Adds 2 for each elapsed second without wrapping, so the value keeps growing
                // while the view updates.
                m_SBS.m_north_dir += (float)elapsed.TotalSeconds * 2;
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
