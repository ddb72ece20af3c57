/*
 * Sets up the White area. Load registers three texture animations with the content loader, creates
 * the area's views and calls SetupViews. Init hides the cursor, disables input and saving, and
 * starts music only when the area is entered at View_1. When Game.SHOW_EXTRAS_ENDING is non-zero,
 * the game menu is disabled and pressing Start or Enter exits the game from any view of the area.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using PELSARACore;

namespace Game.World.White
{
    public class White : Area
    {
        public White()
            : base()
        {
            m_content_path = "World/White/";
            m_name = "White";
        }

        public override void Load(Game game)
        { 
            base.Load(game);

            // Animations
            TextureAnimation anim_gun = new TextureAnimation(game, m_CL, m_content_path + "Animations/Gun/", 1, false);
            anim_gun.SetFPS(15.0);
            anim_gun.m_frame_smoothing = true;
            anim_gun.UseCombinedFrames(640, 360, 9);
            m_CL.AddContent(anim_gun);

            // GunSelf is the only one of the three without SetFPS or frame smoothing set here.
            TextureAnimation anim_gun_self = new TextureAnimation(game, m_CL, m_content_path + "Animations/GunSelf/", 2, true);
            anim_gun_self.UseCombinedFrames(640, 360, 23);
            m_CL.AddContent(anim_gun_self);

            TextureAnimation anim_fall = new TextureAnimation(game, m_CL, m_content_path + "Animations/Fall/", 5, false);
            anim_fall.SetFPS(20.0);
            anim_fall.m_frame_smoothing = true;
            anim_fall.UseCombinedFrames(640, 360, 62);
            m_CL.AddContent(anim_fall);

            // Views
            new View_1(m_game, this);
            new ShootOW(m_game, this);
            new OWDead1(m_game, this);
            new ShootSelf(m_game, this);
            new Wallace(m_game, this);
            new Grave(m_game, this);

            new TheEnd(m_game, this);

            SetupViews();
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Init()
        {
            base.Init();
            m_game.m_show_cursor = false;
            m_game.m_input_enabled = false;

            m_game.m_game_menu.m_save_disabled = true;

            // Music 3 starts and fades in only when View_1 is the current view; entering at
            // another view leaves the music as it was.
            if (m_current_view.m_name == "View_1")
            {
                m_game.PlayMusic(m_game.m_music3);
                m_game.FadeInMusic();
            }

            if (Game.SHOW_EXTRAS_ENDING != 0)
            {
                m_game.m_game_menu_enabled = false;
            }
        }

        public override void HandleEvent(string s_event)
        {            
            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Checked every frame whatever the current view, so a held Start button or Enter key
            // calls onExitGame on each frame it stays down.
            if (Game.SHOW_EXTRAS_ENDING != 0)
            {
                KeyboardState currentKeyboardState = Keyboard.GetState();

                if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.Start == ButtonState.Pressed || currentKeyboardState.IsKeyDown(Keys.Enter))
                {
                    m_game.onExitGame();
                }
            }
        }
    }
}
