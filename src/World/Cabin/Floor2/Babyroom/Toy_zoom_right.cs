/*
 * Handles the close-up of the right slot of a three-slot toy puzzle, where the player places one
 * toy from the inventory. Each accepted toy is removed from the inventory and its code is stored
 * in the Right state. A Right event is then raised, and the back trigger fades out to the
 * Front_puzzle view that Setup creates. The dog and the raccoon both clear the shared Completed
 * state. The monkey advances it from 1 to 2 only when the left slot holds code 1 and the middle
 * slot is still empty, and clears it otherwise.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Game.World.Cabin.Floor2.Babyroom
{
    class Toy_zoom_right : View
    {
        public Toy_zoom_right(Game game, Area room): base(game, room)
        {
            m_name = "Toy_zoom_right";
            m_scenes.Add(new Scene(
                m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/toy_zoom_right")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            // Compass heading in radians: -117 × π / 180 ≈ -2.042.
            m_compass_dir = -117.0f * (float)Math.PI/180.0f;
        }

        public override void Clear()
        {
            base.Clear();
        }
        
        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(
                m_game, 
                this, 
                m_room.GetView("Front_puzzle"), 
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
        }

        public override void Reset()
        {            
            base.Reset();
            // Saves View_1 as the current view name in game data instead of this close-up's own
            // name.
            m_game.m_game_data.m_view = "View_1";
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch(s_event)
            {
                case "ToyDog":
                    // A dog in the right slot voids any puzzle progress, so Completed is reset to
                    // empty.
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "");
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right", "1");
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Right");
                    m_game.ActivateTrigger(m_back_trigger);
                    return true;
                case "ToyMonkey":
                    // Example: Completed "1", Left "1", Middle "" gives Completed "2"; with Left
                    // "2" or any non-empty Middle, Completed is cleared instead.
                    if(m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed") == "1" &&
                        m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left") == "1" &&
                        m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle") == "")
                        {
                            m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "2");
                        } 
                    else 
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "");
                    m_game.m_inventory.RemoveItem(s_event);
                    // Slot codes written to Right: 1 dog, 2 monkey, 3 raccoon.
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right", "2");
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Right");
                    m_game.ActivateTrigger(m_back_trigger);
                    return true;
                case "ToyRaccoon":
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "");
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right", "3");
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Right");
                    m_game.ActivateTrigger(m_back_trigger);
                    return true;
            }

            // Any item not matched above falls through to the base handler, which decides the
            // result.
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
