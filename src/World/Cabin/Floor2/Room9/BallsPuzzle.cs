/*
 * Runs a sliding-ball puzzle view: sixteen colored balls sit on a 4x4 grid, and each row or column
 * can be pushed one 60-pixel step by clicking a pin at one end, then pushed back by the partner
 * pin at the other end. HandleEvent turns a pin trigger's event into a pending move: which two
 * pins, which four balls, and their target coordinates. It then sets a MOVE_* state. Update
 * animates that move over several frames, snaps everything onto the targets, shifts the ball-index
 * table and calls CheckCompleted. The table in m_ball_locations must stay in step with the drawn
 * ball positions, because completion is judged from the table alone. When each row holds a single
 * color, the view raises a completed event and activates a trigger that fades back to the zoomed
 * room view, unlocking an extra if the solve took at most 60 moves.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.World.Cabin.Floor2.Room9
{
    /// <summary>
    /// The trigger list built in Setup is addressed by index everywhere else: 0-7 are the row pins
    /// VPin0-VPin7, 8-15 are the column pins HPin0-HPin7, and 16 is the exit trigger activated on
    /// completion. Reordering the Add calls in Setup therefore breaks HandleEvent and Update.
    /// </summary>
    class BallsPuzzle : View
    {
        /// <summary>
        /// Counts pin presses accepted by HandleEvent since the last Reset. A press refused by a
        /// guard returns before the increment and is not counted. CheckCompleted compares this
        /// count with 60 to decide whether to unlock the extra.
        /// </summary>
        private int m_counter;

        /// <summary>
        /// The looped roll sound is played through the single instance m_sfx_inst. It is played
        /// when a move starts and paused when the move ends. A later Play call on a paused XNA
        /// instance resumes it rather than creating a new one.
        /// </summary>
        private SoundEffect m_sfx;
        private SoundEffectInstance m_sfx_inst;
        /// <summary>
        /// Base factor for the roll loop's volume. The instance volume is this value times the
        /// user's sound volume times a further 0.1. For example, 0.1 * 0.8 * 0.1 = 0.008.
        /// </summary>
        private float m_sfx_vol = 0.1f;
        /// <summary>
        /// m_open_sound is handed to exit trigger 16 in Setup. m_stop_sound is played once at the
        /// end of every move.
        /// </summary>
        private SoundEffect m_open_sound;
        private SoundEffect m_stop_sound;

        /// <summary>
        /// Row pins come in pairs by row: pins 2y and 2y+1 belong to row y. The even pin starts at
        /// the left (x=350) and the odd pin at the right (x=730), and both slide along X together.
        /// m_pressed marks the pin that is currently pushed in, which at the start is the odd pin
        /// of each pair.
        /// </summary>
        private Pin[] m_v_pins = new BallsPuzzle.Pin[8];
        /// <summary>
        /// Column pins come in pairs by column: pins 2x and 2x+1 belong to column x. The even pin
        /// starts at the top (y=70) and the odd pin at the bottom (y=590), and both slide along Y.
        /// At the start the odd (bottom) pin of each pair is the pressed one.
        /// </summary>
        private Pin[] m_h_pins = new BallsPuzzle.Pin[8];

        /// <summary>
        /// A ball's index in this array is its fixed identity, and its color never changes. Only
        /// m_pos changes as the ball slides. The table below records which index sits in which
        /// cell.
        /// </summary>
        private Ball[] m_balls = new BallsPuzzle.Ball[16];
        /// <summary>
        /// Logical grid of ball indices, addressed [row][column], 5x5, with -1 for an empty cell.
        /// Rows and columns 0-3 are the board. Row 4 and column 4 are overflow cells that receive
        /// the ball pushed off the end when a column moves down or a row moves right. Such a push
        /// always leaves -1 at that line's row-0 or column-0 entry.
        /// </summary>
        private int[][] m_ball_locations = new int[5][];

        /// <summary>
        /// Tracks a current pin per direction. Reset sets the row tracker to 0 and the column
        /// tracker to -1. The end of every move sets the tracker to the partner of the pin that
        /// moved.
        /// </summary>
        private int m_current_v_pin = -1;
        private int m_current_h_pin = -1;

        /// <summary>
        /// Pending move, written by a pin event in HandleEvent and consumed by Update. pin1 is the
        /// clicked pin; its coordinate alone decides when the move ends. pin2 is its partner in the
        /// same pair. ball1-ball4 are the indices of the four balls in the line being pushed, taken
        /// from the table at click time.
        /// </summary>
        private int m_move_pin1 = -1;
        private int m_move_pin2 = -1;
        private int m_move_ball1 = -1;
        private int m_move_ball2 = -1;
        private int m_move_ball3 = -1;
        private int m_move_ball4 = -1;
        /// <summary>
        /// Target coordinates for the pending move, computed at click time as each object's current
        /// coordinate plus or minus 60. They hold X values for row moves and Y values for column
        /// moves. Update snaps every moving object onto its own target once pin1 reaches or passes
        /// pin1's target.
        /// </summary>
        private float m_next_pin1_pos = 0.0f;
        private float m_next_pin2_pos = 0.0f;
        private float m_next_ball1_pos = 0.0f;
        private float m_next_ball2_pos = 0.0f;
        private float m_next_ball3_pos = 0.0f;
        private float m_next_ball4_pos = 0.0f;

        /// <summary>
        /// Slide speed in pixels per second. A 60-pixel step takes 60 / 120 = 0.5 s, which at 60
        /// frames per second is about 30 frames of 2 pixels each.
        /// </summary>
        private float m_speed = 120.0f;
        
        /// <summary>
        /// SELECT_PIN waits for a click. Each MOVE_* state animates one step: the V states are row
        /// shifts along X, and the H states are column shifts along Y. COMPLETED is entered only
        /// from CheckCompleted.
        /// </summary>
        private enum PUZZLE_STATE { SELECT_PIN, MOVE_V_LEFT, MOVE_V_RIGHT, MOVE_H_UP, MOVE_H_DOWN, COMPLETED }
        private PUZZLE_STATE m_state;
        /// <summary>
        /// Overlay texture that Draw paints last, over the whole view rectangle.
        /// </summary>
        private Texture2D m_frame;

        /// <summary>
        /// Builds the pins, balls, index table and sounds. Triggers are created later in Setup,
        /// which attaches m_open_sound to trigger 16. This works because the constructor has
        /// already loaded that sound before any other member can run.
        /// </summary>
        public BallsPuzzle(Game game, Area room) : base(game, room)
        {
            m_name = "BallsPuzzle";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "BallsPuzzle/bottom")));

            // The navigator is off and the HUD shows only a cancel control, so the view is left
            // through m_back_trigger, which Setup creates.
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.CANCEL;

            m_frame = m_room.m_CL.LoadTexture(m_room.m_content_path + "BallsPuzzle/frame");

            //Pins
            Texture2D pin_tex = m_room.m_CL.LoadTexture(m_room.m_content_path + "BallsPuzzle/pin");

            // The lighter colors tint the pins, and the darker "2" variants tint the balls.
            // CheckCompleted compares balls against the same darker RGBA values. A change to a
            // ball color here must be mirrored there, or the puzzle can never complete.
            Color cRed = new Color(201, 12, 2, 255);
            Color cRed2 = new Color(161, 0, 0, 255);
            Color cBlue = new Color(30, 156, 213, 255);
            Color cBlue2 = new Color(0, 116, 173, 255);
            Color cGreen = new Color(28, 215, 63, 255);
            Color cGreen2 = new Color(0, 175, 23, 255);

            // Left row pins draw at rotation 0 about their top-left corner. Right pins turn half a
            // turn about their top-right corner, which flips the sprite to the right of and above
            // its position. Each right pin's y is therefore 60 below its left partner's (210 and
            // 270 for row 0) so that both sit on the same row.
            m_v_pins[0] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(350, 210), 0.0f, cRed, false);
            m_v_pins[1] = new Pin(pin_tex, new Vector2(pin_tex.Width, 0), new Vector2(730, 270), (float)Math.PI, cRed, true);
            m_v_pins[2] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(350, 270), 0.0f, Color.White, false);
            m_v_pins[3] = new Pin(pin_tex, new Vector2(pin_tex.Width, 0), new Vector2(730, 330), (float)Math.PI, Color.White, true);
            m_v_pins[4] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(350, 330), 0.0f, cGreen, false);
            m_v_pins[5] = new Pin(pin_tex, new Vector2(pin_tex.Width, 0), new Vector2(730, 390), (float)Math.PI, cGreen, true);
            m_v_pins[6] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(350, 390), 0.0f, cBlue, false);
            m_v_pins[7] = new Pin(pin_tex, new Vector2(pin_tex.Width, 0), new Vector2(730, 450), (float)Math.PI, cBlue, true);

            // Top column pins turn a quarter clockwise about their top-left corner, which places
            // the sprite to the left of its x. Bottom pins turn the other way, which places the
            // sprite to the right. Each top pin's x is therefore 60 right of the bottom pin for
            // the same column: 550 against 490 for column 0, whose balls sit at x=490.
            m_h_pins[0] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(550, 70), (float)Math.PI * 0.5f, cRed, false);
            m_h_pins[1] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(490, 590), (float)-Math.PI * 0.5f, cBlue, true);
            m_h_pins[2] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(610, 70), (float)Math.PI * 0.5f, cRed, false);
            m_h_pins[3] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(550, 590), (float)-Math.PI * 0.5f, cBlue, true);
            m_h_pins[4] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(670, 70), (float)Math.PI * 0.5f, cRed, false);
            m_h_pins[5] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(610, 590), (float)-Math.PI * 0.5f, cBlue, true);
            m_h_pins[6] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(730, 70), (float)Math.PI * 0.5f, cRed, false);
            m_h_pins[7] = new Pin(pin_tex, new Vector2(0, 0), new Vector2(670, 590), (float)-Math.PI * 0.5f, cBlue, true);
            // Nulling this local only drops the constructor's reference; each Pin still holds the
            // texture.
            pin_tex = null;

            //Balls
            Texture2D ball_tex = m_room.m_CL.LoadTexture(m_room.m_content_path + "BallsPuzzle/kula");
            // Ball i starts at row i/4, column i%4, drawn at (490 + 60*column, 210 + 60*row). For
            // example, ball 6 is row 1, column 2, at (610, 270). The starting colors are mixed,
            // with exactly four balls of each of the four colors.
            m_balls[0] = new Ball(ball_tex, cGreen2, new Vector2(490, 210));
            m_balls[1] = new Ball(ball_tex, cRed2, new Vector2(550, 210));
            m_balls[2] = new Ball(ball_tex, Color.DarkGray, new Vector2(610, 210));
            m_balls[3] = new Ball(ball_tex, Color.DarkGray, new Vector2(670, 210));
            m_balls[4] = new Ball(ball_tex, cRed2, new Vector2(490, 270));
            m_balls[5] = new Ball(ball_tex, Color.DarkGray, new Vector2(550, 270));
            m_balls[6] = new Ball(ball_tex, cGreen2, new Vector2(610, 270));
            m_balls[7] = new Ball(ball_tex, cBlue2, new Vector2(670, 270));
            m_balls[8] = new Ball(ball_tex, Color.DarkGray, new Vector2(490, 330));
            m_balls[9] = new Ball(ball_tex, cGreen2, new Vector2(550, 330));
            m_balls[10] = new Ball(ball_tex, cBlue2, new Vector2(610, 330));
            m_balls[11] = new Ball(ball_tex, cRed2, new Vector2(670, 330));
            m_balls[12] = new Ball(ball_tex, cBlue2, new Vector2(490, 390));
            m_balls[13] = new Ball(ball_tex, cBlue2, new Vector2(550, 390));
            m_balls[14] = new Ball(ball_tex, cGreen2, new Vector2(610, 390));
            m_balls[15] = new Ball(ball_tex, cRed2, new Vector2(670, 390));

            //Init Ball Location Table

            for (int y = 0; y < m_ball_locations.Length; y++)
            {
                // Each of the 25 cells starts empty, including the overflow row 4 and column 4.
                m_ball_locations[y] = new int[5];
                for (int x = 0; x < m_ball_locations[y].Length; x++)
                {
                    m_ball_locations[y][x] = -1;
                }
            }
            // Fills the 4x4 board row by row with index row*4+column, matching the starting ball
            // positions above. The overflow cells stay -1.
            m_ball_locations[0][0] = 0;
            m_ball_locations[0][1] = 1;
            m_ball_locations[0][2] = 2;
            m_ball_locations[0][3] = 3;
            m_ball_locations[1][0] = 4;
            m_ball_locations[1][1] = 5;
            m_ball_locations[1][2] = 6;
            m_ball_locations[1][3] = 7;
            m_ball_locations[2][0] = 8;
            m_ball_locations[2][1] = 9;
            m_ball_locations[2][2] = 10;
            m_ball_locations[2][3] = 11;
            m_ball_locations[3][0] = 12;
            m_ball_locations[3][1] = 13;
            m_ball_locations[3][2] = 14;
            m_ball_locations[3][3] = 15;

            //Sounds
            m_sfx = m_room.m_CL.LoadSound("Sound/roll");
            // One looped instance is reused for every move, so at most one roll sound plays at a
            // time.
            m_sfx_inst = m_sfx.CreateInstance();
            m_sfx_inst.IsLooped = true;
            // Same formula as the VolumeChanged case in HandleEvent. Both must change together to
            // keep the level consistent.
            m_sfx_inst.Volume = m_sfx_vol * m_game.m_game_settings.m_sound_volume * 0.1f;
            // -0.0 equals 0, which is the unshifted pitch.
            m_sfx_inst.Pitch = -0.0f;

            m_open_sound = m_room.m_CL.LoadSound("Sound/locker_open");
            // The stop sound loads from under the room's own content path, while the roll and open
            // sounds load from the shared Sound folder.
            m_stop_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/stop");

        }
        /// <summary>
        /// Disposes the roll sound instance, drops the references to sounds, pins, index table and
        /// overlay, and then lets the base class clear the rest. After this, the pin arrays and the
        /// table are null, so HandleEvent, Update and Draw would dereference null. Clear must
        /// therefore be the last call made on this view.
        /// </summary>
        public override void Clear()
        {
            m_stop_sound = null;
            m_open_sound = null;
            // m_sfx_inst is the one object here that is explicitly disposed. The null check lets
            // Clear run a second time without calling Dispose on null.
            if (m_sfx_inst != null) { m_sfx_inst.Dispose(); m_sfx_inst = null; }
            m_sfx = null;

            for (int i = 0; i < m_v_pins.Length; i++)
            {
                if (m_v_pins[i] != null)
                {
                    m_v_pins[i].Clear();
                    m_v_pins[i] = null;
                }
            }
            m_v_pins = null;

            for (int i = 0; i < m_h_pins.Length; i++)
            {
                if (m_h_pins[i] != null)
                {
                    m_h_pins[i].Clear();
                    m_h_pins[i] = null;
                }
            }
            // Empties and drops each row array before clearing and dropping the outer array.
            for (int y = 0; y < m_ball_locations.Length; y++)
            {
                Array.Clear(m_ball_locations[y], 0, m_ball_locations[y].Length);
                m_ball_locations[y] = null;
            }
            Array.Clear(m_ball_locations, 0, m_ball_locations.Length);
            m_ball_locations = null;
            m_h_pins = null;
            m_frame = null;

            base.Clear();
        }
        /// <summary>
        /// Creates the back trigger and the 17 triggers in the fixed index order that HandleEvent
        /// and Update rely on. Each cursor trigger's event name matches a case label in
        /// HandleEvent.
        /// </summary>
        public override void Setup()
        {
            // The back trigger fades to black and returns to the "Left_zoom" view of the room.
            // Update disables it during every move and re-enables it in SELECT_PIN.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Left_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_fade_to_black_speed = 1.0f;

            // Row-pin triggers come in pairs: index 2y is the left pin and 2y+1 the right pin of
            // row y. Only the left trigger starts enabled, because each row starts pushed to the
            // left. This mirrors the pins' starting m_pressed flags.
            CursorTrigger trg = new CursorTrigger(m_game, new Rectangle(175, 110, 225, 130), "VPin0", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trg);
            trg = new CursorTrigger(m_game, new Rectangle(415, 110, 465, 130), "VPin1", Trigger.TRIGGER_TYPE.USE_SMALL);
            trg.m_enabled = false;
            m_triggers.Add(trg);

            trg = new CursorTrigger(m_game, new Rectangle(175, 140, 225, 160), "VPin2", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trg);
            trg = new CursorTrigger(m_game, new Rectangle(415, 140, 465, 160), "VPin3", Trigger.TRIGGER_TYPE.USE_SMALL);
            trg.m_enabled = false;
            m_triggers.Add(trg);


            trg = new CursorTrigger(m_game, new Rectangle(175, 170, 225, 190), "VPin4", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trg);
            trg = new CursorTrigger(m_game, new Rectangle(415, 170, 465, 190), "VPin5", Trigger.TRIGGER_TYPE.USE_SMALL);
            trg.m_enabled = false;
            m_triggers.Add(trg);


            trg = new CursorTrigger(m_game, new Rectangle(175, 200, 225, 220), "VPin6", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trg);
            trg = new CursorTrigger(m_game, new Rectangle(415, 200, 465, 220), "VPin7", Trigger.TRIGGER_TYPE.USE_SMALL);
            trg.m_enabled = false;
            m_triggers.Add(trg);

            // Column-pin triggers 8-15 follow the same pattern: 8 + 2x is the top pin and 9 + 2x
            // the bottom pin of column x. Only the top trigger starts enabled.
            trg = new CursorTrigger(m_game, new Rectangle(250, 35, 270, 85), "HPin0", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trg);
            trg = new CursorTrigger(m_game, new Rectangle(250, 275, 270, 325), "HPin1", Trigger.TRIGGER_TYPE.USE_SMALL);
            trg.m_enabled = false;
            m_triggers.Add(trg);

            trg = new CursorTrigger(m_game, new Rectangle(280, 35, 300, 85), "HPin2", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trg);
            trg = new CursorTrigger(m_game, new Rectangle(280, 275, 300, 325), "HPin3", Trigger.TRIGGER_TYPE.USE_SMALL);
            trg.m_enabled = false;
            m_triggers.Add(trg);


            trg = new CursorTrigger(m_game, new Rectangle(310, 35, 330, 85), "HPin4", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trg);
            trg = new CursorTrigger(m_game, new Rectangle(310, 275, 330, 325), "HPin5", Trigger.TRIGGER_TYPE.USE_SMALL);
            trg.m_enabled = false;
            m_triggers.Add(trg);


            trg = new CursorTrigger(m_game, new Rectangle(340, 35, 360, 85), "HPin6", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trg);
            trg = new CursorTrigger(m_game, new Rectangle(340, 275, 360, 325), "HPin7", Trigger.TRIGGER_TYPE.USE_SMALL);
            trg.m_enabled = false;
            m_triggers.Add(trg);

            //16
            ViewTrigger trg2 = new ViewTrigger(m_game, this, m_room.GetView("Left_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            trg2.m_fade_to_black_speed = 1.0f;
            trg2.m_sound = m_open_sound;
            trg2.m_sound_vol = 0.25f;
            trg2.m_sound_pitch = 1.0f;
            trg2.m_fade_in_sound = true;
            m_triggers.Add(trg2);

        }
        /// <summary>
        /// Returns the view to its waiting state: SELECT_PIN, row tracker 0, column tracker -1,
        /// move counter 0, cursor visible and updating, and inventory disabled. Ball and pin
        /// positions are not touched here; the "Floor2.Room9.BallsPuzzle.onReset" event restores
        /// those.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // Writes "Left_zoom" as the stored view name in the game data.
            m_game.m_game_data.m_view = "Left_zoom";
            m_current_v_pin = 0;
            m_current_h_pin = -1;
            m_state = PUZZLE_STATE.SELECT_PIN;
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = false;
            m_counter = 0;
        }

        /// <summary>
        /// Each pin case follows the same sequence. It calls onCursorOut and optionally checks a
        /// guard. It then counts the press and swaps which trigger of the pair is enabled. Next it
        /// records the pending move from the table, sets the MOVE_* state, starts the roll loop,
        /// and computes every target as the current coordinate plus or minus 60. The table itself
        /// changes only when Update finishes the move.
        /// </summary>
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                // Pauses only the roll loop. If a move is in progress, its MOVE_* case in Update
                // resumes the loop on the next Update, because it checks for the Paused state.
                case "Game.Pause":
                    m_sfx_inst.Pause();
                    break;

                case "VolumeChanged":
                    m_sfx_inst.Volume = m_sfx_vol * m_game.m_game_settings.m_sound_volume * 0.1f;
                    break;

                // Restores every pin to its start position and pressed flag, re-enables only the
                // left and top triggers, and puts every ball and the 4x4 table back in the
                // starting layout.
                case "Floor2.Room9.BallsPuzzle.onReset":
                    m_v_pins[0].m_pos = new Vector2(350, 210);
                    m_v_pins[0].m_pressed = false;
                    m_v_pins[1].m_pos = new Vector2(730, 270);
                    m_v_pins[1].m_pressed = true;
                    m_v_pins[2].m_pos = new Vector2(350, 270);
                    m_v_pins[2].m_pressed = false;
                    m_v_pins[3].m_pos = new Vector2(730, 330);
                    m_v_pins[3].m_pressed = true;
                    m_v_pins[4].m_pos = new Vector2(350, 330);
                    m_v_pins[4].m_pressed = false;
                    m_v_pins[5].m_pos = new Vector2(730, 390);
                    m_v_pins[5].m_pressed = true;
                    m_v_pins[6].m_pos = new Vector2(350, 390);
                    m_v_pins[6].m_pressed = false;
                    m_v_pins[7].m_pos = new Vector2(730, 450);
                    m_v_pins[7].m_pressed = true;

                    m_h_pins[0].m_pos = new Vector2(550, 70);
                    m_h_pins[0].m_pressed = false;
                    m_h_pins[1].m_pos = new Vector2(490, 590);
                    m_h_pins[1].m_pressed = true;
                    m_h_pins[2].m_pos = new Vector2(610, 70);
                    m_h_pins[2].m_pressed = false;
                    m_h_pins[3].m_pos = new Vector2(550, 590);
                    m_h_pins[3].m_pressed = true;
                    m_h_pins[4].m_pos = new Vector2(670, 70);
                    m_h_pins[4].m_pressed = false;
                    m_h_pins[5].m_pos = new Vector2(610, 590);
                    m_h_pins[5].m_pressed = true;
                    m_h_pins[6].m_pos = new Vector2(730, 70);
                    m_h_pins[6].m_pressed = false;
                    m_h_pins[7].m_pos = new Vector2(670, 590);
                    m_h_pins[7].m_pressed = true;

                    m_triggers[0].m_enabled = true;
                    m_triggers[1].m_enabled = false;
                    m_triggers[2].m_enabled = true;
                    m_triggers[3].m_enabled = false;
                    m_triggers[4].m_enabled = true;
                    m_triggers[5].m_enabled = false;
                    m_triggers[6].m_enabled = true;
                    m_triggers[7].m_enabled = false;

                    m_triggers[8].m_enabled = true;
                    m_triggers[9].m_enabled = false;
                    m_triggers[10].m_enabled = true;
                    m_triggers[11].m_enabled = false;
                    m_triggers[12].m_enabled = true;
                    m_triggers[13].m_enabled = false;
                    m_triggers[14].m_enabled = true;
                    m_triggers[15].m_enabled = false;

                    m_balls[0].m_pos = new Vector2(490, 210);
                    m_balls[1].m_pos = new Vector2(550, 210);
                    m_balls[2].m_pos = new Vector2(610, 210);
                    m_balls[3].m_pos = new Vector2(670, 210);
                    m_balls[4].m_pos = new Vector2(490, 270);
                    m_balls[5].m_pos = new Vector2(550, 270);
                    m_balls[6].m_pos = new Vector2(610, 270);
                    m_balls[7].m_pos = new Vector2(670, 270);
                    m_balls[8].m_pos = new Vector2(490, 330);
                    m_balls[9].m_pos = new Vector2(550, 330);
                    m_balls[10].m_pos = new Vector2(610, 330);
                    m_balls[11].m_pos = new Vector2(670, 330);
                    m_balls[12].m_pos = new Vector2(490, 390);
                    m_balls[13].m_pos = new Vector2(550, 390);
                    m_balls[14].m_pos = new Vector2(610, 390);
                    m_balls[15].m_pos = new Vector2(670, 390);

                    // Only the 4x4 board cells are rewritten. Overflow row 4 and column 4 keep
                    // whatever they held. A backward move reads those cells only after its forward
                    // move has written them, because the backward trigger is enabled only by the
                    // forward press.
                    m_ball_locations[0][0] = 0;
                    m_ball_locations[0][1] = 1;
                    m_ball_locations[0][2] = 2;
                    m_ball_locations[0][3] = 3;
                    m_ball_locations[1][0] = 4;
                    m_ball_locations[1][1] = 5;
                    m_ball_locations[1][2] = 6;
                    m_ball_locations[1][3] = 7;
                    m_ball_locations[2][0] = 8;
                    m_ball_locations[2][1] = 9;
                    m_ball_locations[2][2] = 10;
                    m_ball_locations[2][3] = 11;
                    m_ball_locations[3][0] = 12;
                    m_ball_locations[3][1] = 13;
                    m_ball_locations[3][2] = 14;
                    m_ball_locations[3][3] = 15;
                    break;

                // Pushes row 0 one step right, using pins 0/1 and triggers 0/1. The right pin
                // becomes clickable at once, although the table shifts only when Update ends the
                // move.
                case "VPin0":
                    m_game.onCursorOut();
                    // Any column pushed down leaves -1 in row 0 at that column, and this move
                    // would use that -1 as a ball index. The press is refused while any top column
                    // pin is pressed. The return also skips the counter and base.HandleEvent.
                    if (m_h_pins[0].m_pressed | m_h_pins[2].m_pressed | m_h_pins[4].m_pressed | m_h_pins[6].m_pressed) { return; }
                    m_counter++;
                    m_triggers[0].m_enabled = false;
                    m_triggers[1].m_enabled = true;

                    m_move_pin1 = 0;
                    m_move_pin2 = 1;
                    m_move_ball1 = m_ball_locations[0][0];
                    m_move_ball2 = m_ball_locations[0][1];
                    m_move_ball3 = m_ball_locations[0][2];
                    m_move_ball4 = m_ball_locations[0][3];
                    m_state = PUZZLE_STATE.MOVE_V_RIGHT;

                    m_sfx_inst.Play();
                    // From the start layout, the pins go from 350 to 410 and from 730 to 790. The
                    // balls go from 490, 550, 610 and 670 to 550, 610, 670 and 730, so the last
                    // ball lands in overflow column 4.
                    m_next_pin1_pos = m_v_pins[m_move_pin1].m_pos.X + 60.0f;
                    m_next_pin2_pos = m_v_pins[m_move_pin2].m_pos.X + 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.X + 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.X + 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.X + 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.X + 60.0f;
                    break;

                // Pushes row 0 back left. It reads columns 1-4 of the table because the earlier
                // right push moved the row's four balls there. The targets are 60 lower: for
                // example, the left pin goes from 410 back to 350.
                case "VPin1":

                    m_game.onCursorOut();
                    // Same guard as VPin0, because a column pushed down leaves -1 in row 0, which
                    // this move would also read.
                    if (m_h_pins[0].m_pressed | m_h_pins[2].m_pressed | m_h_pins[4].m_pressed | m_h_pins[6].m_pressed) { return; }
                    m_counter++;
                    m_triggers[0].m_enabled = true;
                    m_triggers[1].m_enabled = false;

                    m_move_pin1 = 1;
                    m_move_pin2 = 0;
                    m_move_ball1 = m_ball_locations[0][1];
                    m_move_ball2 = m_ball_locations[0][2];
                    m_move_ball3 = m_ball_locations[0][3];
                    m_move_ball4 = m_ball_locations[0][4];
                    m_state = PUZZLE_STATE.MOVE_V_LEFT;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_v_pins[m_move_pin1].m_pos.X - 60.0f;
                    m_next_pin2_pos = m_v_pins[m_move_pin2].m_pos.X - 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.X - 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.X - 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.X - 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.X - 60.0f;
                    break;

                // Pushes row 1 right with pins 2/3 and triggers 2/3, following the same steps as
                // VPin0.
                case "VPin2":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[2].m_enabled = false;
                    m_triggers[3].m_enabled = true;

                    m_move_pin1 = 2;
                    m_move_pin2 = 3;
                    m_move_ball1 = m_ball_locations[1][0];
                    m_move_ball2 = m_ball_locations[1][1];
                    m_move_ball3 = m_ball_locations[1][2];
                    m_move_ball4 = m_ball_locations[1][3];
                    m_state = PUZZLE_STATE.MOVE_V_RIGHT;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_v_pins[m_move_pin1].m_pos.X + 60.0f;
                    m_next_pin2_pos = m_v_pins[m_move_pin2].m_pos.X + 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.X + 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.X + 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.X + 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.X + 60.0f;
                    break;

                // Pushes row 1 back left from columns 1-4, mirroring VPin1.
                case "VPin3":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[2].m_enabled = true;
                    m_triggers[3].m_enabled = false;

                    m_move_pin1 = 3;
                    m_move_pin2 = 2;
                    m_move_ball1 = m_ball_locations[1][1];
                    m_move_ball2 = m_ball_locations[1][2];
                    m_move_ball3 = m_ball_locations[1][3];
                    m_move_ball4 = m_ball_locations[1][4];
                    m_state = PUZZLE_STATE.MOVE_V_LEFT;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_v_pins[m_move_pin1].m_pos.X - 60.0f;
                    m_next_pin2_pos = m_v_pins[m_move_pin2].m_pos.X - 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.X - 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.X - 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.X - 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.X - 60.0f;
                    break;

                // Pushes row 2 right with pins 4/5 and triggers 4/5.
                case "VPin4":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[4].m_enabled = false;
                    m_triggers[5].m_enabled = true;

                    m_move_pin1 = 4;
                    m_move_pin2 = 5;
                    m_move_ball1 = m_ball_locations[2][0];
                    m_move_ball2 = m_ball_locations[2][1];
                    m_move_ball3 = m_ball_locations[2][2];
                    m_move_ball4 = m_ball_locations[2][3];
                    m_state = PUZZLE_STATE.MOVE_V_RIGHT;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_v_pins[m_move_pin1].m_pos.X + 60.0f;
                    m_next_pin2_pos = m_v_pins[m_move_pin2].m_pos.X + 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.X + 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.X + 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.X + 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.X + 60.0f;
                    break;

                // Pushes row 2 back left from columns 1-4.
                case "VPin5":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[4].m_enabled = true;
                    m_triggers[5].m_enabled = false;

                    m_move_pin1 = 5;
                    m_move_pin2 = 4;
                    m_move_ball1 = m_ball_locations[2][1];
                    m_move_ball2 = m_ball_locations[2][2];
                    m_move_ball3 = m_ball_locations[2][3];
                    m_move_ball4 = m_ball_locations[2][4];
                    m_state = PUZZLE_STATE.MOVE_V_LEFT;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_v_pins[m_move_pin1].m_pos.X - 60.0f;
                    m_next_pin2_pos = m_v_pins[m_move_pin2].m_pos.X - 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.X - 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.X - 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.X - 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.X - 60.0f;
                    break;

                // Pushes row 3 right with pins 6/7 and triggers 6/7.
                case "VPin6":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[6].m_enabled = false;
                    m_triggers[7].m_enabled = true;

                    m_move_pin1 = 6;
                    m_move_pin2 = 7;
                    m_move_ball1 = m_ball_locations[3][0];
                    m_move_ball2 = m_ball_locations[3][1];
                    m_move_ball3 = m_ball_locations[3][2];
                    m_move_ball4 = m_ball_locations[3][3];
                    m_state = PUZZLE_STATE.MOVE_V_RIGHT;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_v_pins[m_move_pin1].m_pos.X + 60.0f;
                    m_next_pin2_pos = m_v_pins[m_move_pin2].m_pos.X + 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.X + 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.X + 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.X + 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.X + 60.0f;
                    break;

                // Pushes row 3 back left from columns 1-4.
                case "VPin7":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[6].m_enabled = true;
                    m_triggers[7].m_enabled = false;

                    m_move_pin1 = 7;
                    m_move_pin2 = 6;
                    m_move_ball1 = m_ball_locations[3][1];
                    m_move_ball2 = m_ball_locations[3][2];
                    m_move_ball3 = m_ball_locations[3][3];
                    m_move_ball4 = m_ball_locations[3][4];
                    m_state = PUZZLE_STATE.MOVE_V_LEFT;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_v_pins[m_move_pin1].m_pos.X - 60.0f;
                    m_next_pin2_pos = m_v_pins[m_move_pin2].m_pos.X - 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.X - 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.X - 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.X - 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.X - 60.0f;
                    break;

                // Pushes column 0 down with pins 0/1 and triggers 8/9. From the start layout, the
                // top pin goes from 70 to 130, the bottom pin from 590 to 650, and the balls at y
                // 210, 270, 330 and 390 go to 270 through 450. The last ball lands in overflow row
                // 4.
                case "HPin0":

                    m_game.onCursorOut();
                    // Any row pushed right leaves -1 in column 0 of that row, and this move would
                    // use that -1 as a ball index. The press is refused while any left row pin is
                    // pressed.
                    if (m_v_pins[0].m_pressed | m_v_pins[2].m_pressed | m_v_pins[4].m_pressed | m_v_pins[6].m_pressed) { return; }
                    m_counter++;
                    m_triggers[8].m_enabled = false;
                    m_triggers[9].m_enabled = true;

                    m_move_pin1 = 0;
                    m_move_pin2 = 1;
                    m_move_ball1 = m_ball_locations[0][0];
                    m_move_ball2 = m_ball_locations[1][0];
                    m_move_ball3 = m_ball_locations[2][0];
                    m_move_ball4 = m_ball_locations[3][0];
                    m_state = PUZZLE_STATE.MOVE_H_DOWN;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_h_pins[m_move_pin1].m_pos.Y + 60.0f;
                    m_next_pin2_pos = m_h_pins[m_move_pin2].m_pos.Y + 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.Y + 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.Y + 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.Y + 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.Y + 60.0f;
                    break;

                // Pushes column 0 back up, reading rows 1-4 because the earlier down push moved
                // the column's balls there. It uses the same guard as HPin0, for the same reason.
                case "HPin1":

                    m_game.onCursorOut();
                    if (m_v_pins[0].m_pressed | m_v_pins[2].m_pressed | m_v_pins[4].m_pressed | m_v_pins[6].m_pressed) { return; }
                    m_counter++;
                    m_triggers[8].m_enabled = true;
                    m_triggers[9].m_enabled = false;

                    m_move_pin1 = 1;
                    m_move_pin2 = 0;
                    m_move_ball1 = m_ball_locations[1][0];
                    m_move_ball2 = m_ball_locations[2][0];
                    m_move_ball3 = m_ball_locations[3][0];
                    m_move_ball4 = m_ball_locations[4][0];
                    m_state = PUZZLE_STATE.MOVE_H_UP;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_h_pins[m_move_pin1].m_pos.Y - 60.0f;
                    m_next_pin2_pos = m_h_pins[m_move_pin2].m_pos.Y - 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.Y - 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.Y - 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.Y - 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.Y - 60.0f;
                    break;

                // Pushes column 1 down with pins 2/3 and triggers 10/11.
                case "HPin2":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[10].m_enabled = false;
                    m_triggers[11].m_enabled = true;

                    m_move_pin1 = 2;
                    m_move_pin2 = 3;
                    m_move_ball1 = m_ball_locations[0][1];
                    m_move_ball2 = m_ball_locations[1][1];
                    m_move_ball3 = m_ball_locations[2][1];
                    m_move_ball4 = m_ball_locations[3][1];
                    m_state = PUZZLE_STATE.MOVE_H_DOWN;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_h_pins[m_move_pin1].m_pos.Y + 60.0f;
                    m_next_pin2_pos = m_h_pins[m_move_pin2].m_pos.Y + 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.Y + 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.Y + 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.Y + 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.Y + 60.0f;
                    break;

                // Pushes column 1 back up from rows 1-4.
                case "HPin3":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[10].m_enabled = true;
                    m_triggers[11].m_enabled = false;

                    m_move_pin1 = 3;
                    m_move_pin2 = 2;
                    m_move_ball1 = m_ball_locations[1][1];
                    m_move_ball2 = m_ball_locations[2][1];
                    m_move_ball3 = m_ball_locations[3][1];
                    m_move_ball4 = m_ball_locations[4][1];
                    m_state = PUZZLE_STATE.MOVE_H_UP;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_h_pins[m_move_pin1].m_pos.Y - 60.0f;
                    m_next_pin2_pos = m_h_pins[m_move_pin2].m_pos.Y - 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.Y - 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.Y - 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.Y - 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.Y - 60.0f;
                    break;

                // Pushes column 2 down with pins 4/5 and triggers 12/13.
                case "HPin4":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[12].m_enabled = false;
                    m_triggers[13].m_enabled = true;

                    m_move_pin1 = 4;
                    m_move_pin2 = 5;
                    m_move_ball1 = m_ball_locations[0][2];
                    m_move_ball2 = m_ball_locations[1][2];
                    m_move_ball3 = m_ball_locations[2][2];
                    m_move_ball4 = m_ball_locations[3][2];
                    m_state = PUZZLE_STATE.MOVE_H_DOWN;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_h_pins[m_move_pin1].m_pos.Y + 60.0f;
                    m_next_pin2_pos = m_h_pins[m_move_pin2].m_pos.Y + 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.Y + 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.Y + 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.Y + 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.Y + 60.0f;
                    break;

                // Pushes column 2 back up from rows 1-4.
                case "HPin5":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[12].m_enabled = true;
                    m_triggers[13].m_enabled = false;

                    m_move_pin1 = 5;
                    m_move_pin2 = 4;
                    m_move_ball1 = m_ball_locations[1][2];
                    m_move_ball2 = m_ball_locations[2][2];
                    m_move_ball3 = m_ball_locations[3][2];
                    m_move_ball4 = m_ball_locations[4][2];
                    m_state = PUZZLE_STATE.MOVE_H_UP;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_h_pins[m_move_pin1].m_pos.Y - 60.0f;
                    m_next_pin2_pos = m_h_pins[m_move_pin2].m_pos.Y - 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.Y - 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.Y - 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.Y - 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.Y - 60.0f;
                    break;

                // Pushes column 3 down with pins 6/7 and triggers 14/15.
                case "HPin6":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[14].m_enabled = false;
                    m_triggers[15].m_enabled = true;

                    m_move_pin1 = 6;
                    m_move_pin2 = 7;
                    m_move_ball1 = m_ball_locations[0][3];
                    m_move_ball2 = m_ball_locations[1][3];
                    m_move_ball3 = m_ball_locations[2][3];
                    m_move_ball4 = m_ball_locations[3][3];
                    m_state = PUZZLE_STATE.MOVE_H_DOWN;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_h_pins[m_move_pin1].m_pos.Y + 60.0f;
                    m_next_pin2_pos = m_h_pins[m_move_pin2].m_pos.Y + 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.Y + 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.Y + 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.Y + 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.Y + 60.0f;
                    break;

                // Pushes column 3 back up from rows 1-4.
                case "HPin7":

                    m_game.onCursorOut();
                    m_counter++;
                    m_triggers[14].m_enabled = true;
                    m_triggers[15].m_enabled = false;

                    m_move_pin1 = 7;
                    m_move_pin2 = 6;
                    m_move_ball1 = m_ball_locations[1][3];
                    m_move_ball2 = m_ball_locations[2][3];
                    m_move_ball3 = m_ball_locations[3][3];
                    m_move_ball4 = m_ball_locations[4][3];
                    m_state = PUZZLE_STATE.MOVE_H_UP;

                    m_sfx_inst.Play();
                    m_next_pin1_pos = m_h_pins[m_move_pin1].m_pos.Y - 60.0f;
                    m_next_pin2_pos = m_h_pins[m_move_pin2].m_pos.Y - 60.0f;

                    m_next_ball1_pos = m_balls[m_move_ball1].m_pos.Y - 60.0f;
                    m_next_ball2_pos = m_balls[m_move_ball2].m_pos.Y - 60.0f;
                    m_next_ball3_pos = m_balls[m_move_ball3].m_pos.Y - 60.0f;
                    m_next_ball4_pos = m_balls[m_move_ball4].m_pos.Y - 60.0f;

                    break;



            }
            // Every event reaches the base handler, except pin presses refused by a guard, which
            // return before this line.
            base.HandleEvent(s_event);
        }
        /// <summary>
        /// Passes use events straight to the base view, with no puzzle-specific handling.
        /// </summary>
        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        /// <summary>
        /// If the current column pin is pushed in, switches the tracker to its partner in the pairs
        /// (0,1), (2,3), (4,5) and (6,7). The tracker then names the pin of that pair that is out.
        /// m_current_h_pin must be 0-7, because it indexes m_h_pins before the switch.
        /// </summary>
        void UpdateCurrentHPin()
        {
            if (m_h_pins[m_current_h_pin].m_pressed)
            {
                switch (m_current_h_pin)
                {
                    case 0: m_current_h_pin = 1; break;
                    case 1: m_current_h_pin = 0; break;
                    case 2: m_current_h_pin = 3; break;
                    case 3: m_current_h_pin = 2; break;
                    case 4: m_current_h_pin = 5; break;
                    case 5: m_current_h_pin = 4; break;
                    case 6: m_current_h_pin = 7; break;
                    case 7: m_current_h_pin = 6; break;
                }
            }
        }
        /// <summary>
        /// Same partner swap for row pins. m_current_v_pin must be 0-7 for the same reason.
        /// </summary>
        void UpdateCurrentVPin()
        {
            if (m_v_pins[m_current_v_pin].m_pressed)
            {
                switch (m_current_v_pin)
                {
                    case 0: m_current_v_pin = 1; break;
                    case 1: m_current_v_pin = 0; break;
                    case 2: m_current_v_pin = 3; break;
                    case 3: m_current_v_pin = 2; break;
                    case 4: m_current_v_pin = 5; break;
                    case 5: m_current_v_pin = 4; break;
                    case 6: m_current_v_pin = 7; break;
                    case 7: m_current_v_pin = 6; break;
                }
            }
        }

        /// <summary>
        /// Drives the state machine once per frame. The MOVE_* cases share one pattern. Each
        /// resumes the loop if it was paused and blocks input and the back trigger. It then
        /// advances pins and balls by the frame's step and, once pin1 reaches its target, finalizes
        /// the move. Control returns to SELECT_PIN, which re-enables input on a later Update.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            // The base view updates first, before any puzzle state changes this frame.
            base.Update(elapsed);

            KeyboardState keyboard = Keyboard.GetState();

            switch (m_state)
            {
                // This runs on every Update for as long as the state stays COMPLETED. It does not
                // touch m_input_enabled, so input stays as the last move left it unless
                // CheckCompleted's unlock branch re-enabled it.
                case PUZZLE_STATE.COMPLETED:
                    m_game.HandleEvent("Cabin.Floor2.Room9.BallsPuzzle.Completed");
                    m_game.ActivateTrigger(m_triggers[16]);
                    break;

                case PUZZLE_STATE.MOVE_V_RIGHT:

                    // Resumes the loop after a "Game.Pause" event paused it in the middle of a
                    // move.
                    if (m_sfx_inst.State == SoundState.Paused) { m_sfx_inst.Play(); }
                    // Input and the back trigger stay off for the whole move, so no second pin
                    // event can overwrite the pending move before the table is updated.
                    m_back_trigger.m_enabled = false;
                    m_game.m_input_enabled = false;
                    // The step scales with frame time, so the slide lasts 0.5 s at any frame rate.
                    // At 1/60 s it moves 2 pixels.
                    float tick = (float)elapsed.TotalSeconds * m_speed;
                    m_v_pins[m_move_pin1].m_pos.X += tick;
                    m_v_pins[m_move_pin2].m_pos.X += tick;

                    m_balls[m_move_ball1].m_pos.X += tick;
                    m_balls[m_move_ball2].m_pos.X += tick;
                    m_balls[m_move_ball3].m_pos.X += tick;
                    m_balls[m_move_ball4].m_pos.X += tick;

                    // Only pin1 is tested. Every object moves by the same step from a point
                    // exactly 60 short of its own target, so all of them cross their targets in
                    // the same frame.
                    if (m_v_pins[m_move_pin1].m_pos.X >= m_next_pin1_pos)
                    {
                        // Snapping onto the precomputed targets removes the last frame's
                        // overshoot, so positions never drift by fractions of a pixel between
                        // moves.
                        m_v_pins[m_move_pin1].m_pos.X = m_next_pin1_pos;
                        m_v_pins[m_move_pin2].m_pos.X = m_next_pin2_pos;
                        m_balls[m_move_ball1].m_pos.X = m_next_ball1_pos;
                        m_balls[m_move_ball2].m_pos.X = m_next_ball2_pos;
                        m_balls[m_move_ball3].m_pos.X = m_next_ball3_pos;
                        m_balls[m_move_ball4].m_pos.X = m_next_ball4_pos;
                        // Both pins in the pair flip, so the pushed-in pin becomes the one on the
                        // other side.
                        m_v_pins[m_move_pin1].m_pressed = !m_v_pins[m_move_pin1].m_pressed;
                        m_v_pins[m_move_pin2].m_pressed = !m_v_pins[m_move_pin2].m_pressed;
                        // The shift copies from the far end first so that no index is overwritten
                        // before it moves. A row of [0,1,2,3,-1] becomes [-1,0,1,2,3].
                        if (m_move_pin1 == 0) //0 > 1
                        {
                            m_current_v_pin = 1;
                            m_ball_locations[0][4] = m_ball_locations[0][3];
                            m_ball_locations[0][3] = m_ball_locations[0][2];
                            m_ball_locations[0][2] = m_ball_locations[0][1];
                            m_ball_locations[0][1] = m_ball_locations[0][0];
                            m_ball_locations[0][0] = -1;
                        }
                        if (m_move_pin1 == 2) //2 > 3
                        {
                            m_current_v_pin = 3;
                            m_ball_locations[1][4] = m_ball_locations[1][3];
                            m_ball_locations[1][3] = m_ball_locations[1][2];
                            m_ball_locations[1][2] = m_ball_locations[1][1];
                            m_ball_locations[1][1] = m_ball_locations[1][0];
                            m_ball_locations[1][0] = -1;
                        }
                        if (m_move_pin1 == 4) //4 > 5
                        {
                            m_current_v_pin = 5;
                            m_ball_locations[2][4] = m_ball_locations[2][3];
                            m_ball_locations[2][3] = m_ball_locations[2][2];
                            m_ball_locations[2][2] = m_ball_locations[2][1];
                            m_ball_locations[2][1] = m_ball_locations[2][0];
                            m_ball_locations[2][0] = -1;
                        }
                        if (m_move_pin1 == 6) //6 > 7
                        {
                            m_current_v_pin = 7;
                            m_ball_locations[3][4] = m_ball_locations[3][3];
                            m_ball_locations[3][3] = m_ball_locations[3][2];
                            m_ball_locations[3][2] = m_ball_locations[3][1];
                            m_ball_locations[3][1] = m_ball_locations[3][0];
                            m_ball_locations[3][0] = -1;
                        }
                        // Back to waiting. The SELECT_PIN case re-enables input on the next
                        // Update, unless CheckCompleted below has switched the state to COMPLETED.
                        m_state = PUZZLE_STATE.SELECT_PIN;
                        m_game.m_show_cursor = true;
                        m_game.PlaySound(m_stop_sound, 0.05f, 0.0f, 1.0f);
                        // Paused rather than stopped, so the next move's Play resumes the same
                        // looped instance.
                        m_sfx_inst.Pause();
                        // Checks completion only after the table has been updated, so the check
                        // sees the finished move.
                        CheckCompleted(); 
                    }
                    break;

                // Mirror of MOVE_V_RIGHT for row pushes to the left, moving X downward toward
                // targets that are 60 lower.
                case PUZZLE_STATE.MOVE_V_LEFT:

                    if (m_sfx_inst.State == SoundState.Paused) { m_sfx_inst.Play(); }
                    m_back_trigger.m_enabled = false;
                    m_game.m_input_enabled = false;
                    float tick2 = (float)elapsed.TotalSeconds * m_speed;
                    m_v_pins[m_move_pin1].m_pos.X -= tick2;
                    m_v_pins[m_move_pin2].m_pos.X -= tick2;

                    m_balls[m_move_ball1].m_pos.X -= tick2;
                    m_balls[m_move_ball2].m_pos.X -= tick2;
                    m_balls[m_move_ball3].m_pos.X -= tick2;
                    m_balls[m_move_ball4].m_pos.X -= tick2;

                    // Uses <= because X is decreasing.
                    if (m_v_pins[m_move_pin1].m_pos.X <= m_next_pin1_pos)
                    {
                        m_v_pins[m_move_pin1].m_pos.X = m_next_pin1_pos;
                        m_v_pins[m_move_pin2].m_pos.X = m_next_pin2_pos;
                        m_balls[m_move_ball1].m_pos.X = m_next_ball1_pos;
                        m_balls[m_move_ball2].m_pos.X = m_next_ball2_pos;
                        m_balls[m_move_ball3].m_pos.X = m_next_ball3_pos;
                        m_balls[m_move_ball4].m_pos.X = m_next_ball4_pos;
                        m_v_pins[m_move_pin1].m_pressed = !m_v_pins[m_move_pin1].m_pressed;
                        m_v_pins[m_move_pin2].m_pressed = !m_v_pins[m_move_pin2].m_pressed;
                        // Copies from the near end first. A row of [-1,0,1,2,3] becomes
                        // [0,1,2,3,-1], which empties the overflow cell again.
                        if (m_move_pin1 == 1) //1 > 0
                        {
                            m_current_v_pin = 0;
                            m_ball_locations[0][0] = m_ball_locations[0][1];
                            m_ball_locations[0][1] = m_ball_locations[0][2];
                            m_ball_locations[0][2] = m_ball_locations[0][3];
                            m_ball_locations[0][3] = m_ball_locations[0][4];
                            m_ball_locations[0][4] = -1;
                        }
                        if (m_move_pin1 == 3) //3 > 2
                        {
                            m_current_v_pin = 2;
                            m_ball_locations[1][0] = m_ball_locations[1][1];
                            m_ball_locations[1][1] = m_ball_locations[1][2];
                            m_ball_locations[1][2] = m_ball_locations[1][3];
                            m_ball_locations[1][3] = m_ball_locations[1][4];
                            m_ball_locations[1][4] = -1;
                        }
                        if (m_move_pin1 == 5) //5 > 4
                        {
                            m_current_v_pin = 4;
                            m_ball_locations[2][0] = m_ball_locations[2][1];
                            m_ball_locations[2][1] = m_ball_locations[2][2];
                            m_ball_locations[2][2] = m_ball_locations[2][3];
                            m_ball_locations[2][3] = m_ball_locations[2][4];
                            m_ball_locations[2][4] = -1;
                        }
                        if (m_move_pin1 == 7) //7 > 6
                        {
                            m_current_v_pin = 6;
                            m_ball_locations[3][0] = m_ball_locations[3][1];
                            m_ball_locations[3][1] = m_ball_locations[3][2];
                            m_ball_locations[3][2] = m_ball_locations[3][3];
                            m_ball_locations[3][3] = m_ball_locations[3][4];
                            m_ball_locations[3][4] = -1;
                        }

                        m_state = PUZZLE_STATE.SELECT_PIN;
                        m_game.m_show_cursor = true;
                        m_game.PlaySound(m_stop_sound, 0.05f, 0.0f, 1.0f);
                        m_sfx_inst.Pause();
                        CheckCompleted(); 
                    }
                    break;

                // Column push downward, moving Y upward. It has the same structure as
                // MOVE_V_RIGHT, but on the table's rows instead of its columns.
                case PUZZLE_STATE.MOVE_H_DOWN:

                    if (m_sfx_inst.State == SoundState.Paused) { m_sfx_inst.Play(); }
                    m_back_trigger.m_enabled = false;
                    m_game.m_input_enabled = false;
                    float tick3 = (float)elapsed.TotalSeconds * m_speed;
                    m_h_pins[m_move_pin1].m_pos.Y += tick3;
                    m_h_pins[m_move_pin2].m_pos.Y += tick3;

                    m_balls[m_move_ball1].m_pos.Y += tick3;
                    m_balls[m_move_ball2].m_pos.Y += tick3;
                    m_balls[m_move_ball3].m_pos.Y += tick3;
                    m_balls[m_move_ball4].m_pos.Y += tick3;

                    // Y is increasing, so the move ends at or past the target.
                    if (m_h_pins[m_move_pin1].m_pos.Y >= m_next_pin1_pos)
                    {
                        m_h_pins[m_move_pin1].m_pos.Y = m_next_pin1_pos;
                        m_h_pins[m_move_pin2].m_pos.Y = m_next_pin2_pos;
                        m_balls[m_move_ball1].m_pos.Y = m_next_ball1_pos;
                        m_balls[m_move_ball2].m_pos.Y = m_next_ball2_pos;
                        m_balls[m_move_ball3].m_pos.Y = m_next_ball3_pos;
                        m_balls[m_move_ball4].m_pos.Y = m_next_ball4_pos;
                        m_h_pins[m_move_pin1].m_pressed = !m_h_pins[m_move_pin1].m_pressed;
                        m_h_pins[m_move_pin2].m_pressed = !m_h_pins[m_move_pin2].m_pressed;
                        // Copies from row 4 upward so that no index is lost. A column of
                        // [0,4,8,12,-1] becomes [-1,0,4,8,12].
                        if (m_move_pin1 == 0) //0 > 1
                        {
                            m_current_h_pin = 1;
                            m_ball_locations[4][0] = m_ball_locations[3][0];
                            m_ball_locations[3][0] = m_ball_locations[2][0];
                            m_ball_locations[2][0] = m_ball_locations[1][0];
                            m_ball_locations[1][0] = m_ball_locations[0][0];
                            m_ball_locations[0][0] = -1;
                        }
                        if (m_move_pin1 == 2) //2 > 3
                        {
                            m_current_h_pin = 3;
                            m_ball_locations[4][1] = m_ball_locations[3][1];
                            m_ball_locations[3][1] = m_ball_locations[2][1];
                            m_ball_locations[2][1] = m_ball_locations[1][1];
                            m_ball_locations[1][1] = m_ball_locations[0][1];
                            m_ball_locations[0][1] = -1;
                        }
                        if (m_move_pin1 == 4) //4 > 5
                        {
                            m_current_h_pin = 5;
                            m_ball_locations[4][2] = m_ball_locations[3][2];
                            m_ball_locations[3][2] = m_ball_locations[2][2];
                            m_ball_locations[2][2] = m_ball_locations[1][2];
                            m_ball_locations[1][2] = m_ball_locations[0][2];
                            m_ball_locations[0][2] = -1;
                        }
                        if (m_move_pin1 == 6) //6 > 7
                        {
                            m_current_h_pin = 7;
                            m_ball_locations[4][3] = m_ball_locations[3][3];
                            m_ball_locations[3][3] = m_ball_locations[2][3];
                            m_ball_locations[2][3] = m_ball_locations[1][3];
                            m_ball_locations[1][3] = m_ball_locations[0][3];
                            m_ball_locations[0][3] = -1;
                        }
                        m_state = PUZZLE_STATE.SELECT_PIN;
                        m_game.m_show_cursor = true;
                        m_game.PlaySound(m_stop_sound, 0.05f, 0.0f, 1.0f);
                        m_sfx_inst.Pause();
                            CheckCompleted(); 
                    }
                    break;

                // Column push upward, moving Y downward toward targets that are 60 lower.
                case PUZZLE_STATE.MOVE_H_UP:

                    if (m_sfx_inst.State == SoundState.Paused) { m_sfx_inst.Play(); }
                    m_back_trigger.m_enabled = false;
                    m_game.m_input_enabled = false;
                    float tick4 = (float)elapsed.TotalSeconds * m_speed;
                    m_h_pins[m_move_pin1].m_pos.Y -= tick4;
                    m_h_pins[m_move_pin2].m_pos.Y -= tick4;

                    m_balls[m_move_ball1].m_pos.Y -= tick4;
                    m_balls[m_move_ball2].m_pos.Y -= tick4;
                    m_balls[m_move_ball3].m_pos.Y -= tick4;
                    m_balls[m_move_ball4].m_pos.Y -= tick4;

                    if (m_h_pins[m_move_pin1].m_pos.Y <= m_next_pin1_pos)
                    {
                        m_h_pins[m_move_pin1].m_pos.Y = m_next_pin1_pos;
                        m_h_pins[m_move_pin2].m_pos.Y = m_next_pin2_pos;
                        m_balls[m_move_ball1].m_pos.Y = m_next_ball1_pos;
                        m_balls[m_move_ball2].m_pos.Y = m_next_ball2_pos;
                        m_balls[m_move_ball3].m_pos.Y = m_next_ball3_pos;
                        m_balls[m_move_ball4].m_pos.Y = m_next_ball4_pos;
                        m_h_pins[m_move_pin1].m_pressed = !m_h_pins[m_move_pin1].m_pressed;
                        m_h_pins[m_move_pin2].m_pressed = !m_h_pins[m_move_pin2].m_pressed;
                        // Copies from row 0 downward. A column of [-1,0,4,8,12] becomes
                        // [0,4,8,12,-1].
                        if (m_move_pin1 == 1) //1 > 0
                        {
                            m_current_h_pin = 0;
                            m_ball_locations[0][0] = m_ball_locations[1][0];
                            m_ball_locations[1][0] = m_ball_locations[2][0];
                            m_ball_locations[2][0] = m_ball_locations[3][0];
                            m_ball_locations[3][0] = m_ball_locations[4][0];
                            m_ball_locations[4][0] = -1;
                        }
                        if (m_move_pin1 == 3) //3 > 2
                        {
                            m_current_h_pin = 2;
                            m_ball_locations[0][1] = m_ball_locations[1][1];
                            m_ball_locations[1][1] = m_ball_locations[2][1];
                            m_ball_locations[2][1] = m_ball_locations[3][1];
                            m_ball_locations[3][1] = m_ball_locations[4][1];
                            m_ball_locations[4][1] = -1;
                        }
                        if (m_move_pin1 == 5) //5 > 4
                        {
                            m_current_h_pin = 4;
                            m_ball_locations[0][2] = m_ball_locations[1][2];
                            m_ball_locations[1][2] = m_ball_locations[2][2];
                            m_ball_locations[2][2] = m_ball_locations[3][2];
                            m_ball_locations[3][2] = m_ball_locations[4][2];
                            m_ball_locations[4][2] = -1;
                        }
                        if (m_move_pin1 == 7) //7 > 6
                        {
                            m_current_h_pin = 6;
                            m_ball_locations[0][3] = m_ball_locations[1][3];
                            m_ball_locations[1][3] = m_ball_locations[2][3];
                            m_ball_locations[2][3] = m_ball_locations[3][3];
                            m_ball_locations[3][3] = m_ball_locations[4][3];
                            m_ball_locations[4][3] = -1;
                        }
                        m_state = PUZZLE_STATE.SELECT_PIN;
                        m_game.m_show_cursor = true;
                        m_game.PlaySound(m_stop_sound, 0.05f, 0.0f, 1.0f);
                        m_sfx_inst.Pause();
                            CheckCompleted(); 
                    }
                    break;

                // Re-enabling input and the back trigger every frame here is what ends the lock
                // that the MOVE_* cases set.
                case PUZZLE_STATE.SELECT_PIN:

                    m_back_trigger.m_enabled = true;
                    m_game.m_input_enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Enters COMPLETED when each board row holds one color: row 0 dark red, row 1 dark gray,
        /// row 2 dark green and row 3 dark blue. These match the pin colors of each row.
        /// </summary>
        void CheckCompleted()
        {
            // These RGBA values equal the cGreen2, cBlue2 and cRed2 ball tints in the constructor.
            // The comparison is exact, so they must stay identical.
            Color cDarkGreen = new Color(0, 175, 23, 255);
            Color cDarkBlue = new Color(0, 116, 173, 255);
            Color cDarkRed = new Color(161, 0, 0, 255);

            // An empty cell fails its check. Any row still pushed right or column still pushed
            // down leaves -1 on the board, so every line must be back home to pass.
            if (CheckBallColor(0, 0, cDarkRed) && CheckBallColor(1, 0, cDarkRed)
              && CheckBallColor(2, 0, cDarkRed) && CheckBallColor(3, 0, cDarkRed)
              && CheckBallColor(0, 1, Color.DarkGray) && CheckBallColor(1, 1, Color.DarkGray)
              && CheckBallColor(2, 1, Color.DarkGray) && CheckBallColor(3, 1, Color.DarkGray)
              && CheckBallColor(0, 2, cDarkGreen) && CheckBallColor(1, 2, cDarkGreen)
              && CheckBallColor(2, 2, cDarkGreen) && CheckBallColor(3, 2, cDarkGreen)
              && CheckBallColor(0, 3, cDarkBlue) && CheckBallColor(1, 3, cDarkBlue)
              && CheckBallColor(2, 3, cDarkBlue) && CheckBallColor(3, 3, cDarkBlue))
            {
                // Hides the cursor and fades the HUD out. The next Update then raises the
                // completed event and activates trigger 16.
                m_state = PUZZLE_STATE.COMPLETED;
                m_game.m_show_cursor = false;
                m_game.m_hud.FadeOut();
                // The unlock happens only the first time, and only within 60 accepted presses. For
                // example, 60 presses unlock it and 61 do not. This branch is the only place
                // completion re-enables input.
                if (m_counter <= 60 && !m_game.m_game_settings.m_extras6_unlocked)
                {
                    m_game.m_game_settings.m_extras6_unlocked = true;
                    m_game.m_input_enabled = true;
                    m_game.m_hud.ShowText("Extras Unlocked: You got Balls", true);
                }
            }
        }
        /// <summary>
        /// Takes the column first and the row second, but reads the table as [y][x]. It returns
        /// false for an empty cell, and true only when the ball's tint equals c in all four RGBA
        /// components.
        /// </summary>
        bool CheckBallColor(int x, int y, Color c)
        {
            if (m_ball_locations[y][x] == -1) { return false; }
            if (m_balls[m_ball_locations[y][x]].m_color == c) { return true; }
            return false;
        }

        /// <summary>
        /// Draws in layers: the scene through the base view, then the balls, then the pins over the
        /// balls, and finally the frame over everything.
        /// </summary>
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            for (int i = 0; i < m_balls.Length; i++)
            {
                // Null checks skip any empty array slot, but the arrays themselves must still
                // exist, so Draw cannot run after Clear.
                if (m_balls[i] != null) { m_balls[i].Draw(SB); }
            }

            for (int i = 0; i < m_v_pins.Length; i++)
            {
                if (m_v_pins[i] != null) { m_v_pins[i].Draw(SB, i); }
            }
            for (int i = 0; i < m_h_pins.Length; i++)
            {
                if (m_h_pins[i] != null) { m_h_pins[i].Draw(SB, i); }
            }
            // The frame is stretched over Game.VIEW_RECT in its own batch, drawn last so it covers
            // balls and pins that slide past the board's edge.
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            {
                SB.Draw(m_frame, Game.VIEW_RECT, Color.White);
            }
            SB.End();
        }

        /// <summary>
        /// Sliding pin sprite. The puzzle reads and writes m_pos and m_pressed directly. Texture,
        /// origin, rotation and color are fixed at construction.
        /// </summary>
        private class Pin
        {
            public Texture2D m_texture;
            /// <summary>
            /// Pivot for rotation and the point placed at m_pos, in texture pixels. It is (0,0) or
            /// (texture width, 0) depending on the side, as set in the constructor.
            /// </summary>
            Vector2 m_origin;
            public Vector2 m_pos;
            public float m_rotation;
            Color m_color;
            /// <summary>
            /// True while this pin is the pushed-in one of its pair. HandleEvent's guards and the
            /// end of each move read and flip it.
            /// </summary>
            public bool m_pressed;

            public Pin(Texture2D texture, Vector2 origin, Vector2 pos, float rotation, Color color, bool pressed)
            {
                this.m_texture = texture;
                this.m_origin = origin;
                this.m_pos = pos;
                this.m_rotation = rotation;
                this.m_color = color;
                this.m_pressed = pressed;
            }
            /// <summary>
            /// Drops only the texture reference. The pin itself is released by the view's Clear.
            /// </summary>
            public void Clear()
            {
                m_texture = null;
            }
            /// <summary>
            /// Opens and closes its own sprite batch for each pin, drawing at scale 1 with the
            /// fixed rotation about m_origin.
            /// </summary>
            public void Draw(SpriteBatch SB, int index)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                {
                    SB.Draw(m_texture, m_pos, null, m_color, m_rotation, m_origin, 1.0f, SpriteEffects.None, 0.0f);
                }
                SB.End();
            }
        }

        /// <summary>
        /// Ball sprite. The puzzle moves it through m_pos, and CheckCompleted reads m_color.
        /// </summary>
        private class Ball
        {
            Texture2D m_texture;
            public Vector2 m_pos;
            /// <summary>
            /// Serves both as the draw tint and as the ball's identity in the completion check.
            /// </summary>
            public Color m_color;
            public Ball(Texture2D texture, Color color, Vector2 pos)
            {
                this.m_texture = texture;
                this.m_color = color;
                this.m_pos = pos;
            }
            public void Clear()
            {
                m_texture = null;
            }
            /// <summary>
            /// Draws unrotated at m_pos, tinted with m_color, in its own sprite batch.
            /// </summary>
            public void Draw(SpriteBatch SB)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                {
                    SB.Draw(m_texture, m_pos, m_color);
                }
                SB.End();
            }
        }
    }
}
