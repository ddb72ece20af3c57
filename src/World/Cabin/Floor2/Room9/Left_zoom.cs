/*
 * A close-up of a ball puzzle that swaps to its open picture once the puzzle is solved, then shows
 * a toy raccoon that can be collected. Two cursor triggers work as a pair: index 0 leads into the
 * BallsPuzzle view, and index 1 picks up the toy but stays off until the puzzle is completed.
 * Setup restores the picture, the toy and both triggers from saved state, and HandleEvent applies
 * the same changes live. Draw paints the toy over the scene while m_show_toy is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.World.Cabin.Floor2.Room9
{
    class Left_zoom : View
    {
        private Texture2D m_toy;

        /// <summary>
        /// False until the puzzle is completed; Draw checks it every frame.
        /// </summary>
        private bool m_show_toy;

        public Left_zoom(Game game,Area room)
            : base(game,room)
        {
            m_name = "Left_zoom";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_ballpuzzle")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_ballpuzzle_open")));

            m_toy=m_room.m_CL.LoadTexture(m_room.m_content_path + "raccoon");

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 9.630521f;
        }

        public override void Clear()
        {
            m_toy = null;
            
            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_camera_rotation = new Vector2(0.291159f, 11.02776f);

            // Not added to m_triggers itself; the cursor trigger below fires it, fading to
            // BallsPuzzle and raising onReset there.
            ViewTrigger trigger = new ViewTrigger(m_game, this, m_room.GetView("BallsPuzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            trigger.m_fade_to_black_speed = 1.0f;
            trigger.m_event = "Floor2.Room9.BallsPuzzle.onReset";
            CursorTrigger cur_trigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_zoom_puzzle", trigger, Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(cur_trigger);

            cur_trigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/raccoon", "ToyRaccoon", Trigger.TRIGGER_TYPE.USE);
            cur_trigger.m_enabled = false;
            m_triggers.Add(cur_trigger);

            if (m_game.m_game_data.GetState("Cabin.Floor2.Room9.BallsPuzzle.Completed") == "1")
            {
                HandleBallsPuzzleCompleted();
            }

            // Runs after the completion check: with both flags saved, the completion handler first
            // shows the toy and enables its trigger, then this handler hides the toy and disables
            // both triggers.
            if (m_game.m_game_data.GetState("Cabin.Floor2.Room9.Left_zoom.Raccoon") == "0")
            {
                HandleToyRemoved();
            }

        }

        public override void Reset()
        {
            base.Reset();
            m_game.m_inventory_enabled = true;
        }

        private void HandleBallsPuzzleCompleted()
        {
            ChangeScene(1);
            m_show_toy = true;
            // Once the puzzle is solved it can no longer be entered; only the toy trigger stays
            // active.
            m_triggers[0].m_enabled = false;
            m_triggers[1].m_enabled = true;
        }

        private void HandleToyRemoved()
        {
            // "0" marks the toy as taken, and Setup reads the same key back.
            m_game.m_game_data.SetState("Cabin.Floor2.Room9.Left_zoom.Raccoon", "0");
            m_show_toy = false;
            m_triggers[0].m_enabled = false;
            m_triggers[1].m_enabled = false;
        }

        public override void HandleEvent(String s_event)
        {
            switch (s_event)
            {
                case "Cabin.Floor2.Room9.BallsPuzzle.Completed":
                    HandleBallsPuzzleCompleted();
                    break;

                case "ToyRaccoon":
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                // Confirmation from the pickup prompt opened by the "ToyRaccoon" case; the view
                // updates itself before passing the event on to the game.
                case "PickupToyRaccoon":
                    HandleToyRemoved();
                    m_game.HandleEvent("Cabin.Floor2.Room9.Left_zoom.Raccoon");
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override Boolean HandleUseEvent(String s_event)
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
            if (m_show_toy)
            {
                // Uses its own Begin/End pair after base.Draw, so the toy lands over the scene at
                // 470,274, drawn from its top-left corner at twice its texture size.
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_toy, new Vector2(470, 274), null, Color.White, 0, Vector2.Zero, 2.0f, SpriteEffects.None, 0);
                SB.End();
            }
        }

    }
}
