/*
 * Shows the bed close-up in room 6, where the player moves the sheet to uncover a toy dog and can
 * then pick it up. Scene 0 shows the covered bed and scene 1 the uncovered one. Two game-data
 * states record whether the sheet was moved and whether the toy was taken, and Setup replays them
 * through the same handlers the events use. Those handlers switch the sheet and toy triggers, and
 * Draw overlays the taken-toy image on scene 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor1.Room6
{
    class Left_zoom : View
    {
        SoundEffect m_move_sound;
        Texture2D m_toy_removed;
        /// <summary>
        /// Becomes true once the toy is taken; Draw then covers the toy on scene 1 with the
        /// removed-toy image.
        /// </summary>
        bool m_remove_toy = false;
        public Left_zoom(Game game, Area room) : base(game, room)
        {
            m_name = "Left_zoom";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_bed")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_bed2")));

            m_toy_removed = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_zoom_toy_removed");

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 1.50718f;

            m_move_sound = m_room.m_CL.LoadSound("Sound/move");
        }

        public override void Clear()
        {
            m_move_sound = null;
            m_toy_removed = null;

            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"),
                                        ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            m_back_trigger.m_camera_rotation = new Vector2(0.251371f, -1.634413f);

            // Add trigger to move sheet
            CursorTrigger CT = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_zoom_sheet",
                                                    "Room6.Left_zoom.onSheet", Trigger.TRIGGER_TYPE.USE);

            m_triggers.Add(CT);

            // This is index 1: a fixed hotspot over the toy that fires the ToyDog event, disabled
            // until the sheet is moved.
            CT = new CursorTrigger(m_game, new Rectangle(262, 89, 333, 128),
                                                    "ToyDog", Trigger.TRIGGER_TYPE.USE_SMALL);

            CT.m_enabled = false;

            m_triggers.Add(CT);


            // Saved states are replayed sheet first, then toy. In the reverse order,
            // HandleSheetMoved would re-enable the toy trigger and clear m_remove_toy after the
            // toy was already taken.
            if(m_game.m_game_data.GetState("Cabin.Floor1.Room6.Left_zoom.SheetMoved") == "1")
            {
                HandleSheetMoved();
            }

            if(m_game.m_game_data.GetState("Cabin.Floor1.Room6.Left_zoom.Toy") == "0")
            {
                HandleToyRemoved();
            }
        }

        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Writes the taken state itself, so the event path and the replay in Setup end the same
        /// way. Both triggers stay off from then on.
        /// </summary>
        private void HandleToyRemoved()
        {

            m_game.m_game_data.SetState("Cabin.Floor1.Room6.Left_zoom.Toy", "0");
            //Disable sheet
            m_triggers[0].m_enabled = false;
            //Disable toy
            m_triggers[1].m_enabled = false;
            //Remove item
            m_remove_toy = true;
        }

        /// <summary>
        /// Saves the moved sheet, then swaps the sheet trigger for the toy pickup on scene 1.
        /// </summary>
        private void HandleSheetMoved()
        {
            m_game.m_game_data.SetState("Cabin.Floor1.Room6.Left_zoom.SheetMoved", "1");
            //Show toy
            ChangeScene(1);
            //Disable sheet
            m_triggers[0].m_enabled = false;
            //Enable toy pickup
            m_triggers[1].m_enabled = true;
            m_remove_toy = false;
        }


        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Room6.Left_zoom.onSheet":
                    // Clicking the sheet only asks; the move happens when the MOVE answer fires
                    // onMoveSheet.
                    m_game.m_hud.ShowAsk("", "MOVE", "CANCEL", "Room6.Left_zoom.onMoveSheet", "", m_use_text_fade);
                    break;
                case "Room6.Left_zoom.onMoveSheet":
                    HandleSheetMoved();
                    FadeFromScene(0);
                    m_game.onCursorOut();
                    m_game.PlaySound(m_move_sound, 0.25f, 0f, 1f);
                    break;
                case "ToyDog":
                    m_game.m_inventory.AskPickup(s_event);
                    break;
                // Persists the removal, then raises the event on the game under the state's key.
                case "PickupToyDog":
                    HandleToyRemoved();
                    m_game.HandleEvent("Cabin.Floor1.Room6.Left_zoom.Toy");
                    break;
                default:
                    break;
            }
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {

            return base.HandleUseEvent(s_event);
        }

        public override void Update(System.TimeSpan elapsed)
        {
            base.Update(elapsed);
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            if (m_current_scene == 1)
            {
                if (m_remove_toy)
                {
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    SB.Draw(m_toy_removed, new Vector2(518, 176), null, Color.White, 0, Vector2.Zero, 2f, SpriteEffects.None, 0);
                    SB.End();
                }
            }
        }
    }
}
