/*
 * Shows a close-up of a toy puzzle with three hanging slots (left, right and middle) and keeps its
 * sprites and click areas in step with saved game state. Each slot's state string is either empty
 * or "1", "2" or "3", which pick the dog, monkey or raccoon sprite, and the Handle*Toy methods
 * turn that value into which sprite is visible and which of the slot's two triggers is live. Setup
 * builds the triggers in a fixed order and then syncs all three slots. HandleEvent resyncs a slot
 * when its state event arrives, asks the inventory to pick up the toy in a clicked slot, and
 * empties matching slots once a toy is picked up. Reset sends the player back to View_1 once the
 * Completed state reads "3".
 */
using System;
using System.Collections.Generic;

using PELSARACore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSXML;

namespace Game.World.Cabin.Floor2.Babyroom
{
    class Front_puzzle : View
    {
        /// <summary>
        /// One hanging toy sprite: a texture drawn at a fixed screen position, but only while
        /// m_visible is set.
        /// </summary>
        public class Toy
        {
            public Texture2D            m_texture;
            public Vector2              m_pos;
            /// <summary>
            /// Starts false, so nothing is drawn until a Handle*Toy method on the view turns it on.
            /// </summary>
            public bool                 m_visible;
            public Toy(Texture2D texture, Vector2 pos)
            {
                m_texture = texture;
                m_pos = pos;
            }
            /// <summary>
            /// Drops only this reference; the texture itself came from the room's content loader.
            /// </summary>
            public void Clear()
            {
                m_texture = null;
            }
            public void Draw(SpriteBatch SB)
            {
                if (m_visible)
                {
                    // Each visible toy opens and ends its own batch, so this must be called while
                    // no other Begin on the same SpriteBatch is still open, or SpriteBatch throws.
                    SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    // Drawn at twice the texture's size, with its top-left corner at m_pos.
                    SB.Draw(m_texture, m_pos, null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f);
                    SB.End();
                }
            }
        }

        /// <summary>
        /// Nine toys in three groups of three: 0–2 are the left slot, 3–5 the right and 6–8 the
        /// middle, each ordered dog, monkey, raccoon so that state "1"/"2"/"3" maps to the group's
        /// first, second or third entry.
        /// </summary>
        List<Toy>               m_toys = new List<Toy>();

        public Front_puzzle(Game game, Area room) : base(game, room)
        {
            m_name = "Front_puzzle";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/bg")));

            // The order of these adds fixes the indices the Handle*Toy methods use, so new toys
            // must keep the slot-then-animal order.
            m_toys.Add(new Toy(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/dog_left"), new Vector2(326, 198)));
            m_toys.Add(new Toy(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/monkey_left"), new Vector2(380, 194)));
            m_toys.Add(new Toy(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/raccoon_left"), new Vector2(312, 194)));
            m_toys.Add(new Toy(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/dog_right"), new Vector2(656, 164)));
            m_toys.Add(new Toy(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/monkey_right"), new Vector2(690, 190)));
            m_toys.Add(new Toy(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/raccoon_right"), new Vector2(624, 194)));
            m_toys.Add(new Toy(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/dog_middle"), new Vector2(472, 438)));
            m_toys.Add(new Toy(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/monkey_middle"), new Vector2(494, 434)));
            m_toys.Add(new Toy(m_room.m_CL.LoadTexture(m_room.m_content_path + "Front_puzzle/raccoon_middle"), new Vector2(454, 440)));

            // A close-up view: the navigator is off and the HUD offers only a back action.
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = MathHelper.Pi;
        }

        public override void Clear()
        {
            // Each toy's texture is released, its entry nulled and the list dropped before base
            // cleanup runs; Draw skips null entries.
            if (m_toys != null)
            {
                for (int i = 0; i < m_toys.Count; i++)
                {
                    if (m_toys[i] != null)
                    {
                        m_toys[i].Clear();
                        m_toys[i] = null;
                    }
                }
                m_toys.Clear();
                m_toys = null;
            }
            base.Clear();
        }

        public override void Setup()
        {
            // Back trigger to View_1, with the camera rotation set for the return.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_camera_rotation = new Vector2(0.100893f, 6.847956f);

            // Trigger index 0: zooms into the left slot. Indices 0–2 are the zoom triggers for
            // left, right and middle, and the Handle*Toy methods switch them by these positions.
            ViewTrigger toy_zoom_left = new ViewTrigger(m_game, this, m_room.GetView("Toy_zoom_left"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(210, 80, 230, 110), toy_zoom_left, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_triggers.Add(trigger);

            ViewTrigger toy_zoom_right = new ViewTrigger(m_game, this, m_room.GetView("Toy_zoom_right"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            trigger = new CursorTrigger(m_game, new Rectangle(375, 85, 395, 110), toy_zoom_right, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_triggers.Add(trigger);

            ViewTrigger toy_zoom_middle = new ViewTrigger(m_game, this, m_room.GetView("Toy_zoom_middle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            trigger = new CursorTrigger(m_game, new Rectangle(290, 210, 320, 230), toy_zoom_middle, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_triggers.Add(trigger);

            // Trigger index 3: the left slot's use area, disabled until a toy hangs there. Indices
            // 3–5 serve left, right and middle.
            trigger = new CursorTrigger(m_game, new Rectangle(175, 95, 290, 210), "Floor2.Babyroom.Front_puzzle.onLeftToy", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);         

            trigger = new CursorTrigger(m_game, new Rectangle(325, 95, 425, 210), "Floor2.Babyroom.Front_puzzle.onRightToy", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            trigger = new CursorTrigger(m_game, new Rectangle(245, 215, 370, 315), "Floor2.Babyroom.Front_puzzle.onMiddleToy", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            // Trigger index 6: a return to View_1 with its own fade speed and camera rotation.
            // Reset fires it by index, so it must stay seventh in m_triggers.
            ViewTrigger back_vz = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            back_vz.m_fade_to_black_speed = 1.0f;
            back_vz.m_camera_rotation = new Vector2(0.100893f, 6.847956f);
            m_triggers.Add(back_vz);

            // Brings all three slots in line with the saved state; this has to follow every add
            // above, because the handlers index m_triggers.
            HandleLeftToy();
            HandleRightToy();
            HandleMiddleToy();
        }

        public override void Reset()
        {
            base.Reset();
            // The saved view is set to View_1 whenever this view resets.
            m_game.m_game_data.m_view = "View_1";

            // Once the puzzle is marked complete, the HUD, cursor and inventory are hidden and
            // trigger 6 carries the player back to View_1. This relies on Setup having built the
            // trigger list.
            if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed") == "3")
            {
                m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                m_game.m_show_cursor = false;
                m_game.m_inventory_enabled = false;
                m_game.ActivateTrigger(m_triggers[6]);
            }
        }

        /// <summary>
        /// Maps the left slot's state to its controls. With an empty value, zoom trigger 0 is on,
        /// use trigger 3 is off and sprites 0–2 are hidden. With "2", trigger 0 is off, trigger 3
        /// is on and only sprite 1 (the monkey) shows. Any other value leaves everything as it was.
        /// </summary>
        void HandleLeftToy()
        {
            switch(m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left"))
            {
                case "":
                    m_triggers[0].m_enabled = true;
                    m_triggers[3].m_enabled = false;
                    m_toys[0].m_visible = false;
                    m_toys[1].m_visible = false;
                    m_toys[2].m_visible = false;
                    break;
                case "1":
                    m_triggers[0].m_enabled = false;
                    m_triggers[3].m_enabled = true;
                    m_toys[0].m_visible = true;
                    m_toys[1].m_visible = false;
                    m_toys[2].m_visible = false;
                    break;
                case "2":
                    m_triggers[0].m_enabled = false;
                    m_triggers[3].m_enabled = true;
                    m_toys[0].m_visible = false;
                    m_toys[1].m_visible = true;
                    m_toys[2].m_visible = false;
                    break;
                case "3":
                    m_triggers[0].m_enabled = false;
                    m_triggers[3].m_enabled = true;
                    m_toys[0].m_visible = false;
                    m_toys[1].m_visible = false;
                    m_toys[2].m_visible = true;
                    break;
            }
        }

        /// <summary>
        /// The same mapping for the right slot, using triggers 1 and 4 and sprites 3–5.
        /// </summary>
        void HandleRightToy()
        {
            switch (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right"))
            {
                case "":
                    m_triggers[1].m_enabled = true;
                    m_triggers[4].m_enabled = false;
                    m_toys[3].m_visible = false;
                    m_toys[4].m_visible = false;
                    m_toys[5].m_visible = false;
                    break;
                case "1":
                    m_triggers[1].m_enabled = false;
                    m_triggers[4].m_enabled = true;
                    m_toys[3].m_visible = true;
                    m_toys[4].m_visible = false;
                    m_toys[5].m_visible = false;
                    break;
                case "2":
                    m_triggers[1].m_enabled = false;
                    m_triggers[4].m_enabled = true;
                    m_toys[3].m_visible = false;
                    m_toys[4].m_visible = true;
                    m_toys[5].m_visible = false;
                    break;
                case "3":
                    m_triggers[1].m_enabled = false;
                    m_triggers[4].m_enabled = true;
                    m_toys[3].m_visible = false;
                    m_toys[4].m_visible = false;
                    m_toys[5].m_visible = true;
                    break;
            }
        }

        /// <summary>
        /// The same mapping for the middle slot, using triggers 2 and 5 and sprites 6–8.
        /// </summary>
        void HandleMiddleToy()
        {
            switch (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle"))
            {
                case "":
                    m_triggers[2].m_enabled = true;
                    m_triggers[5].m_enabled = false;
                    m_toys[6].m_visible = false;
                    m_toys[7].m_visible = false;
                    m_toys[8].m_visible = false;
                    break;
                case "1":
                    m_triggers[2].m_enabled = false;
                    m_triggers[5].m_enabled = true;
                    m_toys[6].m_visible = true;
                    m_toys[7].m_visible = false;
                    m_toys[8].m_visible = false;
                    break;
                case "2":
                    m_triggers[2].m_enabled = false;
                    m_triggers[5].m_enabled = true;
                    m_toys[6].m_visible = false;
                    m_toys[7].m_visible = true;
                    m_toys[8].m_visible = false;
                    break;
                case "3":
                    m_triggers[2].m_enabled = false;
                    m_triggers[5].m_enabled = true;
                    m_toys[6].m_visible = false;
                    m_toys[7].m_visible = false;
                    m_toys[8].m_visible = true;
                    break;
            }
        }

        /// <summary>
        /// Every event, handled here or not, is passed on to the base view afterwards.
        /// </summary>
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                // Slot state events only resync the matching slot from game data; the state has
                // already been written elsewhere.
                case "Cabin.Floor2.Babyroom.ToyPuzzle.Left":
                    HandleLeftToy();
                    break;
                case "Cabin.Floor2.Babyroom.ToyPuzzle.Right":
                    HandleRightToy();
                    break;
                case "Cabin.Floor2.Babyroom.ToyPuzzle.Middle":
                    HandleMiddleToy();
                    break;
                // A click on a filled left slot asks the inventory to pick up the toy hanging
                // there. An empty slot matches no case, though its use trigger is disabled then
                // anyway.
                case "Floor2.Babyroom.Front_puzzle.onLeftToy":
                    switch(m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left"))
                    {
                        case "1":
                            m_game.m_inventory.AskPickup("ToyDog");
                            break;
                        case "2":
                            m_game.m_inventory.AskPickup("ToyMonkey");
                            break;
                        case "3":
                            m_game.m_inventory.AskPickup("ToyRaccoon");
                            break;
                    }
                    break;
                case "Floor2.Babyroom.Front_puzzle.onRightToy":
                    switch (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right"))
                    {
                        case "1":
                            m_game.m_inventory.AskPickup("ToyDog");
                            break;
                        case "2":
                            m_game.m_inventory.AskPickup("ToyMonkey");
                            break;
                        case "3":
                            m_game.m_inventory.AskPickup("ToyRaccoon");
                            break;
                    }
                    break;
                case "Floor2.Babyroom.Front_puzzle.onMiddleToy":
                    switch (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle"))
                    {
                        case "1":
                            m_game.m_inventory.AskPickup("ToyDog");
                            break;
                        case "2":
                            m_game.m_inventory.AskPickup("ToyMonkey");
                            break;
                        case "3":
                            m_game.m_inventory.AskPickup("ToyRaccoon");
                            break;
                    }
                    break;
                // Every slot holding the dog ("1") is emptied and resynced. For example, with Left
                // "2", Right "1" and Middle empty, only Right is cleared: sprites 3–5 hide, zoom
                // trigger 1 turns back on and use trigger 4 turns off.
                case "PickupToyDog":
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left") == "1")
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left", "");
                        HandleLeftToy();
                    }
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right") == "1")
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right", "");
                        HandleRightToy();
                    }
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle") == "1")
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle", "");
                        HandleMiddleToy();
                    }
                    // The event name broadcast here is fixed for each toy (Left for the dog, Right
                    // for the monkey, Middle for the raccoon), whichever slot was actually
                    // cleared.
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Left");
                    break;
                // Same as the dog case, for state "2".
                case "PickupToyMonkey":
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left") == "2")
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left", "");
                        HandleLeftToy();
                    }
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right") == "2")
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right", "");
                        HandleRightToy();
                    }
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle") == "2")
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle", "");
                        HandleMiddleToy();
                    }
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Right");
                    break;
                // Same as the dog case, for state "3".
                case "PickupToyRaccoon":
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left") == "3")
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left", "");
                        HandleLeftToy();
                    }
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right") == "3")
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right", "");
                        HandleRightToy();
                    }
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle") == "3")
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle", "");
                        HandleMiddleToy();
                    }
                    m_game.HandleEvent("Cabin.Floor2.Babyroom.ToyPuzzle.Middle");
                    break;
            }
            base.HandleEvent(s_event);
        }

        /// <summary>
        /// Using any of the three toys on this view only shows a prompt and reports the use as
        /// handled. All other items fall through to the base view.
        /// </summary>
        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "ToyDog":
                case "ToyMonkey":
                case "ToyRaccoon":
                    m_game.m_hud.ShowText("Which side should I hang it on?", m_use_text_fade);
                    return true;
            }
            return base.HandleUseEvent(s_event);
        }

        /// <summary>
        /// No per-frame logic of its own; all state changes arrive through events.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }

        /// <summary>
        /// The base view draws first, so the toys are layered over the background scene.
        /// </summary>
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            for (int i = 0; i < m_toys.Count; i++)
            {
                if (m_toys[i] != null)
                {
                    m_toys[i].Draw(SB);
                }
            }
        }
    }
}
