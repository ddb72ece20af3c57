/*
 * Drives the upstairs hallway skybox view: six face textures, cursor triggers for zooms and
 * actions, and the events that open the box, lay the plank, cross by balancing, save or go
 * downstairs. Setup registers triggers in a fixed order, and later code enables, disables and
 * activates them by list index. Setup also replays saved states so the box, plank and note match
 * earlier progress. When ShowLisey is "1", using the stairs starts a scripted sequence instead of
 * going down. Update eases the camera toward a fixed matrix, fades a series of lines in and out,
 * then offers a two-way choice whose answer turns the camera back and hands control back to the
 * player.
 */
#define NOT_DEBUG

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using PELSARACore;

namespace Game.World.Cabin.Floor2.Hallway
{
    class View_1 : SkyboxView
    {
        /// <summary>
        /// Phases of the caption shown during the Lisey sequence. WAIT shows nothing and lasts
        /// until the first camera turn finishes.
        /// </summary>
        enum TEXT_STATE
        {
            WAIT = 0,
            FADE_IN,
            SHOW,
            FADE_OUT
        }

        private SoundEffect m_open_sound = null;
        private SoundEffect m_flash_sound = null;
        private Texture2D m_plank = null;
        private Texture2D m_lisey = null;
        /// <summary>
        /// Lets the save recommendation appear at most once per instance of this view. After that,
        /// the balance question is shown directly.
        /// </summary>
        private bool m_ask_save = true;
        /// <summary>
        /// Handle returned when the note is layered onto the left face, kept so HandleNoteRemoved
        /// can take that layer off again.
        /// </summary>
        private int m_note_id = -1;
        private AlphaAnimation m_lisey_anim = null;
        private bool m_show_lisey = false;
        private bool m_hide_lisey = false;
        /// <summary>
        /// Camera matrix saved when the sequence starts, so that a choice can turn the view back to
        /// where the player was looking.
        /// </summary>
        private Matrix m_camera_view = Matrix.Identity;
        private Matrix m_look_at_start = Matrix.Identity;
        private Matrix m_look_at_goal = Matrix.Identity;
        /// <summary>
        /// Interpolation parameter from 0 to 1 between m_look_at_start and m_look_at_goal. It is
        /// reset to 0 each time a goal is reached.
        /// </summary>
        private float m_look_at_delta = 0.0f;
        private Matrix m_look_at_lisey = Matrix.Identity;
        private float m_look_at_delta_speed = 0.5f;
        /// <summary>
        /// True during a turn toward the figure or back from it. Those turns use the faster easing
        /// in Update, while later drifts around the goal use m_look_at_delta_speed.
        /// </summary>
        private bool m_first_look = true;
        private float m_text_alpha = 0.0f;
        private TimeSpan m_text_timer = new TimeSpan(0);
        private string m_text = "";
        private int m_text_index = 0;
        private TEXT_STATE m_text_state = TEXT_STATE.WAIT;

        public View_1(Game game, Area room) : base(game,room,1280)
        {
            m_name = "View_1";

            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "back"));

            m_lisey = m_room.m_CL.LoadTexture(m_room.m_content_path + "back_lisey");
            // This texture is only drawn through the animation, which Update plays and then
            // removes from the back face.
            m_lisey_anim = new AlphaAnimation(m_game, 25, true, m_lisey);

            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "left"));
            // The note is a separate layer so it can be removed once its state says it was taken.
            m_note_id = m_SBS.AddLeftLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "left_note"), new Rectangle(409, 763, 48, 12));
            // The plank is loaded now but only layered onto the left face when HandlePlank runs.
            m_plank = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_plank");

            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "right"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "up"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "down"));
            m_scenes.Add(m_SBS);
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.FRONT);

            m_open_sound = m_room.m_CL.LoadSound("World/Outside/Sound/gnissel");
            m_flash_sound = m_room.m_CL.LoadSound("Sound/flash");

            // Fixed camera view matrix that the sequence turns toward and drifts around.
            m_look_at_lisey.M11 = -0.9941422f; m_look_at_lisey.M12 = 0.03064664f; m_look_at_lisey.M13 = -0.1036437f; m_look_at_lisey.M14 = 0.0f;
            m_look_at_lisey.M21 = 0.0f; m_look_at_lisey.M22 = 0.9589558f; m_look_at_lisey.M23 = 0.2835557f; m_look_at_lisey.M24 = 0.0f;
            m_look_at_lisey.M31 = 0.1080798f; m_look_at_lisey.M32 = 0.2818947f; m_look_at_lisey.M33 = -0.9533384f; m_look_at_lisey.M34 = 0.0f;
            m_look_at_lisey.M41 = 0.0f; m_look_at_lisey.M42 = 0.0f; m_look_at_lisey.M43 = 0.0f; m_look_at_lisey.M44 = 1.0f;
        }

        public override void Clear()
        {
            // Drops the loaded assets and clears the animation before the base view clears its own
            // data.
            m_flash_sound = null;
            m_open_sound = null;
            m_plank = null;
            m_lisey = null;
            if (m_lisey_anim != null)
            {
                m_lisey_anim.Clear();
                m_lisey_anim = null;
            }
            base.Clear();
        }

        public override void Setup()
        {
            // The order of the Adds below sets the indices that HandleBoxOpen, HandlePlank,
            // HandleEvent and HandleUseEvent use: stairs, right zoom, front zoom, open-box
            // question, hole zoom, balance question, balance view, box-open view. Inserting or
            // reordering a trigger shifts them all.
            SkyBoxCursorTrigger SBCT = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back", "Floor2.Hallway.onStairs", Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(SBCT);
            m_triggers.Add(SBCT);

            ViewTrigger VT = new ViewTrigger(m_game, this, m_room.GetView("Right_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            SBCT = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/right", VT, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddRightTrigger(SBCT);
            m_triggers.Add(SBCT);

            VT = new ViewTrigger(m_game, this, m_room.GetView("Front_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            SBCT = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/front", VT, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddFrontTrigger(SBCT);
            m_triggers.Add(SBCT);

            // Shares the front collision area with the zoom trigger above. It starts disabled, and
            // HandleBoxOpen swaps which of the two is live.
            SBCT = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/front", "Floor2.Hallway.View_1.AskOpenBox", Trigger.TRIGGER_TYPE.USE);
            SBCT.m_enabled = false;
            m_SBS.AddFrontTrigger(SBCT);
            m_triggers.Add(SBCT);

            VT = new ViewTrigger(m_game, this, m_room.GetView("Left_hole"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            SBCT = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_hole", VT, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddLeftTrigger(SBCT);
            m_triggers.Add(SBCT);

            // Shares the hole's collision area with the zoom trigger, and HandlePlank swaps
            // between them in the same way.
            SBCT = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_hole", "Floor2.Hallway.View_1.AskBalance", Trigger.TRIGGER_TYPE.USE);
            SBCT.m_enabled = false;
            m_SBS.AddLeftTrigger(SBCT);
            m_triggers.Add(SBCT);

            // This trigger and the next are not attached to any skybox face. They only run when
            // the onBalance or onOpenBox event activates them.
            VT = new ViewTrigger(m_game, this, m_room.GetView("BalanceSequence"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            VT.m_fade_to_black_speed = 1.0f;
            VT.m_event = "Hallway.View_1.onBalance";
            m_triggers.Add(VT);

            VT = new ViewTrigger(m_game, this, m_room.GetView("Front_box_open"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            VT.m_fade_to_black_speed = 1.0f;
            VT.m_sound = m_open_sound;
            VT.m_sound_pitch = -1.0f;
            m_triggers.Add(VT);

            // Replays stored progress on entry so the triggers and layers match a loaded game. The
            // handlers write the same state again, which leaves it unchanged.
            if (m_game.m_game_data.GetState("Cabin.Floor2.Hallway.BoxOpen") == "1")
            {
                HandleBoxOpen();
            }
            if (m_game.m_game_data.GetState("Cabin.Floor2.Hallway.Left_hole.Plank") == "1")
            {
                HandlePlank();
            }
            if (m_game.m_game_data.GetState("Cabin.Floor2.Hallway.View_2.Note") == "0")
            {
                HandleNoteRemoved();
            }
        }

        public override void Reset()
        {
            base.Reset();
            // The Lisey sequence turns the cursor, inventory and input off, so entering the view
            // turns them back on.
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;

            m_game.m_input_enabled = true;
        }

        private void HandleBoxOpen()
        {
            // Writing the state here lets the same method both record the change when the event
            // arrives and restore it from saved data in Setup.
            m_game.m_game_data.SetState("Cabin.Floor2.Hallway.BoxOpen", "1");
            // Turns off the zoom on the front and turns on the open-box question over the same
            // area.
            m_triggers[2].m_enabled = false;
            m_triggers[3].m_enabled = true;
        }

        private void HandlePlank()
        {
            m_game.m_game_data.SetState("Cabin.Floor2.Hallway.Left_hole.Plank", "1");
            // Layers the plank onto the left face. Trigger 4, the zoom into the hole, is disabled
            // and trigger 5, the balance question, is enabled.
            m_SBS.AddLeftLayerImage(m_plank, new Rectangle(480, 763, m_plank.Width, m_plank.Height));
            m_triggers[4].m_enabled = false;
            m_triggers[5].m_enabled = true;
        }

        private void HandleNoteRemoved()
        {
            m_SBS.RemoveLeftLayerImage(m_note_id);
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Floor2.Hallway.View_1.AskOpenBox":
                    m_game.m_hud.ShowAsk("", "OPEN", "CANCEL", "Floor2.Hallway.View_1.onOpenBox", "", m_use_text_fade);
                    break;
                case "Floor2.Hallway.View_1.onOpenBox":
                    m_game.ActivateTrigger(m_triggers[7]);
                    break;
                case "Floor2.Hallway.View_1.AskBalance":
                    // The save prompt appears only when m_game_data_found is false and it has not
                    // been shown yet. Clearing m_ask_save first means the next use of the hole
                    // asks to balance.
                    if ((m_game.m_game_data_found == false) && (m_ask_save == true))
                    {
                        m_ask_save = false;
                        m_game.m_hud.ShowAsk("It is recommended you save your progress.", "SAVE", "CANCEL", "Floor2.Hallway.View_1.onSave", "", true);
                    }
                    else
                    {
                        m_game.m_hud.ShowAsk("", "BALANCE", "CANCEL", "Floor2.Hallway.View_1.onBalance", "", m_use_text_fade);
                    }
                    break;
                case "Floor2.Hallway.View_1.onSave":
                    // Stops vibration, opens the game menu on the save entry and pauses through
                    // this view's own event path, which reaches the base handler, before starting
                    // the save.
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
                case "Floor2.Hallway.View_1.onBalance":
                    m_game.ActivateTrigger(m_triggers[6]);
                    break;
                case "Floor2.Hallway.ChooseLisey":
                    // Only this choice sets SaveLisey. Both choices set ShowLisey to "0", so the
                    // stairs lead downstairs from then on.
                    m_game.m_game_data.SetState("Game.SaveLisey", "1");
                    m_game.m_game_data.SetState("Cabin.Floor2.Hallway.ShowLisey", "0");
                    m_game.PlaySound(m_flash_sound);
                    m_game.PlayMusic(m_game.m_music1);
                    m_hide_lisey = true;
                    // Plays the animation forward again; Update removes it from the back face once
                    // it has stopped.
                    m_lisey_anim.m_reverse = false;
                    m_lisey_anim.Play();
                    m_look_at_delta = 0.0f;
                    // Starts a fresh turn from the current camera back to the view saved when the
                    // sequence began. m_first_look makes Update use the fast easing.
                    m_look_at_start = m_SBS.m_camera.m_view_matrix;
                    m_look_at_goal = m_camera_view;
                    m_first_look = true;
                    // Fades out any caption. Since the index is already 5 after the choice, no
                    // further line follows.
                    m_text_state = TEXT_STATE.FADE_OUT;
                    // Cursor, inventory and input stay off until Update finishes the turn back and
                    // restores them.
                    m_game.m_show_cursor = false;
                    m_game.m_inventory_enabled = false;
                    m_game.m_input_enabled = false;
                    break;
                case "Floor2.Hallway.ChooseEmily":
                    m_game.m_game_data.SetState("Cabin.Floor2.Hallway.ShowLisey", "0");
                    m_game.PlaySound(m_flash_sound);
                    m_game.PlayMusic(m_game.m_music1);
                    m_hide_lisey = true;
                    m_lisey_anim.m_reverse = false;
                    m_lisey_anim.Play();
                    m_look_at_delta = 0.0f;
                    m_look_at_start = m_SBS.m_camera.m_view_matrix;
                    m_look_at_goal = m_camera_view;
                    m_first_look = true;
                    m_text_state = TEXT_STATE.FADE_OUT;
                    m_game.m_show_cursor = false;
                    m_game.m_inventory_enabled = false;
                    m_game.m_input_enabled = false;
                    break;
                case "Floor2.Hallway.onStairs":
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Hallway.ShowLisey") == "1")
                    {
                        // end of game!!!
                        m_game.PlaySound(m_flash_sound, 1.0f);
                        m_game.PlayMusic(m_game.m_music4);
                        m_game.FadeInMusic();

                        // Sets up the sequence: the HUD is hidden, input is off, and the animation
                        // is added to the back face. The current camera is saved for the later
                        // turn back, and the first turn heads for the fixed matrix with no caption
                        // yet.
                        m_show_lisey = true;
                        m_hide_lisey = false;
                        m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                        m_game.m_show_cursor = false;
                        m_game.m_inventory_enabled = false;

                        m_game.m_input_enabled = false;

                        m_SBS.AddBackLayerAnimation(m_lisey_anim, Animation2D.LOOP_TYPE.NO_LOOP, null);

                        m_camera_view = m_SBS.m_camera.m_view_matrix;
                        m_look_at_start = m_SBS.m_camera.m_view_matrix;
                        m_look_at_goal = m_look_at_lisey;
                        m_look_at_delta = 0.0f;
                        m_first_look = true;

                        m_text_state = TEXT_STATE.WAIT;
                        m_text = "";
                        m_text_alpha = 0.0f;
                        // Leaves the switch, so the go-downstairs question below is skipped, but
                        // base.HandleEvent after the switch still runs.
                        break;
                    }
                    m_game.m_hud.ShowAsk("", "GO DOWNSTAIRS", "CANCEL", "Floor2.Hallway.onGoDown", "", false);
                    break;
                case "Floor2.Hallway.onGoDown":
                    m_game.FadeOutMusic();
                    // Moves to the first-floor room's View_1, passing a vector of zero and Pi to
                    // ChangeArea.
                    m_game.ChangeArea("Cabin.Floor1.Room1", "View_1", false, new Vector2(0.0f, MathHelper.Pi));
                    break;
                case "Cabin.Floor2.Hallway.BoxOpen":
                    HandleBoxOpen();
                    break;
                case "Cabin.Floor2.Hallway.Left_hole.Plank":
                    HandlePlank();
                    break;
                case "Cabin.Floor2.Hallway.View_2.Note":
                    HandleNoteRemoved();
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
                case "Plank":
                    // The plank remark is only shown while the cursor is over trigger 4, the zoom
                    // into the hole; anywhere else the base view handles the item.
                    if(m_game.m_over_trigger == m_triggers[4])
                    {
                        m_game.m_hud.ShowText("I wonder if this plank will reach to the other side of this hole ... ?", false);
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // Vibration is set to zero on every frame this view updates.
            GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
            if (m_show_lisey == true)
            {
                if (m_hide_lisey == true)
                {
                    // While hiding, the animation is removed from the back face once it reports
                    // stopped.
                    if (m_lisey_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_SBS.RemoveBackLayerAnimation(0);
                    }
                }
                if (m_first_look == true)
                {
                    // Eases toward 1 with a step proportional to the distance left. The +0.015
                    // keeps the step positive at the goal so it is reached. Example at 60 fps:
                    // from 0 the step is about 0.034, and at 0.99 it is about 0.0008. Overall
                    // delta follows 1.015·(1−e^(−2t)), reaching 1 after about 2.1 s.
                    m_look_at_delta += (float)elapsed.TotalSeconds * 2.0f * (1.0f - m_look_at_delta + 0.015f);
                }
                else
                {
                    // Slower drift: at speed 0.5, delta follows 2·(1−e^(−0.25t)) and reaches 1
                    // after about 2.8 s. At 60 fps the step is about 0.0083 from 0.
                    m_look_at_delta += (float)elapsed.TotalSeconds * m_look_at_delta_speed * (1.0f - (m_look_at_delta * 0.5f));
                }
                if (m_look_at_delta >= 1.0f)
                {
                    if (m_first_look == true)
                    {
                        m_first_look = false;
                        // The first line starts only after the turn toward the figure, not after
                        // the turn back.
                        if (m_hide_lisey == false)
                        {
                            m_text_alpha = 0.0f;
                            m_text_state = TEXT_STATE.FADE_IN;
                            m_text = "Lisey: Hi, Daddy!";
                            m_text_index = 0;
                            m_text_timer = new TimeSpan(0, 0, 4);
                        }
                    }
                    // Finishing a turn while hiding ends the sequence. The figure is removed, the
                    // HUD fades in with this view's state, and control returns.
                    if (m_hide_lisey == true)
                    {
                        m_show_lisey = false;
                        m_SBS.RemoveBackLayerAnimation(0);
                        m_game.m_hud.m_state = m_hud_state;
                        m_game.m_hud.FadeIn();
                        m_game.m_show_cursor = true;
                        m_game.m_inventory_enabled = true;
                        m_game.m_input_enabled = true;
                    }
                    m_look_at_delta = 0.0f;
                    m_look_at_start = m_SBS.m_camera.m_view_matrix;
                    // Each new goal is the fixed matrix turned by small random X and Y rotations:
                    // random values from -10 to 10 give up to ±0.01 radians. This keeps the camera
                    // drifting slightly.
                    float rot_x = (float)m_game.GetRandom(-10, 10) * 0.001f;
                    Matrix mat_x = Matrix.CreateRotationX(rot_x);
                    float rot_y = (float)m_game.GetRandom(-10, 10) * 0.001f;
                    Matrix mat_y = Matrix.CreateRotationY(rot_y);
                    m_look_at_goal = m_look_at_lisey;
                    m_look_at_goal *= mat_x;
                    m_look_at_goal *= mat_y;
                }

                // Matrix.Lerp blends each element linearly between start and goal; it does not
                // rotate.
                m_SBS.m_camera.m_view_matrix = Matrix.Lerp(m_look_at_start, m_look_at_goal, m_look_at_delta);
                switch (m_text_state)
                {
                    case TEXT_STATE.FADE_IN:
                        // A fade takes about one second, since alpha moves by the elapsed seconds.
                        m_text_alpha += (float)elapsed.TotalSeconds;
                        if (m_text_alpha >= 1.0f)
                        {
                            m_text_alpha = 1.0f;
                            m_text_state = TEXT_STATE.SHOW;
                        }
                        break;
                    case TEXT_STATE.SHOW:
                        // Line durations are 4, 3, 5, 4 and 4 seconds for indices 0 to 4.
                        m_text_timer -= elapsed;
                        if (m_text_timer.TotalSeconds < 0.0)
                        {
                            m_text_state = TEXT_STATE.FADE_OUT;
                        }
                        break;
                    case TEXT_STATE.FADE_OUT:
                        m_text_alpha -= (float)elapsed.TotalSeconds;
                        if (m_text_alpha <= 0.0f)
                        {
                            m_text_alpha = 0.0f;
                            switch (m_text_index)
                            {
                                case 0:
                                    m_text_index = 1;
                                    m_text_timer = new TimeSpan(0, 0, 3);
                                    m_text = "Tell me ...";
                                    break;
                                case 1:
                                    m_text_index = 2;
                                    m_text_timer = new TimeSpan(0, 0, 5);
                                    m_text = "... if you could only save one of us ...";
                                    break;
                                case 2:
                                    m_text_index = 3;
                                    m_text_timer = new TimeSpan(0, 0, 4);
                                    m_text = "... which one would it be?";
                                    break;
                                case 3:
                                    m_text_index = 4;
                                    m_text_timer = new TimeSpan(0, 0, 4);
                                    m_text = "You can only pick one, daddy!";
                                    break;
                                case 4:
                                    m_text_index = 5;
                                    // After the fifth line, input is re-enabled so the player can
                                    // answer. The index becomes 5, so the state stays in FADE_OUT
                                    // with alpha at 0 and no further line starts.
                                    m_game.m_input_enabled = true;
                                    m_game.m_hud.ShowAsk("", "Lisey", "Emily", "Floor2.Hallway.ChooseLisey", "Floor2.Hallway.ChooseEmily", true);
                                    break;
                                default:
                                    break;
                            }
                            if (m_text_index <= 4)
                            {
                                m_text_state = TEXT_STATE.FADE_IN;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
            if (m_show_lisey == true)
            {
                // Centres the line across the view width and places it two line heights above the
                // bottom of TS_AREA. The colour is scaled by alpha so the text fades.
                Vector2 size = m_game.m_hud.m_font2.MeasureString(m_text);
                Vector2 pos = new Vector2((Game.VIEW_RECT.Width - size.X) / 2.0f, Game.TS_AREA.Bottom - (size.Y * 2.0f));
                m_game.m_hud.DrawText3(SB, m_text, pos, Color.White * m_text_alpha);
            }
        }
    }
}
