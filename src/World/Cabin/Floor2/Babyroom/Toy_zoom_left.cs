/*
 * Shows the close-up of the left slot of the toy puzzle and lets the player place one of three toy
 * items there. Placing a toy removes it from the inventory and records the toy in the Left slot
 * state as "1", "2" or "3". It then raises that state's event and leaves through the fade-out back
 * trigger that Setup builds, so Setup must run before any toy is used here. The dog can also start
 * or clear the shared Completed progress marker that Toy_zoom_middle checks later.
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
    class Toy_zoom_left : View
    {
        public Toy_zoom_left(Game game, Area room)
            : base(game, room)
        {
            m_name = "Toy_zoom_left";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/toy_zoom_left")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;

            m_compass_dir = 2.0420353f; // 117°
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
            // Resetting this close-up records View_1 as the game's current view, not this view's
            // own name.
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
                    // The dog only starts the completion sequence when both other slots are still
                    // empty. If anything is already placed, the progress marker is cleared, so the
                    // order of placement matters as well as the final layout.
                    if ((m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right") == "") && (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle") == ""))
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "1");
                    }
                    else
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "");
                    }
                    // The Completed marker and the slot state are both written before the Left
                    // event is raised, so anything reacting to that event sees the new values.
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left", "1");
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Left");
                    m_game.ActivateTrigger(m_back_trigger);
                    return true;
                case "ToyMonkey":
                    // A monkey or raccoon in the left slot always clears the progress marker, so
                    // later steps of the sequence cannot finish.
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "");
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left", "2");
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Left");
                    m_game.ActivateTrigger(m_back_trigger);
                    return true;
                case "ToyRaccoon":
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "");
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left", "3");
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Left");
                    m_game.ActivateTrigger(m_back_trigger);
                    return true;
            }
            // Items other than the three toys, and unknown events, fall back to the base view's
            // handling.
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
