/*
 * An outdoor skybox viewpoint with animated fog on all six faces. Setup adds three cursor triggers
 * in a fixed order. The front one raises an event that moves the player to the Outside_2 area, the
 * back one shows a line of text, and the right one offers a coin for pickup. The coin's removal is
 * stored in game data, and Setup reads it back to keep the coin's trigger disabled once it has
 * been taken.
 */
using Game.Inventory.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSXML.tools;

namespace Game.World.Outside
{
    class View_1 : SkyboxView
    {
        public View_1(Game game, Area room)
            : base(game, room, 640)
        {
            m_name = "View_1";

            // The front fog animation is loaded once and also passed as the extra argument for
            // every other face.
            TextureAnimation front_fog_animation = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_1/Animations/FrontFog/");

            // Fog on every face loops ping-pong, playing forward then backward.
            m_SBS.SetFrontAnimation(front_fog_animation, Animation2D.LOOP_TYPE.PING_PONG);
            m_SBS.SetBackAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_1/Animations/BackFog/"),
                Animation2D.LOOP_TYPE.PING_PONG, front_fog_animation);
            m_SBS.SetLeftAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_1/Animations/LeftFog/"),
                Animation2D.LOOP_TYPE.PING_PONG, front_fog_animation);
            m_SBS.SetRightAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_1/Animations/RightFog/"),
                Animation2D.LOOP_TYPE.PING_PONG, front_fog_animation);
            m_SBS.SetUpAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_1/Animations/UpFog/"),
                Animation2D.LOOP_TYPE.PING_PONG, front_fog_animation);
            m_SBS.SetDownAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_1/Animations/DownFog/"),
                Animation2D.LOOP_TYPE.PING_PONG, front_fog_animation);
            m_scenes.Add(m_SBS);

            // Back is marked as north for this skybox, while the basement view uses front.
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.BACK);
        }

        public override void Setup()
        {
            SkyBoxCursorTrigger trigger = new SkyBoxCursorTrigger(m_game,
                                    m_room.m_CL,
                                    m_room.m_content_path + "View_1/Collision/front",
                                    "Outside.View_1.Outside_2",
                                    Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddFrontTrigger(trigger);
            m_triggers.Add(trigger);

            trigger = new SkyBoxCursorTrigger(m_game,
                                    m_room.m_CL,
                                    m_room.m_content_path + "View_1/Collision/back",
                                    "View_1.DoorFrame",
                                    Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddBackTrigger(trigger);
            m_triggers.Add(trigger);

            // Third trigger, index 2, which HandleCoinRemoved disables; adding triggers before it
            // would break that index.
            trigger = new SkyBoxCursorTrigger(m_game,
                                    m_room.m_CL,
                                    m_room.m_content_path + "View_1/Collision/coin",
                                    "Coin",
                                    Trigger.TRIGGER_TYPE.USE_SMALL);
            m_SBS.AddRightTrigger(trigger);
            m_triggers.Add(trigger);

            // Only the exact value "0" means the coin is gone; any other stored value leaves the
            // coin trigger enabled.
            if (m_game.m_game_data.GetState("Outside.View_1.Coin") == "0")
            {
                HandleCoinRemoved();
            }
        }

        public override void Reset()
        {
            base.Reset();

            // Re-enables the game menu, input and inventory each time the view is reset.
            m_game.m_game_menu_enabled = true;
            m_game.m_input_enabled = true;
            m_game.m_inventory_enabled = true;
        }

        private void HandleCoinRemoved()
        {
            // Saves the removal first so that Setup can read it back later, then turns off the
            // coin's cursor trigger.
            m_game.m_game_data.SetState("Outside.View_1.Coin", "0");

            m_triggers[2].m_enabled = false;
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Outside.View_1.Outside_2":
                    // Moves to the Outside_2 area, arriving in its View_2.
                    m_game.ChangeArea("Outside.Outside_2", "View_2", false);
                    break;

                case "View_1.DoorFrame":
                    m_game.m_hud.ShowText("It's a door frame ...", m_use_text_fade);
                    break;

                case "Coin":
                    // Passes the event name "Coin" on to the inventory's pickup prompt.
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupCoin":
                    {
                        // So the coin isn't picked up in another view
                        if (m_room.m_current_view == this)
                            HandleCoinRemoved();
                        break;
                    }
            }

            // base.HandleEvent also sees every event after this switch.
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
        }

    }
}
