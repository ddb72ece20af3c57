using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.White
{
    /// <summary>
    /// Black screen after the grave, under the last music Grave started. During an Extras replay
    /// White.Update leaves on Start or Enter; in normal play the same buttons end the game here.
    /// </summary>
    class TheEnd : View
    {
        public TheEnd(Game game, Area room)
            : base(game, room)
        {
            m_name = "TheEnd";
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

            // Nothing is left to do, so Start no longer opens the game menu.
            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_input_enabled = false;
            m_game.m_game_menu_enabled = false;
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // A replay is left by White.Update. Buttons count only once the fade in is over.
            if (Game.SHOW_EXTRAS_ENDING == 0 && m_game.m_state == Game.GAME_STATE.SCENE)
            {
                KeyboardState currentKeyboardState = Keyboard.GetState();

                if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.Start == ButtonState.Pressed || currentKeyboardState.IsKeyDown(Keys.Enter))
                {
                    // The start menu must not read the same held Enter as a new press.
                    m_game.m_a_pressed = true;
                    m_game.onGameOver();
                }
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
