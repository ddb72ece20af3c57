/*
 * Shows the hallway front close-up as a single static scene, with the navigator off and only a
 * back control on the HUD. Setup wires the back trigger to View_1 and adds one rectangular cursor
 * trigger that fades to the Puzzle1 view. The other overrides pass straight through to View.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.World.Cabin.Floor2.Hallway
{
    internal class Front_zoom : View
    {
        public Front_zoom(Game game, Area room) : base(game, room)
        {
            m_name = "Front_zoom";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "front_zoom")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = -0.300f;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();

            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_camera_rotation = new Vector2(0.15f, 0.0875f);

            ViewTrigger v_puzzle1 = new ViewTrigger(m_game, this, m_room.GetView("Puzzle1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // Taking this trigger raises Floor2.Hallway.Puzzle1.onReset along with the transition,
            // each time the puzzle is entered from here.
            v_puzzle1.m_event = "Floor2.Hallway.Puzzle1.onReset";
            
            // The clickable area is a fixed 414 by 255 rectangle whose top-left corner is at (186,
            // 84) in screen coordinates.
            CursorTrigger c_trigger = new CursorTrigger(m_game, new Rectangle(186, 84, 414, 255), v_puzzle1, Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(c_trigger);
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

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
