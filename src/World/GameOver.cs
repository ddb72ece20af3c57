/*
 * Shows the black game over screen and asks the player how to go on. Reset turns off the cursor,
 * inventory, input and game menu. It then offers to load the last save when save data exists, or a
 * new game otherwise. The answer comes back as an event to HandleEvent, which continues from the
 * save, starts a new game or ends the game. Update stops controller vibration on every frame.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Game.World
{
    internal class GameOver : View
    {
        public GameOver(Game game, Area room) : base(game, room)
        {
            m_name = "GameOver";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture("HUD/black")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();
        }

        public override void Reset()
        {
            base.Reset();

            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_input_enabled = false;
            m_game.m_game_menu_enabled = false;

            if (m_game.m_game_data_found)
            {
                m_game.m_hud.ShowAsk("Load from last save?", "YES", "NO", "GameOver.onYes", "GameOver.onNo", m_use_text_fade);
            }
            else
            {
                m_game.m_hud.ShowAsk("No save data found.", "NEW GAME", "EXIT", "GameOver.onNewGame", "GameOver.onNo", m_use_text_fade);
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "GameOver.onYes":
                    {
                        m_game.onContinueGame(true);
                    }
                    break;
                case "GameOver.onNo":
                    {
                        // The No answer hides the cursor after onGameOver and returns without
                        // passing the event to the base view.
                        m_game.onGameOver();
                        m_game.m_show_cursor = false;
                    }
                    return;
                case "GameOver.onNewGame":
                    {
                        m_game.onNewGame();
                    }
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

            // Zeroing vibration every frame stops any rumble started before the game over from
            // carrying on while this screen is shown.
            GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
