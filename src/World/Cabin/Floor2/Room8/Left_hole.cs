/*
 * Shows a zoomed close-up of a hole in Room8 with three pickups: a pipe, a diary page and a cross,
 * each drawn over the background while its flag is set. Setup creates one cursor trigger per item
 * in that order and restores removals from saved state; the removal methods rely on those trigger
 * indices. Clicking an item asks the inventory first. The follow-up Pickup event saves the item as
 * gone, hides it, disables its trigger and passes a game-level event on. The back trigger returns
 * to View_1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor2.Room8
{
    class Left_hole : View
    {
        private Texture2D m_pipe;
        private Texture2D m_note;
        private Texture2D m_cross;

        /// <summary>
        /// All three items show until Setup or a pickup finds them removed.
        /// </summary>
        private bool m_show_pipe = true;
        private bool m_show_note = true;
        private bool m_show_cross = true;

        public Left_hole(Game game, Area room)
            : base(game, room)
        {
            m_name = "Left_hole";

            // scenes
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_hole")));
            m_pipe = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_hole_pipe");
            m_note = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_hole_note");
            m_cross = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_hole_cross");

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;

            

            // camera orientation
            m_compass_dir = -1.0875f;
        }

        public override void Clear()
        {
            m_pipe = null;
            m_note = null;
            m_cross = null;

            base.Clear();
        }

        public override void Setup()
        {
            // back trigger
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // Returns to View_1 facing the same direction as m_compass_dir.
            m_back_trigger.m_camera_rotation = new Vector2(0.0375f, -1.0875f);

            // triggers
            CursorTrigger t = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_hole_pipe", "Pipe", Trigger.TRIGGER_TYPE.USE);
            // Index 0 is the pipe, 1 the note and 2 the cross; the removal methods disable
            // triggers by these indices, so this order must stay.
            m_triggers.Add(t);

            t = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_hole_note", "DiaryPage04", Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(t);

            t = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_hole_cross", "Cross", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(t);

            // states
            if (m_game.m_game_data.GetState("Cabin.Floor2.Room8.Pipe") == "0")
            {
                // A saved "0" means the item was taken earlier, so it starts hidden and unusable.
                HandlePipeRemoved();
            }

            if (m_game.m_game_data.GetState("Cabin.Floor2.Room8.Note") == "0")
            {
                HandleNoteRemoved();
            }

            if (m_game.m_game_data.GetState("Cabin.Floor2.Room8.Cross") == "0")
            {
                HandleCrossRemoved();
            }
        }

        public override void Reset()
        {
            base.Reset();

            
        }

        private void HandlePipeRemoved()
        {
            // Each removal method saves "0" under the item's key, hides the sprite and disables
            // its trigger. The note is saved under Note, although its events use DiaryPage04.
            m_game.m_game_data.SetState("Cabin.Floor2.Room8.Pipe", "0");
            m_show_pipe = false;
            m_triggers[0].m_enabled = false;
        }

        private void HandleNoteRemoved()
        {
            m_game.m_game_data.SetState("Cabin.Floor2.Room8.Note", "0");
            m_show_note = false;
            m_triggers[1].m_enabled = false;
        }

        private void HandleCrossRemoved()
        {
            m_game.m_game_data.SetState("Cabin.Floor2.Room8.Cross", "0");
            m_show_cross = false;
            m_triggers[2].m_enabled = false;
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Pipe":
                case "DiaryPage04":
                case "Cross":
                    // Clicking only asks the inventory; nothing is removed until the matching
                    // Pickup event arrives.
                    m_game.m_inventory.AskPickup(s_event);
                    break;
                case "PickupPipe":
                    HandlePipeRemoved();
                    // Tells the game the item has left this room, after the local state is
                    // updated.
                    m_game.HandleEvent("Cabin.Floor2.Room8.Pipe");
                    break;
                case "PickupDiaryPage04":
                    HandleNoteRemoved();
                    m_game.HandleEvent("Cabin.Floor2.Room8.Note");
                    break;
                case "PickupCross":
                    HandleCrossRemoved();
                    m_game.HandleEvent("Cabin.Floor2.Room8.Cross");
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
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            if (m_show_pipe)
            {
                SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                // Each item is drawn at twice its size at a fixed screen position over the
                // zoom_hole scene; for example, the pipe sits at (362, 218).
                SB.Draw(m_pipe, new Vector2(354f + 8f, 194f + 24f), null, Color.White, 0f, Vector2.Zero, 2f, SpriteEffects.None, 0f);
                SB.End();
            }

            if (m_show_note)
            {
                SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                SB.Draw(m_note, new Vector2(122f + 180, 343f + 97), null, Color.White, 0f, Vector2.Zero, 2f, SpriteEffects.None, 0f);
                SB.End();
            }

            if (m_show_cross)
            {
                SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                SB.Draw(m_cross, new Vector2(760f + 32f, 351f + 87f), null, Color.White, 0f, Vector2.Zero, 2f, SpriteEffects.None, 0f);
                SB.End();
            }
        }
    }
}
