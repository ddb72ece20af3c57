/*
 * The basement's entry view, reached by climbing down the hatch in room 1. The bed on the front
 * side zooms to Bed_zoom, the letter plates on the left side open Left_puzzle and the right side
 * leads on to View_2. Solving the puzzle closes it for good, and the return to this view after it
 * starts the haunting.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Basement
{
    class View_1 : BasementView
    {
        public View_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "View_1";

            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/back"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/left"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/right"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/up"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_1/down"));

            m_scenes.Add(m_SBS);
            // North is on the right, so facing the bed reads the same heading as Bed_zoom.
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.RIGHT);
        }

        public override void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Trigger order: 0 bed, 1 left puzzle, 2 View_2. HandleLeftPuzzleCompleted disables index 1.
        /// </summary>
        public override void Setup()
        {
            base.Setup();

            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("Bed_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            SkyBoxCursorTrigger t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_1_bed", vt, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddFrontTrigger(t);
            m_triggers.Add(t);

            // The puzzle is sent its reset event on every entry, so each attempt starts with the
            // plates back in their row.
            vt = new ViewTrigger(m_game, this, m_room.GetView("Left_puzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_event = "Basement.Left_puzzle.onReset";
            t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_1_puzzle", vt, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddLeftTrigger(t);
            m_triggers.Add(t);

            vt = new ViewTrigger(m_game, this, m_room.GetView("View_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_1_right", vt, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddRightTrigger(t);
            m_triggers.Add(t);

            // "1" is a solved puzzle whose haunting has not begun yet, "3" a haunting already
            // started; either way the puzzle stays closed.
            if (m_game.m_game_data.GetState("Cabin.Basement.Left_puzzle.Completed") != "")
            {
                HandleLeftPuzzleCompleted();
            }
        }

        public override void Reset()
        {
            base.Reset();

            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;

            // Left_puzzle fades back here once it is solved; the spirits come as the view opens.
            // TriggerSpirits moves the state on to "3", so they come only once.
            if (m_game.m_game_data.GetState("Cabin.Basement.Left_puzzle.Completed") == "1")
            {
                TriggerSpirits();
            }
        }

        private void HandleLeftPuzzleCompleted()
        {
            m_triggers[1].m_enabled = false;
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Cabin.Basement.Left_puzzle.Completed":
                    HandleLeftPuzzleCompleted();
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
        }
    }
}
