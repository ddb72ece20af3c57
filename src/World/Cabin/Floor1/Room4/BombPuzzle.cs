/*
 * A timed puzzle view built from 17 rotatable plates, each with four coloured cable ends, which
 * must be turned until a red path and a blue path both connect. Using the "Screwdriver" item
 * starts plate selection. A cursor trigger per plate picks one, and left/right input turns it a
 * quarter turn at a time. Setup appends the ShelfOpen, zoom and GameOver triggers, which later
 * code finds by offset from the end of m_triggers, so their order matters. Update runs a state
 * machine in which the first turn starts a two-minute countdown that beeps each second. A solve
 * leads to ShelfOpen after two seconds; a timeout plays a white flash and vibration, then goes to
 * GameOver.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Cabin.Floor1.Room4
{
    /// <summary>
    /// m_plates is filled in row order with 3, 4, 3, 4 and 3 plates per row, giving indices 0-16.
    /// The scramble in the constructor and the red/blue checks in Update both address plates by
    /// these indices, so reordering the construction changes which plates they refer to.
    /// </summary>
    class BombPuzzle : View
    {
        /// <summary>
        /// One plate: its screen position, its four cable slots (index 0 up, 1 down, 2 left, 3
        /// right) and the angles used while it animates. A turn is only visual while it runs; when
        /// it settles, the cable types are permuted between slots and the angle goes back to 0.
        /// </summary>
        class Plate
        {
            /// <summary>
            /// UNKNOWN is only the placeholder set before the constructor assigns a real type. For
            /// a cable of this type Plate.Draw draws the silver end but no coloured cable body.
            /// </summary>
            public enum CABLE_TYPE
            {
                RED,
                BLUE,
                YELLOW,
                BLACK,
                UNKNOWN
            }
            /// <summary>
            /// Each slot's direction is fixed by the Plate constructor, and turning a plate moves
            /// only the types between slots.
            /// </summary>
            public enum CABLE_DIR
            {
                UP,
                DOWN,
                LEFT,
                RIGHT,
                UNKNOWN,
            }

            /// <summary>
            /// A cable slot. Shown code never changes m_dir after construction; only m_type is
            /// rewritten by the switch methods.
            /// </summary>
            public class Cable
            {
                public CABLE_TYPE m_type = CABLE_TYPE.UNKNOWN;
                public CABLE_DIR m_dir = CABLE_DIR.UNKNOWN;

                public Cable(CABLE_TYPE type, CABLE_DIR dir)
                {
                    m_type = type;
                    m_dir = dir;
                }
            }
            /// <summary>
            /// Animation offset in radians, added to every cable's angle during a turn. Update sets
            /// it back to 0 once it reaches plus or minus a quarter turn.
            /// </summary>
            public float m_rotation;
            /// <summary>
            /// Screw angle at the last settled position. At the end of each turn the screw is
            /// snapped to this value plus exactly one quarter turn, so frame-time overshoot never
            /// builds up across turns.
            /// </summary>
            public float m_prev_screw_rotation;
            /// <summary>
            /// Screw angle drawn each frame. It advances together with m_rotation during a turn, so
            /// the screw visibly spins along with the cables.
            /// </summary>
            public float m_screw_rotation;
            /// <summary>
            /// Sprite origin (0, 20) at scale 2. Each cable sprite pivots at its left edge, so it
            /// extends outward from m_pos in the direction of its angle.
            /// </summary>
            private Vector2 m_origin;
            public Vector2 m_pos;
            public Cable[] m_cables;

            /// <summary>
            /// Arguments arrive in up, right, down, left order but are stored by index 0 up, 1
            /// down, 2 left, 3 right. For example, (BLACK, RED, BLACK, RED) gives up BLACK, right
            /// RED, down BLACK, left RED.
            /// </summary>
            public Plate(Vector2 pos, CABLE_TYPE up, CABLE_TYPE right, CABLE_TYPE down, CABLE_TYPE left)
            {
                m_origin = new Vector2(0, 20);
                m_pos = pos;

                m_cables = new Cable[4];
                m_cables[0] = new Cable(CABLE_TYPE.UNKNOWN, CABLE_DIR.UP);
                m_cables[3] = new Cable(CABLE_TYPE.UNKNOWN, CABLE_DIR.RIGHT);
                m_cables[1] = new Cable(CABLE_TYPE.UNKNOWN, CABLE_DIR.DOWN);
                m_cables[2] = new Cable(CABLE_TYPE.UNKNOWN, CABLE_DIR.LEFT);
                m_cables[0].m_type = up;
                m_cables[1].m_type = down;
                m_cables[2].m_type = left;
                m_cables[3].m_type = right;
            }

            /// <summary>
            /// Drops every cable reference. After this call, Draw and the switch methods would fail
            /// on the null array, so only call it on teardown.
            /// </summary>
            public void Clear()
            {
                for (int i = 0; i < m_cables.Length; i++)
                {
                    m_cables[i] = null;
                }
                m_cables = null;
            }

            /// <summary>
            /// Moves each type one side counterclockwise: up takes right's, right takes down's,
            /// down takes left's, and left takes up's. For example, up RED, right BLUE, down BLACK,
            /// left YELLOW becomes up BLUE, right BLACK, down YELLOW, left RED. This is the picture
            /// left by a negative quarter turn of m_rotation, which is why Update can reset
            /// m_rotation to 0 straight after calling it.
            /// </summary>
            public void SwitchCablesLeft()
            {
                CABLE_TYPE type = m_cables[0].m_type;
                m_cables[0].m_type = m_cables[3].m_type;
                m_cables[3].m_type = m_cables[1].m_type;
                m_cables[1].m_type = m_cables[2].m_type;
                m_cables[2].m_type = type;
            }

            /// <summary>
            /// The inverse of SwitchCablesLeft: up takes left's, left takes down's, down takes
            /// right's, and right takes up's. One call of each restores the original layout, and
            /// two calls of either give the same half turn.
            /// </summary>
            public void SwitchCablesRight()
            {
                CABLE_TYPE type = m_cables[0].m_type;
                m_cables[0].m_type = m_cables[2].m_type;
                m_cables[2].m_type = m_cables[1].m_type;
                m_cables[1].m_type = m_cables[3].m_type;
                m_cables[3].m_type = type;
            }

            /// <summary>
            /// Opens and closes its own SpriteBatch batch, so it must be called outside any other
            /// Begin/End pair. The mid_point argument is the texture drawn as the centre screw.
            /// </summary>
            public void Draw(SpriteBatch SB, Texture2D bkg, Texture2D cable, Texture2D cable_end, Texture2D mid_point, bool selected)
            {
                float rot = 0f;
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                for (int i = 0; i < m_cables.Length; i++)
                {
                    // XNA rotation turns clockwise on screen, so RIGHT is 0, DOWN is π/2, LEFT is
                    // π and UP is -π/2. An UNKNOWN direction would keep the previous slot's angle.
                    switch (m_cables[i].m_dir)
                    {
                        case CABLE_DIR.UP: rot = -(float)(Math.PI * 0.5); break;
                        case CABLE_DIR.RIGHT: rot = (float)(Math.PI * 0); break;
                        case CABLE_DIR.DOWN: rot = (float)(Math.PI * 0.5); break;
                        case CABLE_DIR.LEFT: rot = (float)(Math.PI * 1); break;
                    }
                    // The silver end is drawn for every slot. The coloured body that follows is
                    // drawn only for the four real types.
                    SB.Draw(cable_end, m_pos, null, Color.Silver, m_rotation + rot, m_origin, 2f, SpriteEffects.None, 0);
                    // The tints are: RED uses red, BLUE uses blue, BLACK uses dark grey (64, 64,
                    // 64), and YELLOW uses Color.Green. When the plate is selected, a
                    // half-transparent white copy is drawn over each body.
                    switch (m_cables[i].m_type)
                    {
                        case CABLE_TYPE.RED:
                            SB.Draw(cable, m_pos, null, Color.Red, m_rotation + rot, m_origin, 2f, SpriteEffects.None, 0);
                            if (selected)
                            {
                                SB.Draw(cable, m_pos, null, Color.White * 0.5f, m_rotation + rot, m_origin, 2f, SpriteEffects.None, 0);
                            }
                            break;
                        case CABLE_TYPE.BLUE:
                            SB.Draw(cable, m_pos, null, Color.Blue, m_rotation + rot, m_origin, 2f, SpriteEffects.None, 0);
                            if (selected)
                            {
                                SB.Draw(cable, m_pos, null, Color.White * 0.5f, m_rotation + rot, m_origin, 2f, SpriteEffects.None, 0);
                            }
                            break;
                        case CABLE_TYPE.BLACK:
                            SB.Draw(cable, m_pos, null, new Color(64, 64, 64, 255), m_rotation + rot, m_origin, 2f, SpriteEffects.None, 0);
                            if (selected)
                            {
                                SB.Draw(cable, m_pos, null, Color.White * 0.5f, m_rotation + rot, m_origin, 2f, SpriteEffects.None, 0);
                            }
                            break;
                        case CABLE_TYPE.YELLOW:
                            SB.Draw(cable, m_pos, null, Color.Green, m_rotation + rot, m_origin, 2f, SpriteEffects.None, 0);
                            if (selected)
                            {
                                SB.Draw(cable, m_pos, null, Color.White * 0.5f, m_rotation + rot, m_origin, 2f, SpriteEffects.None, 0);
                            }
                            break;
                    }
                }
                // The screw is drawn after the cables so it sits on top, centred on m_pos and
                // turned by its own angle rather than by m_rotation.
                SB.Draw(mid_point, m_pos, null, Color.PaleGoldenrod, m_screw_rotation, new Vector2(mid_point.Width / 2, mid_point.Height / 2), 1f, SpriteEffects.None, 0);
                if (selected)
                {
                    SB.Draw(mid_point, m_pos, null, Color.White * 0.5f, m_screw_rotation, new Vector2(mid_point.Width / 2, mid_point.Height / 2), 1f, SpriteEffects.None, 0);
                }
                SB.End();
            }
        }

        /// <summary>
        /// WAIT is the idle state with plate triggers off. SELECT_PLATE is cursor picking.
        /// ROTATE_PLATE waits for a turn or for A/B on the chosen plate, and the ROTATING states
        /// animate a turn. COMPLETED and FAILED make Update return early every frame.
        /// </summary>
        enum PUZZLE_STATE
        {
            WAIT,
            SELECT_PLATE,
            ROTATE_PLATE,
            ROTATING_PLATE_LEFT,
            ROTATING_PLATE_RIGHT,
            COMPLETED,
            FAILED
        }

        /// <summary>
        /// Beep played once per second while the countdown runs.
        /// </summary>
        SoundEffect m_pip;
        /// <summary>
        /// Seconds until the next beep. The first turn sets it to 0, so the first beep sounds on
        /// that same frame.
        /// </summary>
        float m_beep_timer;
        /// <summary>
        /// Opacity of the timer text. After a solve it fades from 1 to 0 over two seconds.
        /// </summary>
        float m_timer_alpha = 1f;
        SpriteFont m_font;
        /// <summary>
        /// Set by the first turn. While it is set, the countdown runs and A/B no longer re-enable
        /// back navigation. A solve clears it.
        /// </summary>
        bool m_update_timer;
        public Texture2D m_plate_bkg;
        public Texture2D m_cable;
        public Texture2D m_cable_end;
        public Texture2D m_mid_point;
        public Texture2D m_mid_point_screw;
        List<Plate> m_plates = new List<Plate>();
        /// <summary>
        /// Remaining countdown. Setup sets it to two minutes, and the Extras unlock compares
        /// against it.
        /// </summary>
        TimeSpan m_timer;
        /// <summary>
        /// In radians per second. A quarter turn of about 1.571 rad therefore takes about 0.39 s.
        /// </summary>
        float m_rotation_speed = 4;
        float m_rotation_dist = (float)(Math.PI * 0.5f);
        AlphaAnimation m_white_anim;
        /// <summary>
        /// Hold time after a solve before the ShelfOpen trigger fires.
        /// </summary>
        TimeSpan m_completed_timer;
        /// <summary>
        /// 0-based index into m_plates. A plate event sets it to the event's number minus 1, and
        /// the screwdriver resets it to 0.
        /// </summary>
        int m_current_plate;
        /// <summary>
        /// Decorative marker positions 80 px to the side of plates, which is halfway to the next
        /// plate in the row since plates sit 160 px apart. They are only drawn.
        /// </summary>
        List<Vector2> m_mid_points = new List<Vector2>();
        /// <summary>
        /// Signed target for the running turn: -π/2 for left and +π/2 for right.
        /// </summary>
        float m_rotation_stop;
        PUZZLE_STATE m_state;
        Texture2D m_LS;
        Texture2D m_a_button;
        Vector2 m_red_start;
        Vector2 m_red_end;
        Vector2 m_blue_start;
        Vector2 m_blue_end;
        /// <summary>
        /// Seconds of vibration left after the countdown runs out. It starts at 2.
        /// </summary>
        float m_failed_timer;
        Texture2D m_white;

        /// <summary>
        /// The 17 plate triggers are added here, before Setup runs, so they are the first entries
        /// of m_triggers that EnablePuzzleTriggers walks by index.
        /// </summary>
        public BombPuzzle(Game game, Area room) : base(game, room)
        {
            m_name = "BombPuzzle";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "BombPuzzle/bg")));

            //create a white pixel texture to use with the alpha anim
            m_white = new Texture2D(m_game.GraphicsDevice, 1, 1);
            // The pixel is set to white before SetData, so the texture is opaque white whatever
            // GetData returned.
            Color[] c = new Color[1];
            m_white.GetData(c);
            c[0] = Color.White;
            m_white.SetData(c);

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_use_text_fade = true;
            m_compass_dir = -0.047059f;

            m_font = m_room.m_CL.LoadFont("Fonts/SpriteFont3");

            //load stuff
            m_cable = m_room.m_CL.LoadTexture(m_room.m_content_path + "BombPuzzle/cable");
            m_cable_end = m_room.m_CL.LoadTexture(m_room.m_content_path + "BombPuzzle/cable_end");
            m_mid_point = m_room.m_CL.LoadTexture(m_room.m_content_path + "BombPuzzle/mid-point");
            m_mid_point_screw = m_room.m_CL.LoadTexture(m_room.m_content_path + "BombPuzzle/mid-point-screw");

            //load the HUD stuff
            m_LS = m_room.m_CL.LoadTexture("HUD/LS");
            m_a_button = m_room.m_CL.LoadTexture("HUD/a_button");

            //init the anims
            m_white_anim = new AlphaAnimation(m_game, 50, true, m_white);

            #region PLATES

            #region ROW 1
            // Layout trace: row 1 is at y 200 with x 482, 642, 802. Adding (-400, 80) to 802 gives
            // row 2 at 402, 562, 722, 882 and y 280. So the 4-plate rows sit 80 px left of the
            // 3-plate rows, and rows run at y 200, 280, 360, 440 and 520.
            Vector2 pos = new Vector2(482, 200);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.RED));
            m_mid_points.Add(pos + new Vector2(-80, 0));
            m_mid_points.Add(pos + new Vector2(80, 0));
            // Each event name ends with the 1-based plate number that HandleEvent parses back into
            // an index. The rectangle is built from half the plate's coordinates; for the plate at
            // (482, 200) it is Rectangle(231, 90, 251, 110).
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate1", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.YELLOW));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate2", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.YELLOW, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.RED));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_red_start = pos + new Vector2(0, -80);
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate3", Trigger.TRIGGER_TYPE.USE_SMALL));

            #endregion

            #region ROW 2
            pos += new Vector2(-400, 80);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.BLUE, Plate.CABLE_TYPE.BLUE));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_blue_start = pos + new Vector2(-80, 0);
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate4", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.YELLOW));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate5", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.BLUE, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.BLUE));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate6", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.YELLOW, Plate.CABLE_TYPE.BLUE, Plate.CABLE_TYPE.BLUE));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate7", Trigger.TRIGGER_TYPE.USE_SMALL));

            #endregion

            #region ROW 3
            pos += new Vector2(-400, 80);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.BLUE, Plate.CABLE_TYPE.BLUE));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_mid_points.Add(pos + new Vector2(-80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate8", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.BLUE, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.BLUE, Plate.CABLE_TYPE.RED));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate9", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.YELLOW, Plate.CABLE_TYPE.BLUE, Plate.CABLE_TYPE.BLUE, Plate.CABLE_TYPE.YELLOW));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate10", Trigger.TRIGGER_TYPE.USE_SMALL));

            #endregion

            #region ROW 4
            pos += new Vector2(-400, 80);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.YELLOW, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.YELLOW));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate11", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.BLUE, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.BLUE));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate12", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.YELLOW, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.RED));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate13", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.BLUE, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.BLUE));
            m_blue_end = pos + new Vector2(80, 0);
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate14", Trigger.TRIGGER_TYPE.USE_SMALL));

            #endregion

            #region ROW 5
            pos += new Vector2(-400, 80);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.YELLOW));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_mid_points.Add(pos + new Vector2(-80, 0));
            m_red_end = pos + new Vector2(0, 80);
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate15", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.RED, Plate.CABLE_TYPE.YELLOW, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.RED));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate16", Trigger.TRIGGER_TYPE.USE_SMALL));

            pos += new Vector2(160, 0);
            m_plates.Add(new Plate(pos, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.YELLOW, Plate.CABLE_TYPE.BLACK, Plate.CABLE_TYPE.YELLOW));
            m_mid_points.Add(pos + new Vector2(80, 0));
            m_triggers.Add(new CursorTrigger(m_game, new Rectangle((int)pos.X / 2 - 10, (int)pos.Y / 2 - 10, (int)pos.X / 2 + 10, (int)pos.Y / 2 + 10), "Room4.BombPuzzle.Plate17", Trigger.TRIGGER_TYPE.USE_SMALL));
            #endregion
            #endregion

            #region SETUP PUZZLE
            // The plates as constructed meet every condition of the red and blue checks in Update,
            // and these fixed turns move them away from that layout. Indices 10 and 16 are left as
            // built and are never checked.
            m_plates[0].SwitchCablesLeft();
            m_plates[1].SwitchCablesRight();
            m_plates[2].SwitchCablesLeft();
            m_plates[2].SwitchCablesLeft();
            m_plates[3].SwitchCablesLeft();
            m_plates[3].SwitchCablesLeft();
            m_plates[4].SwitchCablesLeft();
            m_plates[5].SwitchCablesRight();
            m_plates[6].SwitchCablesLeft();
            m_plates[6].SwitchCablesLeft();
            m_plates[7].SwitchCablesLeft();
            m_plates[8].SwitchCablesLeft();
            m_plates[9].SwitchCablesRight();
            m_plates[9].SwitchCablesRight();

            m_plates[11].SwitchCablesRight();
            m_plates[12].SwitchCablesRight();
            m_plates[13].SwitchCablesLeft();
            m_plates[14].SwitchCablesRight();
            m_plates[14].SwitchCablesRight();
            m_plates[15].SwitchCablesRight();
            m_plates[15].SwitchCablesRight();

            // GetRandom(1, 3140) times 0.001 gives a screw angle of up to about π rad; for
            // example, r = 1570 gives 1.57. m_prev_screw_rotation is set to match so the first
            // snap builds on this angle.
            for (int i = 0; i < m_plates.Count; i++)
            {
                if (m_plates[i] != null)
                {
                    int r = m_game.GetRandom(1, 3140);
                    m_plates[i].m_screw_rotation += r * 0.001f;
                    m_plates[i].m_prev_screw_rotation = m_plates[i].m_screw_rotation;
                }
            }
            #endregion
            m_pip = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/beep");
        }

        /// <summary>
        /// Drops references and releases the plates. Only m_white, which this view created itself,
        /// is disposed; the loaded textures are just dereferenced. The base class is cleared last.
        /// </summary>
        public override void Clear()
        {
            m_pip = null;

            if (m_white_anim != null)
            {
                m_white_anim.Clear();
                m_white_anim = null;
            }

            if (m_white != null)
            {
                m_white.Dispose();
                m_white = null;
            }

            m_font = null;
            m_plate_bkg = null;
            m_cable = null;
            m_cable_end = null;
            m_mid_point = null;
            m_mid_point_screw = null;
            for (int i = 0; i < m_plates.Count; i++)
            {
                if (m_plates[i] != null)
                {
                    m_plates[i].Clear();
                    m_plates[i] = null;
                }
            }
            m_plates.Clear();
            m_plates = null;

            m_mid_points.Clear();
            m_mid_points = null;

            m_LS = null;
            m_a_button = null;
            base.Clear();
        }

        /// <summary>
        /// The three triggers appended here must stay the last three entries of m_triggers, in this
        /// order. Update fires Count-3 (ShelfOpen) on a solve and Count-1 (GameOver) on timeout,
        /// and onBack and the screwdriver toggle Count-2 (zoom).
        /// </summary>
        public override void Setup()
        {
            //back navigator trigger event
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // Handled in HandleEvent, which turns the plate triggers off and returns to WAIT.
            m_back_trigger.m_event = "Room4.BombPuzzle.onBack";
            m_back_trigger.m_camera_rotation = new Vector2(-0.002554f, 1.523737f);

            ViewTrigger t = new ViewTrigger(m_game, this, m_room.GetView("ShelfOpen"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            t.m_event = "Room4.ShelfOpen.onReset";
            t.m_fade_to_black_speed = 1f;
            m_triggers.Add(t);

            CursorTrigger a;
            //zoom trigger event
            a = new CursorTrigger(m_game, Game.VIEW_RECT, "Room4.BombPuzzle.onZoom", Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(a);

            #region GAME_OVER
            t = new ViewTrigger(m_game, this, m_room.GetView("GameOver"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            t.m_fade_to_black_speed = 1f;
            m_triggers.Add(t);
            #endregion

            m_timer = new TimeSpan(0, 2, 0);
        }

        /// <summary>
        /// Returns to WAIT with plate triggers off. Plate orientations, m_timer and m_update_timer
        /// are left as they are.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_game.m_game_data.m_view = "View_1";
            m_state = PUZZLE_STATE.WAIT;
            m_timer_alpha = 1f;
            m_game.m_update_cursor = true;
            m_game.m_cursor.m_use_crosshair = false;
            EnablePuzzleTriggers(false);
        }

        /// <summary>
        /// Walks indices 0-16, the 17 plate triggers added first by the constructor.
        /// </summary>
        private void EnablePuzzleTriggers(bool enable)
        {
            for (int i = 0; i <= 16; i++)
            {
                if (m_triggers[i] != null)
                {
                    m_triggers[i].m_enabled = enable;
                }
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                #region ZOOM
                case "Room4.BombPuzzle.onZoom":
                    {
                        m_game.m_hud.ShowText("What's this ... some kind of bomb!?", m_use_text_fade);
                    }
                    break;
                #endregion

                #region onBack
                // Re-enables the zoom trigger (Count-2) that the screwdriver disabled.
                case "Room4.BombPuzzle.onBack":
                    {
                        EnablePuzzleTriggers(false);
                        m_triggers[m_triggers.Count - 2].m_enabled = true;
                        m_state = PUZZLE_STATE.WAIT;
                    }
                    break;
                #endregion
            }

            #region PLATE SELECTION
            // The prefix "Room4.BombPuzzle.Plate" is 22 characters long, so Substring(22) leaves
            // only the number. For example, "Room4.BombPuzzle.Plate14" gives "14" and index 13.
            // The back trigger and cursor are turned off so turning cannot be cut short by
            // navigation.
            if (s_event.IndexOf("Room4.BombPuzzle.Plate") == 0)
            {
                string plate;
                plate = s_event.Substring(22, s_event.Length - 22);
                Console.WriteLine("Plate: " + plate);
                m_current_plate = int.Parse(plate) - 1;
                m_state = PUZZLE_STATE.ROTATE_PLATE;
                m_back_trigger.m_enabled = false;
                m_game.m_show_cursor = false;
            }
            #endregion

            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                #region EVENT_SCREWDRIVER
                // Using this item starts the puzzle. The cursor is centred in the view and the
                // plate triggers are enabled, and returning true tells the caller that the item
                // was handled here.
                case "Screwdriver":
                    {
                        m_current_plate = 0;
                        m_state = PUZZLE_STATE.SELECT_PLATE;
                        m_game.m_update_cursor = true;
                        m_game.m_show_cursor = true;
                        m_game.m_inventory_enabled = false;
                        m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_cursor.m_state = Cursor.CURSOR_STATE.IDLE;

                        m_game.m_cursor.m_pos.X = Game.VIEW_RECT.Width / 2;
                        m_game.m_cursor.m_pos.Y = Game.VIEW_RECT.Height / 2;
                        m_game.m_cursor.onOut();

                        EnablePuzzleTriggers(true);
                        m_triggers[m_triggers.Count - 2].m_enabled = false;

                        m_game.m_hud.FadeIn();
                    }
                    return true;
                #endregion
            }

            return base.HandleUseEvent(s_event);
        }

        /// <summary>
        /// Everything after base.Update runs inside the try. Any exception is written to the
        /// console and the rest of that frame is skipped.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            try
            {
                KeyboardState keyState = Keyboard.GetState();

                switch (m_state)
                {
                    #region FAILED
                    // Once failed, this runs every frame and returns early, so no checks or
                    // countdown run after the timeout.
                    case PUZZLE_STATE.FAILED:
                        {
                            m_game.m_input_enabled = false;
                            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                            m_white_anim.Update(elapsed);

                            if (m_failed_timer > 0)
                            {
                                m_failed_timer -= (float)elapsed.TotalSeconds;
                                // With v = 2 - m_failed_timer, a timer of 1.5 gives 0.5 and any
                                // timer at or below 1 gives 1. Vibration ramps up over the first
                                // second and stays at full strength for the second.
                                float v = 2 - m_failed_timer;
                                if (v > 1f) v = 1f;

                                GamePad.SetVibration(Game.PLAYER_INDEX, v, v);
                            }
                            else
                            {
                                GamePad.SetVibration(Game.PLAYER_INDEX, 0f, 0f);
                                m_game.m_input_enabled = true;
                                m_game.FadeOutMusic();
                                // Count-1 is the GameOver trigger appended last in Setup.
                                m_game.ActivateTrigger(m_triggers[m_triggers.Count - 1]);
                            }
                        }
                        return;
                    #endregion

                    #region COMPLETED
                    case PUZZLE_STATE.COMPLETED:
                        {
                            m_game.m_show_cursor = false;
                            m_game.m_input_enabled = false;
                            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                            if (m_timer_alpha > 0f)
                            {
                                // At 0.5 per second, the text fades from 1 to 0 over two seconds,
                                // matching m_completed_timer.
                                m_timer_alpha -= (float)elapsed.TotalSeconds * 0.5f;
                                if (m_timer_alpha < 0f) m_timer_alpha = 0f;
                            }

                            m_completed_timer -= elapsed;
                            if (m_completed_timer.TotalSeconds <= 0)
                            {
                                m_game.m_input_enabled = true;
                                // Count-3 is the ShelfOpen trigger from Setup.
                                m_game.ActivateTrigger(m_triggers[m_triggers.Count - 3]);
                            }
                        }
                        return;
                    #endregion

                    #region SELECT_PLATE
                    case PUZZLE_STATE.SELECT_PLATE:
                        {
                            // Input is enabled so the cursor triggers can fire plate events.
                            m_game.m_input_enabled = true;
                        }
                        break;
                    #endregion

                    #region ROTATE_PLATE
                    case PUZZLE_STATE.ROTATE_PLATE:
                        {
                            // General input is disabled, and gamepad and keyboard are read
                            // directly here. Left is checked first, so when both left and right
                            // are held, the right check overwrites it and wins.
                            m_game.m_input_enabled = false;
                            //left
                            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Left == ButtonState.Pressed || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.2f || keyState.IsKeyDown(Keys.Left))
                            {
                                m_state = PUZZLE_STATE.ROTATING_PLATE_LEFT;
                                m_rotation_stop = -m_rotation_dist;
                                // Only the first turn starts the countdown and hides the HUD.
                                if (!m_update_timer)
                                {
                                    m_update_timer = true;
                                    m_beep_timer = 0f;
                                    m_back_trigger.m_enabled = false;
                                    m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                                }
                            }
                            //right
                            if (GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.2f || keyState.IsKeyDown(Keys.Right))
                            {
                                m_state = PUZZLE_STATE.ROTATING_PLATE_RIGHT;
                                m_rotation_stop = m_rotation_dist;
                                if (!m_update_timer)
                                {
                                    m_update_timer = true;
                                    m_beep_timer = 0f;
                                    m_back_trigger.m_enabled = false;
                                    m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                                }
                            }

                            // A and B are edge-detected through shared flags in m_game, so a held
                            // button acts only once. Back navigation comes back only if the
                            // countdown has not started.
                            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || keyState.IsKeyDown(Keys.A))
                            {
                                if (!m_game.m_a_pressed)
                                {
                                    m_game.m_a_pressed = true;
                                    m_state = PUZZLE_STATE.SELECT_PLATE;
                                    m_game.m_show_cursor = true;
                                    if (!m_update_timer)
                                    {
                                        m_back_trigger.m_enabled = true;
                                    }
                                }
                            }
                            else
                            {
                                m_game.m_a_pressed = false;
                            }

                            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || keyState.IsKeyDown(Keys.B))
                            {
                                if (!m_game.m_b_pressed)
                                {
                                    m_game.m_b_pressed = true;
                                    m_state = PUZZLE_STATE.SELECT_PLATE;
                                    m_game.m_show_cursor = true;
                                    if (!m_update_timer)
                                    {
                                        m_back_trigger.m_enabled = true;
                                    }
                                }
                            }
                            else
                            {
                                m_game.m_b_pressed = false;
                            }
                        }
                        break;
                    #endregion

                    #region ROTATING_PLATE_LEFT
                    // At 60 fps a frame adds about 4/60 = 0.067 rad, so about 24 frames pass
                    // -1.571 rad. The snap below removes the overshoot.
                    case PUZZLE_STATE.ROTATING_PLATE_LEFT:
                        {
                            m_game.m_input_enabled = false;
                            m_plates[m_current_plate].m_rotation -= m_rotation_speed * (float)elapsed.TotalSeconds;
                            m_plates[m_current_plate].m_screw_rotation -= m_rotation_speed * (float)elapsed.TotalSeconds;
                            if (m_plates[m_current_plate].m_rotation <= m_rotation_stop)
                            {
                                m_state = PUZZLE_STATE.ROTATE_PLATE;
                                // m_rotation goes back to 0 while the cable types are permuted, so
                                // the picture stays at the quarter turn. The screw is set to
                                // exactly the previous angle plus the stop.
                                m_plates[m_current_plate].m_rotation = 0f;
                                m_plates[m_current_plate].m_screw_rotation = m_plates[m_current_plate].m_prev_screw_rotation + m_rotation_stop;
                                m_plates[m_current_plate].m_prev_screw_rotation = m_plates[m_current_plate].m_screw_rotation;
                                m_plates[m_current_plate].SwitchCablesLeft();
                            }
                        }
                        break;
                    #endregion

                    #region ROTATING_PLATE_RIGHT
                    case PUZZLE_STATE.ROTATING_PLATE_RIGHT:
                        {
                            m_game.m_input_enabled = false;
                            m_plates[m_current_plate].m_rotation += m_rotation_speed * (float)elapsed.TotalSeconds;
                            m_plates[m_current_plate].m_screw_rotation += m_rotation_speed * (float)elapsed.TotalSeconds;

                            if (m_plates[m_current_plate].m_rotation >= m_rotation_stop)
                            {
                                m_state = PUZZLE_STATE.ROTATE_PLATE;
                                m_plates[m_current_plate].m_rotation = 0f;
                                m_plates[m_current_plate].m_screw_rotation = m_plates[m_current_plate].m_prev_screw_rotation + m_rotation_stop;
                                m_plates[m_current_plate].m_prev_screw_rotation = m_plates[m_current_plate].m_screw_rotation;
                                m_plates[m_current_plate].SwitchCablesRight();
                            }
                        }
                        break;
                        #endregion
                }

                #region CHECK_PLATES
                // Runs every frame in every state except COMPLETED and FAILED, WAIT included. Red
                // runs through indices 2, 1, 4, 0, 3, 7, 8, 12, 15, 14 and blue through 3, 7, 11,
                // 8, 5, 6, 9, 13, so 3, 7 and 8 carry both colours. Symmetric plates accept two
                // orientations; for example, index 11 (BLACK, BLUE, BLACK, BLUE) still passes
                // after a half turn.
                bool red_ok = false;
                bool blue_ok = false;

                if (
                   m_plates[2].m_cables[0].m_type == Plate.CABLE_TYPE.RED
                && m_plates[2].m_cables[2].m_type == Plate.CABLE_TYPE.RED
                && m_plates[1].m_cables[3].m_type == Plate.CABLE_TYPE.RED
                && m_plates[1].m_cables[1].m_type == Plate.CABLE_TYPE.RED
                && m_plates[4].m_cables[3].m_type == Plate.CABLE_TYPE.RED
                && m_plates[4].m_cables[0].m_type == Plate.CABLE_TYPE.RED
                && m_plates[0].m_cables[3].m_type == Plate.CABLE_TYPE.RED
                && m_plates[0].m_cables[2].m_type == Plate.CABLE_TYPE.RED
                && m_plates[3].m_cables[0].m_type == Plate.CABLE_TYPE.RED
                && m_plates[3].m_cables[3].m_type == Plate.CABLE_TYPE.RED
                && m_plates[7].m_cables[0].m_type == Plate.CABLE_TYPE.RED
                && m_plates[7].m_cables[3].m_type == Plate.CABLE_TYPE.RED
                && m_plates[8].m_cables[2].m_type == Plate.CABLE_TYPE.RED
                && m_plates[8].m_cables[3].m_type == Plate.CABLE_TYPE.RED
                && m_plates[12].m_cables[0].m_type == Plate.CABLE_TYPE.RED
                &&  m_plates[12].m_cables[2].m_type == Plate.CABLE_TYPE.RED
                && m_plates[15].m_cables[0].m_type == Plate.CABLE_TYPE.RED
                && m_plates[15].m_cables[2].m_type == Plate.CABLE_TYPE.RED
                && m_plates[14].m_cables[3].m_type == Plate.CABLE_TYPE.RED
                && m_plates[14].m_cables[1].m_type == Plate.CABLE_TYPE.RED
                    )
                {
                    red_ok = true;
                }

                if (
                    m_plates[3].m_cables[2].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[3].m_cables[1].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[7].m_cables[2].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[7].m_cables[1].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[11].m_cables[2].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[11].m_cables[3].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[8].m_cables[1].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[8].m_cables[0].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[5].m_cables[2].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[5].m_cables[3].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[6].m_cables[2].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[6].m_cables[1].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[9].m_cables[3].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[9].m_cables[1].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[13].m_cables[2].m_type == Plate.CABLE_TYPE.BLUE
                    && m_plates[13].m_cables[3].m_type == Plate.CABLE_TYPE.BLUE
                    )
                {
                    blue_ok = true;
                }

                if (red_ok)
                    if (blue_ok)
                    {
                        // Stopping the countdown here also stops the beeps.
                        m_update_timer = false;
                           #region COMPLETED
                        m_game.m_show_cursor = false;
                        m_completed_timer = new TimeSpan(0, 0, 2);
                        m_state = PUZZLE_STATE.COMPLETED;
                        // TotalMinutes >= 1.2 means at least 72 of the 120 seconds remain, so the
                        // solve came within 48 seconds of the first turn. The unlock happens once
                        // per settings.
                        if (m_timer.TotalMinutes >= 1.2 && !m_game.m_game_settings.m_extras5_unlocked)
                        {
                            m_game.m_game_settings.m_extras5_unlocked = true;
                            m_game.m_input_enabled = true;
                            m_game.m_hud.ShowText("Extras Unlocked: Bomb Expert", true);
                        }
                        return;
                        #endregion
                    }
                #endregion

                // The countdown and beeps run only after the first turn has set m_update_timer.
                if (m_state != PUZZLE_STATE.COMPLETED && m_state != PUZZLE_STATE.FAILED)
                {
                    if (m_update_timer)
                    {
                        m_game.m_hud.m_state = HUD.HUD_STATE.NONE;

                        // Adding 1 back instead of resetting keeps a one-second cadence despite
                        // uneven frame times.
                        m_beep_timer -= (float)elapsed.TotalSeconds;
                        if (m_beep_timer <= 0)
                        {
                            m_beep_timer += 1f;
                            m_game.PlaySound(m_pip, 0.5f);
                        }

                        #region TIMER
                        m_timer -= elapsed;
                        if (m_timer.TotalSeconds <= 0)
                        {
                            // Clamping to zero makes the display read 00:00:00 rather than a
                            // negative span.
                            m_timer = new TimeSpan(0, 0, 0);
                            #region BOOM!
                            m_state = PUZZLE_STATE.FAILED;
                            m_game.m_show_cursor = false;
                            m_game.m_hud.FadeOut();
                            m_failed_timer = 2f;
                            m_game.m_game_menu_enabled = false;
                            m_white_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                            #endregion
                        }
                        #endregion
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("BombPuzzle.Update: " + e.Message);
            }
        }

        /// <summary>
        /// Later draws land on top: base view, plates, markers, timer, failure flash, then control
        /// hints.
        /// </summary>
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            int i;
            for (i = 0; i < m_plates.Count; i++)
            {
                if (m_plates[i] != null)
                {
                    // The current plate is drawn selected unless the puzzle is completed.
                    if (i != m_current_plate || m_state == PUZZLE_STATE.COMPLETED)
                        m_plates[i].Draw(SB, m_plate_bkg, m_cable, m_cable_end, m_mid_point_screw, false);
                    else
                        m_plates[i].Draw(SB, m_plate_bkg, m_cable, m_cable_end, m_mid_point_screw, true);
                }
            }

            #region DRAW_MIDPOINTS
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            for (i = 0; i < m_mid_points.Count; i++)
            {
                if (m_mid_points[i] != null)
                {
                    SB.Draw(m_mid_point, m_mid_points[i], null, Color.LightSteelBlue, 0f, new Vector2(m_mid_point.Width * 0.5f, m_mid_point.Height * 0.5f), 1f, SpriteEffects.None, 0);
                }
            }
            SB.End();
            #endregion

            #region TIMER
            // TimeSpan.ToString gives "hh:mm:ss" and adds ".fffffff" when there are fractional
            // seconds, and the first 8 characters keep "hh:mm:ss". For example, 1 min 23.5 s gives
            // "00:01:23".
            string str = m_timer.ToString();
            str = str.Substring(0, 8);
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            SB.DrawString(m_font, str, new Vector2(Game.TS_AREA.Location.X + 83, Game.TS_AREA.Location.Y + 109), new Color(255, 66, 66, 255) * m_timer_alpha);
            SB.End();
            #endregion

            if (m_state == PUZZLE_STATE.FAILED)
            {
                m_white_anim.Draw(SB);
            }

            #region LS_A_ANIM
            // Hints appear during plate selection and turning only.
            if (m_state != PUZZLE_STATE.COMPLETED && m_state != PUZZLE_STATE.FAILED && m_state != PUZZLE_STATE.WAIT)
            {
                Vector2 pos = Vector2.Zero;
                pos.X = Game.TS_AREA.Left;
                // The LS icon is placed so that, after the +7 and later +LS.Height+10-7 offsets,
                // the A button's bottom lands exactly on TS_AREA.Bottom, with a 10 px gap between
                // the two icons.
                pos.Y = Game.TS_AREA.Bottom - m_LS.Height - 10 - m_a_button.Height;

                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_LS, pos, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
                SB.End();

                pos.X += m_LS.Width + 10;
                pos.Y += 7f;
                m_game.m_hud.DrawText(SB, "SELECT/ROTATE", pos, m_game.m_hud.m_color * m_game.m_hud.m_alpha);

                // Integer division centres the A button under the LS icon, rounding down on odd
                // differences.
                pos.X = Game.TS_AREA.Left + (m_LS.Width - m_a_button.Width) / 2;
                pos.Y += m_LS.Height + 10 - 7;

                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_a_button, pos, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
                SB.End();

                pos.X += m_a_button.Width + (m_LS.Width - m_a_button.Width) / 2 + 10;
                m_game.m_hud.DrawText(SB, "USE", pos, m_game.m_hud.m_color * m_game.m_hud.m_alpha);
            }
            #endregion
        }
    }
}
