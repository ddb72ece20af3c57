/*
 * Runs a three-by-three sliding-tile picture puzzle inside a room view: nine plate objects exist,
 * eight sit in the grid, and one slot is the gap. Clicking a plate next to the gap slides it into
 * the gap. m_plate_locations maps each slot (row * 3 + column) to the plate index it holds, or -1
 * for the gap. It is the shared state that EnablePuzzleTriggers, HandleEvent, Update,
 * CheckCompleted and Draw all read. A click arrives through HandleEvent as an onPlate event, which
 * updates the slot map at once and sets a moving state; Update then animates the plate's pixel
 * position to its target, re-enables the triggers around the new gap and checks for the solved
 * order. Progress lives in the completion key of the game data, where "1" means the tiles are
 * solved and "2" means the Plate item has also been placed in the last slot.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.World.Cabin.Floor2.Room8
{
    class PicturePuzzle : View
    {
        /// <summary>
        /// Base volume factor for the looping roll sound. The instance volume is this times the
        /// game sound setting times 0.1, so a setting of 10 gives 0.1 * 10 * 0.1 = 0.1.
        /// </summary>
        float m_sfx_vol = 0.1f;

        SoundEffect m_sfx;
        /// <summary>
        /// Looped roll sound for a sliding plate: HandleEvent starts it, Update resumes it if a
        /// pause stopped it, and Update stops it when the plate arrives.
        /// </summary>
        SoundEffectInstance m_sfx_inst;

        /// <summary>
        /// The drawer sound plays on the view trigger that leaves the puzzle; the click sound plays
        /// when the last plate is placed.
        /// </summary>
        SoundEffect m_open_sound;
        SoundEffect m_click_sound;

        /// <summary>
        /// Plate objects indexed by plate number 0..8; plate n belongs in slot n when solved.
        /// EnablePuzzleTriggers and HandleEvent also index this array by slot number when they
        /// store and read m_open_slot, so that field on m_plates[s] describes slot s, not the plate
        /// placed there.
        /// </summary>
        Plate[] m_plates = new Plate[9];
        /// <summary>
        /// Slot-to-plate map: m_plate_locations[slot] is the plate index in that slot, or -1 for
        /// the gap. It holds only zeros until the onReset event fills it, and while it has no -1
        /// entry EnablePuzzleTriggers enables nothing.
        /// </summary>
        int[] m_plate_locations = new int[9];

        /// <summary>
        /// Index into m_plates of the plate being animated; HandleEvent sets it before the move
        /// starts.
        /// </summary>
        int m_current_plate;

        /// <summary>
        /// Target X for horizontal moves or target Y for vertical moves, in pixels; m_state tells
        /// which axis it means.
        /// </summary>
        float m_next_pos;
        /// <summary>
        /// Base slide speed in pixels per second, and horizontal moves use 1.5 times this. A
        /// 246-pixel step at 600 px/s takes about 0.41 s and a 138-pixel step at 400 px/s about
        /// 0.35 s, so both directions take a similar time.
        /// </summary>
        float m_speed = 400.0f;

        /// <summary>
        /// Slot the player last clicked. The Get*Location helpers read it to find the neighbouring
        /// slot, and HandleEvent moves it to the destination slot after a successful move.
        /// </summary>
        int m_current_location = 5;

        /// <summary>
        /// The four MOVING states each animate one plate along one axis in Update, and SELECT_PLATE
        /// handles the cursor while waiting for a click; in any other state Update does nothing
        /// beyond the base view.
        /// </summary>
        enum PUZZLE_STATE
        {
            USE,
            SELECT_PLATE,
            MOVING_PLATE_LEFT,
            MOVING_PLATE_RIGHT,
            MOVING_PLATE_UP,
            MOVING_PLATE_DOWN,
            COMPLETED
        }
        PUZZLE_STATE m_state;

        Texture2D m_LS;

        /// <summary>
        /// Loads the background and the nine plate textures, places the plates in the scrambled
        /// start layout, and sets up the roll, drawer and lock sounds.
        /// </summary>
        public PicturePuzzle(Game game, Area room)
            : base(game, room)
        {
            m_name = "PicturePuzzle";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "PicturePuzzle/bg")));

            m_enable_navigator = false;

            // The HUD offers only cancel until the puzzle is solved; HandleCompleted and
            // CheckCompleted switch it to back.
            m_hud_state = HUD.HUD_STATE.CANCEL;

            m_use_text_fade = true;

            // Pixel origin of the top-left slot. Each column is 246 pixels to the right and each
            // row 138 pixels down, so slot s sits at (271 + 246 * (s % 3), 153 + 138 * (s / 3));
            // for example, slot 8 is at (763, 429).
            Vector2 pos = new Vector2(271, 153);

            // Texture file numbers are one higher than plate indexes (file 2 is plate 1). The
            // order placed here, plates 1, 6, 0 / 3, 2, 5 / 4, 7, 8, is the layout the onReset
            // event writes into m_plate_locations, except that slot 8 is left empty there.
            m_plates[1] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "PicturePuzzle/2"), pos, 1);
            pos.X += 246;
            m_plates[6] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "PicturePuzzle/7"), pos, 6);
            pos.X += 246;
            m_plates[0] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "PicturePuzzle/1"), pos, 0);
            
            pos.X = 271;
            pos.Y += 138;
            m_plates[3] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "PicturePuzzle/4"), pos, 3);
            pos.X += 246;
            m_plates[2] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "PicturePuzzle/3"), pos, 2);
            pos.X += 246;
            m_plates[5] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "PicturePuzzle/6"), pos, 5);

            pos.X = 271;
            pos.Y += 138;
            m_plates[4] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "PicturePuzzle/5"), pos, 4);
            pos.X += 246;
            m_plates[7] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "PicturePuzzle/8"), pos, 7);
            pos.X += 246;
            m_plates[8] = new Plate(m_room.m_CL.LoadTexture(m_room.m_content_path + "PicturePuzzle/9"), pos, 8);

            m_LS = m_room.m_CL.LoadTexture("HUD/LS");

            m_compass_dir = -MathHelper.PiOver2;

            m_sfx = m_room.m_CL.LoadSound("Sound/roll");
            m_sfx_inst = m_sfx.CreateInstance();
            // Looping keeps the roll going for the whole slide until Update stops it, and pitch -1
            // plays it one octave lower.
            m_sfx_inst.IsLooped = true;
            m_sfx_inst.Volume = m_sfx_vol * m_game.m_game_settings.m_sound_volume * .1f;
            m_sfx_inst.Pitch = -1;

            m_open_sound = m_room.m_CL.LoadSound("Sound/drawer");
            m_click_sound = m_room.m_CL.LoadSound("Sound/door_lock_opens");
        }

        /// <summary>
        /// Releases the sounds, disposes the one sound instance this view created, and drops the
        /// plates and slot map. After this runs, m_plates and m_plate_locations are null, so
        /// Update, Draw and HandleEvent must not be called on this view again.
        /// </summary>
        public override void Clear()
        {
            m_click_sound = null;
            m_open_sound = null;

            // The instance was made here with CreateInstance, so it is disposed here; the loaded
            // SoundEffect objects are only dereferenced.
            if (m_sfx_inst != null) { m_sfx_inst.Dispose(); m_sfx_inst = null; }
            m_sfx = null;

            for (int i = 0; i < m_plates.Length; i++)
            {
                if (m_plates[i] != null)
                {
                    m_plates[i].Clear();
                    m_plates[i] = null;
                }
            }

            m_plates = null;

            Array.Clear(m_plate_locations, 0, m_plate_locations.Length);
            m_plate_locations = null;

            m_LS = null;

            base.Clear();
        }

        /// <summary>
        /// Builds the trigger list in a fixed order that other methods index directly: 0 is the
        /// Plate use area, 1 is the completed-zoom area, 2 is the view trigger back to View_1, and
        /// 3 to 11 are the click areas for slots 0 to 8. Any trigger inserted before these would
        /// shift every hard-coded index.
        /// </summary>
        public override void Setup()
        {
            // The back trigger is disabled by Update during a slide and re-enabled in SELECT_PLATE
            // and on completion.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_fade_to_black_speed = 1.0f;
            m_back_trigger.m_camera_rotation = new Vector2(0.0375f, -1.0875f);

            CursorTrigger trigger;

            // plate
            trigger = new CursorTrigger(m_game, new Rectangle(136, 77, 504, 283), "Plate", Trigger.TRIGGER_TYPE.USE);
            // Trigger index 0: Plate use area over the board; HandleCompleted keeps it disabled.
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            // completed
            trigger = new CursorTrigger(m_game, new Rectangle(136, 77, 504, 283), "Floor2.Room8.PicturePuzzle.onCompleted", Trigger.TRIGGER_TYPE.ZOOM);
            // Trigger index 1: enabled by HandleCompleted, so clicking the solved board shows the
            // missing-piece hint.
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            // view
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_fade_to_black_speed = 0.5f;
            vt.m_sound = m_open_sound;
            vt.m_sound_pitch = -1;
            vt.m_fade_in_sound = true;
            vt.m_camera_rotation = new Vector2(0.0375f, -1.0875f);
            m_triggers.Add(vt);

            // Click areas step 123 by 69 pixels, half of the 246 by 138 plate spacing, starting at
            // (135, 76).
            Point pos = new Point(135, 76);

            # region Puzzle Plate Triggers

            // plate 0
            trigger = new CursorTrigger(m_game, new Rectangle(pos.X, pos.Y, pos.X + 124, pos.Y + 70), "Floor2.Room8.PicturePuzzle.onPlate0", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);
            pos.X += 123;

            // plate 1
            trigger = new CursorTrigger(m_game, new Rectangle(pos.X, pos.Y, pos.X + 124, pos.Y + 70), "Floor2.Room8.PicturePuzzle.onPlate1", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);
            pos.X += 123;

            // plate 2
            trigger = new CursorTrigger(m_game, new Rectangle(pos.X, pos.Y, pos.X + 124, pos.Y + 70), "Floor2.Room8.PicturePuzzle.onPlate2", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);
            pos.X = 135;
            pos.Y += 69;

            // plate 3
            trigger = new CursorTrigger(m_game, new Rectangle(pos.X, pos.Y, pos.X + 124, pos.Y + 70), "Floor2.Room8.PicturePuzzle.onPlate3", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);
            pos.X += 123;

            // plate 4
            trigger = new CursorTrigger(m_game, new Rectangle(pos.X, pos.Y, pos.X + 124, pos.Y + 70), "Floor2.Room8.PicturePuzzle.onPlate4", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);
            pos.X += 123;

            // plate 5
            trigger = new CursorTrigger(m_game, new Rectangle(pos.X, pos.Y, pos.X + 124, pos.Y + 70), "Floor2.Room8.PicturePuzzle.onPlate5", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);
            pos.X = 135;
            pos.Y += 69;

            // plate 6
            trigger = new CursorTrigger(m_game, new Rectangle(pos.X, pos.Y, pos.X + 124, pos.Y + 70), "Floor2.Room8.PicturePuzzle.onPlate6", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);
            pos.X += 123;

            // plate 7
            trigger = new CursorTrigger(m_game, new Rectangle(pos.X, pos.Y, pos.X + 124, pos.Y + 70), "Floor2.Room8.PicturePuzzle.onPlate7", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);
            pos.X += 123;

            // plate 8
            trigger = new CursorTrigger(m_game, new Rectangle(pos.X, pos.Y, pos.X + 124, pos.Y + 70), "Floor2.Room8.PicturePuzzle.onPlate8", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            # endregion Puzzle Plate Triggers

            // A save where the tiles were solved but the plate was not yet placed restores the
            // completed HUD and zoom trigger. A value of "2" skips this branch.
            if (m_game.m_game_data.GetState("Cabin.Floor2.Room8.PicturePuzzle.Completed") == "1")
            {
                HandleCompleted();
            }
        }

        /// <summary>
        /// Turns off every trigger from index 3 onward, which covers the nine slot triggers;
        /// triggers 0 to 2 keep their state.
        /// </summary>
        void DisablePuzzleTriggers()
        {
            for (int i = 3; i < m_triggers.Count; i++)
            {
                if (m_triggers[i] != null)
                {
                    m_triggers[i].m_enabled = false;
                }
            }
        }

        /// <summary>
        /// Finds the gap and enables the slot triggers of its two to four orthogonal neighbours.
        /// For each one it writes into m_plates[neighbour].m_open_slot the direction the tile there
        /// must move: 0 left, 1 up, 2 right, 3 down.
        /// </summary>
        void EnablePuzzleTriggers()
        {
            int open_spot = -1;
            // Scans all slots. If several held -1 the last would win, and with none, open_spot
            // stays -1 and the default case enables nothing.
            for (int i = 0; i < m_plate_locations.Length; i++) if (m_plate_locations[i] == -1) open_spot = i;

            int offset = 3; // # of trigs before the plate trigs (plate/completed/view)

            // Example: a gap at slot 4 (centre) enables slots 1, 3, 5 and 7. Slot 1 is above the
            // gap so it moves down (3), slot 3 is to its left so it moves right (2), slot 5 moves
            // left (0) and slot 7 moves up (1).
            switch (open_spot)
            {
                case 0:
                    m_triggers[offset + 1].m_enabled = true; m_plates[1].m_open_slot = 0;
                    m_triggers[offset + 3].m_enabled = true; m_plates[3].m_open_slot = 1;
                    break;
                case 1:
                    m_triggers[offset + 0].m_enabled = true; m_plates[0].m_open_slot = 2;
                    m_triggers[offset + 2].m_enabled = true; m_plates[2].m_open_slot = 0;
                    m_triggers[offset + 4].m_enabled = true; m_plates[4].m_open_slot = 1;
                    break;
                case 2:
                    m_triggers[offset + 1].m_enabled = true; m_plates[1].m_open_slot = 2;
                    m_triggers[offset + 5].m_enabled = true; m_plates[5].m_open_slot = 1;
                    break;
                case 3:
                    m_triggers[offset + 0].m_enabled = true; m_plates[0].m_open_slot = 3;
                    m_triggers[offset + 4].m_enabled = true; m_plates[4].m_open_slot = 0;
                    m_triggers[offset + 6].m_enabled = true; m_plates[6].m_open_slot = 1;
                    break;
                case 4:
                    m_triggers[offset + 1].m_enabled = true; m_plates[1].m_open_slot = 3;
                    m_triggers[offset + 3].m_enabled = true; m_plates[3].m_open_slot = 2;
                    m_triggers[offset + 5].m_enabled = true; m_plates[5].m_open_slot = 0;
                    m_triggers[offset + 7].m_enabled = true; m_plates[7].m_open_slot = 1;
                    break;
                case 5:
                    m_triggers[offset + 2].m_enabled = true; m_plates[2].m_open_slot = 3;
                    m_triggers[offset + 4].m_enabled = true; m_plates[4].m_open_slot = 2;
                    m_triggers[offset + 8].m_enabled = true; m_plates[8].m_open_slot = 1;
                    break;
                case 6:
                    m_triggers[offset + 3].m_enabled = true; m_plates[3].m_open_slot = 3;
                    m_triggers[offset + 7].m_enabled = true; m_plates[7].m_open_slot = 0;
                    break;
                case 7:
                    m_triggers[offset + 4].m_enabled = true; m_plates[4].m_open_slot = 3;
                    m_triggers[offset + 6].m_enabled = true; m_plates[6].m_open_slot = 2;
                    m_triggers[offset + 8].m_enabled = true; m_plates[8].m_open_slot = 0;
                    break;
                case 8:
                    m_triggers[offset + 5].m_enabled = true; m_plates[5].m_open_slot = 3;
                    m_triggers[offset + 7].m_enabled = true; m_plates[7].m_open_slot = 2;
                    break;
                default:break;
            }
        }

        /// <summary>
        /// Points the saved view back at View_1 and turns off the slot triggers. Only while the
        /// puzzle has never been solved does it return to SELECT_PLATE and enable clicks around the
        /// current gap, so a solved save leaves every slot trigger off.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_game.m_game_data.m_view = "View_1";

            DisablePuzzleTriggers();

            if (m_game.m_game_data.GetState("Cabin.Floor2.Room8.PicturePuzzle.Completed") == "")
            {
                // The next click overwrites this before any neighbour lookup reads it.
                m_current_location = 4;
                m_state = PUZZLE_STATE.SELECT_PLATE;
                EnablePuzzleTriggers();
            }
        }

        /// <summary>
        /// Marks the tiles as solved (value "1"), switches the HUD to back, and swaps trigger 0 off
        /// for trigger 1. Both a fresh solve in CheckCompleted and Setup on a solved save use it.
        /// </summary>
        void HandleCompleted()
        {
            m_game.m_game_data.SetState("Cabin.Floor2.Room8.PicturePuzzle.Completed", "1");
            m_hud_state = HUD.HUD_STATE.BACK;
            m_game.m_hud.m_state = HUD.HUD_STATE.BACK;
            m_triggers[0].m_enabled = false; // plate
            m_triggers[1].m_enabled = true; // complete
        }

        /// <summary>
        /// Handles pause and volume changes, the completed hint, the onReset layout and picking up
        /// the plate, then separately handles any onPlateN click. The base handler runs last for
        /// every event.
        /// </summary>
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Game.Pause":
                    m_sfx_inst.Pause();
                    break;

                case "VolumeChanged":
                    // Uses the same formula as the constructor, so the roll volume follows the
                    // sound setting.
                    m_sfx_inst.Volume = m_sfx_vol * m_game.m_game_settings.m_sound_volume * .1f;
                    break;

                case "Floor2.Room8.PicturePuzzle.onCompleted":
                    m_game.m_hud.ShowText("It looks correct, but one piece is missing ...",m_use_text_fade);
                    break;

                // Writes the slot map and matching pixel positions: unsolved saves get the
                // scrambled layout, and solved saves get the solved order with state COMPLETED. In
                // both branches slot 8 is -1, so plate 8 is positioned but not drawn.
                case "Floor2.Room8.PicturePuzzle.onReset":
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Room8.PicturePuzzle.Completed") == "")
                    {
                        // Scrambled start: slots 0..8 hold plates 1, 6, 0, 3, 2, 5, 4, 7 and the
                        // gap. Slots 3, 5 and 7 already hold their own plates.
                        m_plate_locations[0] = 1;
                        m_plate_locations[1] = 6;
                        m_plate_locations[2] = 0;
                        m_plate_locations[3] = 3;
                        m_plate_locations[4] = 2;
                        m_plate_locations[5] = 5;
                        m_plate_locations[6] = 4;
                        m_plate_locations[7] = 7;
                        m_plate_locations[8] = -1;

                        // Each plate gets the pixel position of the slot the map assigns it, so
                        // the drawn layout matches m_plate_locations.
                        Vector2 pos = new Vector2(271, 153);

                        m_plates[1].m_pos = pos;
                        pos.X += 246;
                        m_plates[6].m_pos = pos;
                        pos.X += 246;
                        m_plates[0].m_pos = pos;

                        pos.X = 271;
                        pos.Y += 138;
                        m_plates[3].m_pos = pos;
                        pos.X += 246;
                        m_plates[2].m_pos = pos;
                        pos.X += 246;
                        m_plates[5].m_pos = pos;

                        pos.X = 271;
                        pos.Y += 138;
                        m_plates[4].m_pos = pos;
                        pos.X += 246;
                        m_plates[7].m_pos = pos;
                        pos.X += 246;
                        m_plates[8].m_pos = pos;
                    }
                    else
                    {
                        // Solved order: slot i holds plate i for i from 0 to 7, which is exactly
                        // what CheckCompleted tests.
                        m_state = PUZZLE_STATE.COMPLETED;
                        m_plate_locations[0] = 0;
                        m_plate_locations[1] = 1;
                        m_plate_locations[2] = 2;
                        m_plate_locations[3] = 3;
                        m_plate_locations[4] = 4;
                        m_plate_locations[5] = 5;
                        m_plate_locations[6] = 6;
                        m_plate_locations[7] = 7;
                        m_plate_locations[8] = -1;

                        Vector2 pos2 = new Vector2(271, 153);

                        m_plates[0].m_pos = pos2;
                        pos2.X += 246;
                        m_plates[1].m_pos = pos2;
                        pos2.X += 246;
                        m_plates[2].m_pos = pos2;

                        pos2.X = 271;
                        pos2.Y += 138;
                        m_plates[3].m_pos = pos2;
                        pos2.X += 246;
                        m_plates[4].m_pos = pos2;
                        pos2.X += 246;
                        m_plates[5].m_pos = pos2;

                        pos2.X = 271;
                        pos2.Y += 138;
                        m_plates[6].m_pos = pos2;
                        pos2.X += 246;
                        m_plates[7].m_pos = pos2;
                        pos2.X += 246;
                        m_plates[8].m_pos = pos2;
                    }
                    break;

                case "Plate":

                    m_game.m_inventory.AskPickup(s_event);

                    break;

                default:

                    break;
            }

            // Slot clicks arrive as "Floor2.Room8.PicturePuzzle.onPlate" followed by one digit,
            // the slot number. They fall to the switch's default and are matched by prefix here.
            if (s_event.IndexOf("Floor2.Room8.PicturePuzzle.onPlate") == 0)
            {
                // Hides the cursor and disables all slot triggers, so no second click can start a
                // move while one is being set up or animated.
                m_game.m_show_cursor = false;
                m_game.m_cursor.m_state = Cursor.CURSOR_STATE.IDLE;
                m_game.m_cursor.m_idle_texture = m_game.m_cursor.m_arrow_texture;

                DisablePuzzleTriggers();

                // get id
                string id = s_event.Substring(34, 1);

                if (id != "")
                {
                    int slot = int.Parse(id);
                    // Indexed by slot: this object carries the direction EnablePuzzleTriggers
                    // stored for that slot, not necessarily the plate in it.
                    Plate p = m_plates[slot];

                    if (p != null)
                    {
                        m_current_location = slot;
                        int next_slot = -1;

                        // Chooses the neighbouring slot and the target coordinate from the stored
                        // direction. The target is the moving plate's current X or Y plus or minus
                        // one step; for example, a plate at X 517 moving left aims for 271.
                        switch (p.m_open_slot)
                        {
                            case 0:
                                next_slot = GetLeftLocation();
                                m_next_pos = m_plates[m_plate_locations[m_current_location]].m_pos.X - 246;
                                m_state = PUZZLE_STATE.MOVING_PLATE_LEFT;
                                break;
                            case 1:
                                next_slot = GetUpLocation();
                                m_next_pos = m_plates[m_plate_locations[m_current_location]].m_pos.Y - 138;
                                m_state = PUZZLE_STATE.MOVING_PLATE_UP;
                                break;
                            case 2:
                                next_slot = GetRightLocation();
                                m_next_pos = m_plates[m_plate_locations[m_current_location]].m_pos.X + 246;
                                m_state = PUZZLE_STATE.MOVING_PLATE_RIGHT;
                                break;
                            case 3:
                                next_slot = GetDownLocation();
                                m_next_pos = m_plates[m_plate_locations[m_current_location]].m_pos.Y + 138;
                                m_state = PUZZLE_STATE.MOVING_PLATE_DOWN;
                                break;
                            default:break;
                        }

                        // The move is committed only if the neighbour is really the gap. The slot
                        // map changes at once, before the animation, so when Update finishes the
                        // slide, EnablePuzzleTriggers and CheckCompleted already see the new
                        // layout.
                        if (m_plate_locations[next_slot] == -1)
                        {
                            m_current_plate = m_plate_locations[m_current_location];

                            // Swap: the plate goes to next_slot and its old slot becomes the gap.
                            m_plate_locations[next_slot] = m_plate_locations[m_current_location];
                            m_plate_locations[m_current_location] = -1;

                            m_game.m_show_cursor = false;
                            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;

                            // Starts the looped roll; Update stops it when the plate reaches
                            // m_next_pos. Input and inventory stay off until SELECT_PLATE or
                            // CheckCompleted turn them back on.
                            m_sfx_inst.Play();

                            m_current_location = next_slot;

                            m_game.m_inventory_enabled = false;
                        }
                    }
                } 
            }

            base.HandleEvent(s_event);
        }

        /// <summary>
        /// Handles using the Plate item on the board and returns true for it; any other item goes
        /// to the base view.
        /// </summary>
        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Plate":
                    // The last slot must be the gap. If the save is "1" the plate is placed and
                    // the puzzle finishes; otherwise the text says it fits but nothing happens. A
                    // gap anywhere else gives the doesn't-fit text.
                    if (m_plate_locations[m_plate_locations.Length - 1] == -1)
                    {
                        if (m_game.m_game_data.GetState("Cabin.Floor2.Room8.PicturePuzzle.Completed") == "1")
                        {
                            m_game.m_inventory.RemoveItem("Plate");
                            // Plate 8 enters slot 8 and completes the picture, and Draw now
                            // renders it because the slot is no longer -1.
                            m_plate_locations[m_plate_locations.Length - 1] = 8;

                            // Value "2" marks the plate as placed, so afterwards Setup does not
                            // restore the completed HUD and Reset does not re-enable the slot
                            // triggers.
                            m_game.m_game_data.SetState("Cabin.Floor2.Room8.PicturePuzzle.Completed", "2");
                            m_game.HandleEvent("Cabin.Floor2.Room8.PicturePuzzle.Completed");
                            m_game.PlaySound(m_click_sound, .3f, 0, .5f);
                            // Fires the view trigger at index 2, leaving this view with the drawer
                            // sound.
                            m_game.ActivateTrigger(m_triggers[2]);
                        }
                        else
                        {
                            m_game.m_a_pressed = false;
                            m_game.m_hud.ShowText("It fits, but nothing happens ...", m_use_text_fade);
                        }
                    }
                    else
                    {
                        m_game.m_a_pressed = false;
                        m_game.m_hud.ShowText("It doesn't fit ...", m_use_text_fade);
                        
                    }
                    return true;

                default:
                    return base.HandleUseEvent(s_event);
            }
        }

        /// <summary>
        /// Tests whether slots 0 to 7 hold plates 0 to 7 in order. Slot 8 is skipped because it
        /// holds the gap.
        /// </summary>
        void CheckCompleted()
        {
            bool completed = true;

            for (int i = 0; i < m_plate_locations.Length - 1; i++)
            {
                if (m_plate_locations[i] != i) completed = false;
            }

            // On success it saves state "1", hides the slot triggers and tells the game. It then
            // restores the cursor, inventory, input and back trigger that the slide turned off,
            // and switches the HUD to back.
            if (completed)
            {
                HandleCompleted();
                DisablePuzzleTriggers();
                m_game.HandleEvent("Cabin.Floor2.Room8.PicturePuzzle.Completed");
                
                m_game.m_show_cursor = true;
                m_game.m_update_cursor = true;
                m_game.m_inventory_enabled = true;
                m_game.m_input_enabled = true;
                m_back_trigger.m_enabled = true;

                m_state = PUZZLE_STATE.COMPLETED;
                m_hud_state = HUD.HUD_STATE.BACK;
                m_game.m_hud.m_state = m_hud_state;
                m_game.m_hud.FadeIn();

                m_game.onCursorOut();

                // The unlock message shows only the first time this settings flag is set.
                if (!m_game.m_game_settings.m_extras7_unlocked)
                {
                    m_game.m_game_settings.m_extras7_unlocked = true;
                    m_game.m_hud.ShowText("Extras Unlocked: Picture Solver", true);
                }
            }
        }

        /// <summary>
        /// Returns the slot left of m_current_location, or m_current_location itself in the left
        /// column (0, 3, 6); for example, 5 gives 4. Returning the same slot makes the gap check in
        /// HandleEvent fail, because that slot holds the clicked plate, so no move happens.
        /// </summary>
        int GetLeftLocation()
        {
            int id = m_current_location;

            switch (m_current_location)
            {
                case 1: id = 0; break;
                case 2: id = 1; break;
                case 4: id = 3; break;
                case 5: id = 4; break;
                case 7: id = 6; break;
                case 8: id = 7; break;
                default: break;
            }

            return id;
        }

        /// <summary>
        /// Returns the slot to the right, or the same slot in the right column (2, 5, 8); for
        /// example, 3 gives 4.
        /// </summary>
        int GetRightLocation()
        {
            int id = m_current_location;

            switch (m_current_location)
            {
                case 0: id = 1; break;
                case 1: id = 2; break;
                case 3: id = 4; break;
                case 4: id = 5; break;
                case 6: id = 7; break;
                case 7: id = 8; break;
                default: break;
            }

            return id;
        }

        /// <summary>
        /// Returns the slot above, which is three less; in the top row (0, 1, 2) it returns the
        /// same slot. For example, 7 gives 4.
        /// </summary>
        int GetUpLocation()
        {
            int id = m_current_location;

            switch (m_current_location)
            {
                case 3: id = 0; break;
                case 4: id = 1; break;
                case 5: id = 2; break;
                case 6: id = 3; break;
                case 7: id = 4; break;
                case 8: id = 5; break;
                default: break;
            }

            return id;
        }

        /// <summary>
        /// Returns the slot below, which is three more; in the bottom row (6, 7, 8) it returns the
        /// same slot. For example, 1 gives 4.
        /// </summary>
        int GetDownLocation()
        {
            int id = m_current_location;

            switch (m_current_location)
            {
                case 0: id = 3; break;
                case 1: id = 4; break;
                case 2: id = 5; break;
                case 3: id = 6; break;
                case 4: id = 7; break;
                case 5: id = 8; break;
                default: break;
            }

            return id;
        }

        /// <summary>
        /// In SELECT_PLATE the cursor stays hidden while the compass is open, and input is restored
        /// once the game is in SCENE with the inventory idle. Each MOVING state slides
        /// m_plates[m_current_plate] toward m_next_pos with input and the back trigger off. On
        /// arrival it snaps to the target, re-arms the triggers around the new gap, returns to
        /// SELECT_PLATE with the cancel HUD, stops the roll and calls CheckCompleted.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            KeyboardState keyState = Keyboard.GetState();

            switch (m_state)
            {
                case PUZZLE_STATE.SELECT_PLATE:

                    if (m_game.m_hud.m_show_compass)
                    {
                        m_game.m_update_cursor = false;
                        m_game.m_show_cursor = false;
                    }
                    else if (m_game.m_state == Game.GAME_STATE.SCENE && m_game.m_inventory.m_state == Inventory.INVENTORY_STATE.IDLE)
                    {
                        m_game.m_show_cursor = true;
                        m_game.m_update_cursor = true;
                        m_game.m_inventory_enabled = true;
                        m_game.m_input_enabled = true;
                        m_back_trigger.m_enabled = true;
                    }

                    break;

                case PUZZLE_STATE.MOVING_PLATE_LEFT:

                    // Resumes the roll if a Game.Pause event paused it mid-slide.
                    if (m_sfx_inst.State == SoundState.Paused)
                    {
                        m_sfx_inst.Play();
                    }

                    m_game.m_input_enabled = false;
                    m_back_trigger.m_enabled = false;

                    // Horizontal speed is 1.5 times m_speed, so at 60 frames per second each frame
                    // moves about 10 pixels.
                    m_plates[m_current_plate].m_pos.X -= (float)elapsed.TotalSeconds * m_speed *1.5f;

                    // The last step can overshoot, so the position is clamped to the exact slot
                    // coordinate to keep plates on the grid.
                    if (m_plates[m_current_plate].m_pos.X <= m_next_pos)
                    {
                        m_plates[m_current_plate].m_pos.X = m_next_pos;

                        // Disable runs first, so triggers next to the old gap are cleared before
                        // those next to the new gap are turned on.
                        DisablePuzzleTriggers();                        
                        EnablePuzzleTriggers();

                        m_state = PUZZLE_STATE.SELECT_PLATE;
                        m_game.m_show_cursor = true;
                        m_hud_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_hud.FadeIn();

                        m_sfx_inst.Stop();

                        // Runs after the HUD is set to CANCEL, so a solve can switch it to BACK.
                        CheckCompleted();
                    }

                    break;

                case PUZZLE_STATE.MOVING_PLATE_RIGHT:

                    if (m_sfx_inst.State == SoundState.Paused)
                    {
                        m_sfx_inst.Play();
                    }

                    m_game.m_input_enabled = false;
                    m_back_trigger.m_enabled = false;

                    m_plates[m_current_plate].m_pos.X += (float)elapsed.TotalSeconds * m_speed * 1.5f;

                    if (m_plates[m_current_plate].m_pos.X >= m_next_pos)
                    {
                        m_plates[m_current_plate].m_pos.X = m_next_pos;

                        DisablePuzzleTriggers();
                        EnablePuzzleTriggers();

                        m_state = PUZZLE_STATE.SELECT_PLATE;
                        m_game.m_show_cursor = true;
                        m_hud_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_hud.FadeIn();

                        m_sfx_inst.Stop();

                        CheckCompleted();
                    }

                    break;

                case PUZZLE_STATE.MOVING_PLATE_UP:

                    if (m_sfx_inst.State == SoundState.Paused)
                    {
                        m_sfx_inst.Play();
                    }

                    m_game.m_input_enabled = false;
                    m_back_trigger.m_enabled = false;

                    // Vertical moves use m_speed unscaled, 400 pixels per second.
                    m_plates[m_current_plate].m_pos.Y -= (float)elapsed.TotalSeconds * m_speed;

                    if (m_plates[m_current_plate].m_pos.Y <= m_next_pos)
                    {
                        m_plates[m_current_plate].m_pos.Y = m_next_pos;

                        DisablePuzzleTriggers();
                        EnablePuzzleTriggers();

                        m_state = PUZZLE_STATE.SELECT_PLATE;
                        m_game.m_show_cursor = true;
                        m_hud_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_hud.FadeIn();

                        m_sfx_inst.Stop();

                        CheckCompleted();
                    }

                    break;

                case PUZZLE_STATE.MOVING_PLATE_DOWN:

                    if (m_sfx_inst.State == SoundState.Paused)
                    {
                        m_sfx_inst.Play();
                    }

                    m_game.m_input_enabled = false;
                    m_back_trigger.m_enabled = false;

                    m_plates[m_current_plate].m_pos.Y += (float)elapsed.TotalSeconds * m_speed;

                    if (m_plates[m_current_plate].m_pos.Y >= m_next_pos)
                    {
                        m_plates[m_current_plate].m_pos.Y = m_next_pos;

                        DisablePuzzleTriggers();
                        EnablePuzzleTriggers();

                        m_state = PUZZLE_STATE.SELECT_PLATE;
                        m_game.m_show_cursor = true;
                        m_hud_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_hud.FadeIn();

                        m_sfx_inst.Stop();

                        CheckCompleted();
                    }

                    break;

                default:

                    break;
            }
        }

        /// <summary>
        /// Draws the plate in each non-empty slot, in slot order, over the base view, so plate 8
        /// stays hidden until HandleUseEvent puts it in slot 8. Each plate is drawn at its own
        /// m_pos, not at its slot, so a sliding plate appears mid-move.
        /// </summary>
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            for (int i = 0; i < m_plate_locations.Length; i++)
            {
                if (m_plate_locations[i] != -1)
                {
                    if (m_plates[m_plate_locations[i]] != null)
                    {
                        m_plates[m_plate_locations[i]].Draw(SB);
                    }
                }
            }
        }


        /// <summary>
        /// One picture tile: its texture, its top-left pixel position and its index. m_open_slot
        /// holds the move direction that EnablePuzzleTriggers writes for the slot with the same
        /// index, and it is -1 until set.
        /// </summary>
        class Plate
        {
            public int m_id = -1;
            public int m_open_slot = -1;

            public Texture2D m_texture;
            public Vector2 m_pos;

            public Plate(Texture2D texture, Vector2 pos, int id)
            {
                m_texture = texture;
                m_pos = pos;
                m_id = id;
            }

            public void Clear()
            {
                m_texture = null;
            }

            public void Draw(SpriteBatch SB)
            {
                // Each plate opens and closes its own sprite batch with alpha blending, so Draw
                // must be called while the caller's batch is not between Begin and End.
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_texture, m_pos, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                SB.End();
            }
        }
    }
}
