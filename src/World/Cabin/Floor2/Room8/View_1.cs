/*
 * A skybox room view with six face textures, a coin image on the right wall and left-wall overlays
 * for a picture puzzle. The constructor loads the textures, and Setup builds five cursor triggers
 * in a fixed order and then reapplies saved game state. HandleEvent routes pickup, door and state
 * events to the Handle methods. Those methods add or remove layer images and switch triggers on or
 * off by their index in m_triggers. The indices 1 to 3 used there assume Setup's triggers are the
 * first entries of that list, in the order they are added.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.World.Cabin.Floor2.Room8
{
    class View_1 : SkyboxView
    {
        private Texture2D m_left_completed1;
        private Texture2D m_left_completed2;
        private Texture2D m_left_pipe;
        private Texture2D m_left_note;
        private Texture2D m_left_cross;
        /// <summary>
        /// The value -1 means the item's overlay is not on the left wall. Otherwise the field holds
        /// the id returned by AddLeftLayerImage, which is later passed to RemoveLeftLayerImage.
        /// </summary>
        private int m_left_pipe_id = -1;
        private int m_left_note_id = -1;
        private int m_left_cross_id = -1;

        public View_1(Game game, Area room) : base(game, room, 1280)
        {
            m_name = "View_1";
            // front
            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "front"));
            // back
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "back"));
            // left
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "left"));
            // These five textures are only kept, not layered here; HandlePicturePuzzle adds them
            // when the puzzle state reaches stage "1" or "2".
            m_left_completed1 = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_completed1");
            m_left_completed2 = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_completed2");
            m_left_pipe = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_pipe");
            m_left_note = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_note");
            m_left_cross = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_cross");
            // right
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "right"));
            // right_coin 24x12 1304:1244
            m_SBS.AddRightLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "right_coin"), new Rectangle(1304 - 719, 1244 - 440, 24, 12));
            // up
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "up"));
            // down
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "down"));

            // The skybox scene must be in m_scenes for the view's base class to use it.
            m_scenes.Add(m_SBS);

            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.FRONT);

        }

        /// <summary>
        /// Only the overlay texture references are dropped here; the face textures were handed to
        /// m_SBS and are left to base.Clear.
        /// </summary>
        public override void Clear()
        {
            m_left_completed1 = null;
            m_left_completed2 = null;
            m_left_pipe = null;
            m_left_note = null;
            m_left_cross = null;
            base.Clear();
        }

        public override void Setup()
        {
            // Trigger order sets the indices used elsewhere: 0 back door, 1 coin, 2 left frame, 3
            // left hole, 4 left room.
            SkyBoxCursorTrigger t = new SkyBoxCursorTrigger(
                m_game,
                m_room.m_CL,
                m_room.m_content_path + "Collision/back_door",
                "Floor2.Room8.onBackDoor",
                Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(t);
            m_triggers.Add(t);

            t = new SkyBoxCursorTrigger(
                m_game,
                m_room.m_CL,
                m_room.m_content_path + "Collision/right_coin",
                "Coin",
                Trigger.TRIGGER_TYPE.USE_SMALL);
            m_SBS.AddRightTrigger(t);
            m_triggers.Add(t);

            // The ViewTrigger carries the event name Floor2.Room8.PicturePuzzle.onReset in
            // m_event.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("PicturePuzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_event = "Floor2.Room8.PicturePuzzle.onReset";
            t = new SkyBoxCursorTrigger(
                m_game,
                m_room.m_CL,
                m_room.m_content_path + "Collision/left_frame",
                vt,
                Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddLeftTrigger(t);
            m_triggers.Add(t);

            vt = new ViewTrigger(m_game, this, m_room.GetView("Left_hole"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            t = new SkyBoxCursorTrigger(
                m_game,
                m_room.m_CL,
                m_room.m_content_path + "Collision/left_hole",
                vt,
                Trigger.TRIGGER_TYPE.ZOOM);
            // The hole trigger starts off; stage 2 of the puzzle turns it on, and it goes off
            // again once the pipe, note and cross have all been removed.
            t.m_enabled = false;
            m_SBS.AddLeftTrigger(t);
            m_triggers.Add(t);

            t = new SkyBoxCursorTrigger(
                m_game,
                m_room.m_CL,
                m_room.m_content_path + "Collision/left_room",
                "Floor2.Room8.onLeftRoom",//Floor2.Room9
                Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddLeftTrigger(t);
            m_triggers.Add(t);

            // Order matters: the puzzle is restored before the pipe, note and cross. Their
            // handlers only remove overlays whose ids were set by stage 2, so called earlier they
            // would find -1 and leave the items drawn.
            if (m_game.m_game_data.GetState("Cabin.Floor2.Room8.Coin") == "0")
            {
                HandleCoinRemoved();
            }

            // Any non-empty value leads here, but HandlePicturePuzzle acts only on "1" or "2".
            if (m_game.m_game_data.GetState("Cabin.Floor2.Room8.PicturePuzzle.Completed") != "")
            {
                HandlePicturePuzzle();
            }

            if (m_game.m_game_data.GetState("Cabin.Floor2.Room8.Pipe") == "0")
            {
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
            // After the base reset, the cursor, inventory and input are switched back on for this
            // view.
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
            m_game.m_input_enabled = true;
        }

        // ===========
        // = HANDLE =
        // ===========

        private void HandleCoinRemoved()
        {
            // Saving "0" makes Setup hide the coin again on the next visit. The coin is the only
            // right layer image the constructor adds, so it is index 0, and trigger 1 is its
            // trigger.
            m_game.m_game_data.SetState("Cabin.Floor2.Room8.Coin", "0");
            m_SBS.RemoveRightLayerImage(0);
            m_triggers[1].m_enabled = false;
        }

        private void HandlePicturePuzzle()
        {
            // Stage "1" shows only the first completed picture. Stage "2" swaps it for the second
            // picture, adds the three items and moves the left-wall interaction from the frame to
            // the hole.
            switch (m_game.m_game_data.GetState("Cabin.Floor2.Room8.PicturePuzzle.Completed"))
            {
                case "1":
                    m_SBS.AddLeftLayerImage(m_left_completed1, new Rectangle(858, 1191 - 589, m_left_completed1.Width, m_left_completed1.Height));
                    
                    break;

                case "2":
                    // Stage 2 also removes left layer 0, stage 1's picture, where stage 1 added it.
                    m_SBS.RemoveLeftLayerImage(0);
                    m_SBS.AddLeftLayerImage(m_left_completed2, new Rectangle(854, 987 - 489, m_left_completed2.Width, m_left_completed2.Height));
                    // The returned ids are stored so that each item can be removed on its own
                    // later.
                    m_left_pipe_id = m_SBS.AddLeftLayerImage(m_left_pipe, new Rectangle(913, 1197 - 508, m_left_pipe.Width, m_left_pipe.Height));
                    m_left_note_id = m_SBS.AddLeftLayerImage(m_left_note, new Rectangle(916, 1227 - 514, m_left_note.Width, m_left_note.Height));
                    m_left_cross_id = m_SBS.AddLeftLayerImage(m_left_cross, new Rectangle(981, 1228 - 514, m_left_cross.Width, m_left_cross.Height));
                    // Trigger 2 is the frame and trigger 3 is the hole.
                    m_triggers[2].m_enabled = false;
                    m_triggers[3].m_enabled = true;
                    break;
            }
        }

        private void HandlePipeRemoved()
        {
            // With id -1, either stage 2 was never reached or the pipe is already gone, so a
            // repeated event does nothing.
            if (m_left_pipe_id != -1)
            {
                m_SBS.RemoveLeftLayerImage(m_left_pipe_id);
                m_left_pipe_id = -1;
                // Example: after the pipe and note are gone the cross id is still set, so the hole
                // stays active; removing the cross then makes all three -1 and disables trigger 3.
                if (m_left_pipe_id == -1 && m_left_note_id == -1 && m_left_cross_id == -1)
                {
                    m_triggers[3].m_enabled = false;
                }
            }
        }

        private void HandleNoteRemoved()
        {
            // Same guard and last-item check as for the pipe, applied to the note.
            if (m_left_note_id != -1)
            {
                m_SBS.RemoveLeftLayerImage(m_left_note_id);
                m_left_note_id = -1;
                if (m_left_pipe_id == -1 && m_left_note_id == -1 && m_left_cross_id == -1)
                {
                    m_triggers[3].m_enabled = false;
                }
            }
        }

        private void HandleCrossRemoved()
        {
            // Same guard and last-item check as for the pipe, applied to the cross.
            if (m_left_cross_id != -1)
            {
                m_SBS.RemoveLeftLayerImage(m_left_cross_id);
                m_left_cross_id = -1;
                if (m_left_pipe_id == -1 && m_left_note_id == -1 && m_left_cross_id == -1)
                {
                    m_triggers[3].m_enabled = false;
                }
            }
        }

        // ==========
        // = EVENT =
        // =========

        public override void HandleEvent(string s_event)
        {
            // Events fall into three groups: inventory pickup, door changes, and state keys named
            // after the game_data entries that Setup reads.
            switch (s_event)
            {
                //==========
                // INVENTORY
                //==========
                case "Coin":
                    // The coin trigger's event only asks the inventory to pick it up; the wall is
                    // changed when "PickupCoin" arrives.
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupCoin":
                    // Only the view the room is currently showing removes the coin, so the pickup
                    // event changes nothing here while another view is shown.
                    if (m_room.m_current_view != this)
                    {
                        break;
                    }
                    HandleCoinRemoved();
                    break;

                // ======
                // = DOORS =
                // ======

                case "Floor2.Room8.onBackDoor":
                    // Music is faded before going back to the hallway, and the flag and vector are
                    // passed to ChangeArea as given.
                    m_game.FadeOutMusic();
                    m_game.ChangeArea("Cabin.Floor2.Hallway", "View_1", true, new Vector2(0.039923f, 1.462612f));
                    break;

                case "Floor2.Room8.onLeftRoom":
                    // The move into Room9 does not fade the music.
                    m_game.ChangeArea("Cabin.Floor2.Room9", "View_1", false);
                    break;

                // ========
                // = STATES =
                // =========

                case "Cabin.Floor2.Room8.PicturePuzzle.Completed":
                    // These run when a state key arrives as an event, repeating what Setup does
                    // for the saved state on entry.
                    HandlePicturePuzzle();
                    break;

                case "Cabin.Floor2.Room8.Pipe":
                    HandlePipeRemoved();
                    break;

                case "Cabin.Floor2.Room8.Note":
                    HandleNoteRemoved();
                    break;

                case "Cabin.Floor2.Room8.Cross":
                    HandleCrossRemoved();
                    break;
            }

            // The base handler runs after every event, whether or not a case above matched.
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            // No use events are handled here; all are passed to the base class.
            return base.HandleUseEvent(s_event);
        }

        // ==========
        // = UPDATE =
        // =========

        public override void Update(TimeSpan elapsed)
        {
            // There is no per-frame logic of its own; updating is left to the base view.
            base.Update(elapsed);
        }

        // ==========
        // = RENDER =
        // =========

        public override void Draw(SpriteBatch SB)
        {
            // Drawing is left to the base view, which draws the registered scenes.
            base.Draw(SB);
        }

    }
}
