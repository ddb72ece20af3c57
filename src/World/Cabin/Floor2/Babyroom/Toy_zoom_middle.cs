/*
 * Shows the close-up of the middle slot of the toy puzzle and handles placing one of three toy
 * items there. Each placement removes the toy from the inventory, stores it in the Middle slot
 * state as "1", "2" or "3", raises that state's event and returns through the back trigger built
 * in Setup. The raccoon is the final step. It completes the puzzle only when the shared Completed
 * marker already reads "2", the left slot holds the dog ("1") and the right slot holds "2". Any
 * other placement clears the marker.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using PELSARACore;

namespace Game.World.Cabin.Floor2.Babyroom
{
    class Toy_zoom_middle : View
    {
        public Toy_zoom_middle(Game game, Area room) : base(game, room)
        {
            m_name = "Toy_zoom_middle";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/toy_zoom_middle")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;

            // Pi radians, a compass heading of 180°.
            m_compass_dir = MathHelper.Pi;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Front_puzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
        }

        public override void Reset()
        {
            base.Reset();
            m_game.m_game_data.m_view = "View_1";
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "ToyDog":
                    // A dog or monkey in the middle always clears the progress marker, so the
                    // puzzle cannot complete from this placement.
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "");
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle", "1");
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Middle");
                    m_game.ActivateTrigger(m_back_trigger);
                    return true;
                case "ToyMonkey":
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "");
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle", "2");
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Middle");
                    m_game.ActivateTrigger(m_back_trigger);
                    return true;
                case "ToyRaccoon":
                    // The Middle event and the back trigger are fired before the completion check.
                    // Handlers of ToyPuzzle.Middle therefore still see Completed at its earlier
                    // value.
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle", "3");
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Middle");
                    m_game.ActivateTrigger(m_back_trigger);
                    // Example: Left "1", Right "2" and Completed "2" move Completed to "3" and
                    // raise its event. A raccoon placed while Completed is "1", or with another
                    // toy on the left, clears the marker instead.
                    if ((m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed") == "2") && (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left") == "1") && (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right") == "2"))
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "3");
                        m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Completed");
                    }
                    else
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "");
                    }
                    return true;
            }
            // Unrecognised items go to the base view.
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
