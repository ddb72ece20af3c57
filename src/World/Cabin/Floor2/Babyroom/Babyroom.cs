/*
 * Defines the second-floor baby room area. The constructor fixes its content folder and name. Load
 * adds the baby and rise frame animations to the content loader, builds the room's eight views,
 * and enables the game menu. Init starts the first music track. Events and updates pass straight
 * to the base area.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;

namespace Game.World.Cabin.Floor2.Babyroom
{
    public class Babyroom : Area
    {

        public Babyroom()
        {
            m_content_path = "World/Cabin/Floor2/Babyroom/";
            m_name = "Cabin.Floor2.Babyroom";
        }

        public override void Load(Game game)
        {
            // The base load runs before anything here uses m_CL, m_content_path or m_game.
            base.Load(game);

            //Animation
            //Setup babyroom animations
            TextureAnimation anim = null;
            anim = new TextureAnimation(game, m_CL, m_content_path + "Animations/Baby/", 5, false);
            anim.m_frame_smoothing = true;
            anim.SetFPS(25);
            anim.UseCombinedFrames(640, 640, 41);
            m_CL.AddContent(anim);

            // The local is reused for the second animation once the first has been added to m_CL,
            // and it is set to null once both are added.
            anim = new TextureAnimation(game, m_CL, m_content_path + "Animations/Rise/", 2, false);
            anim.m_frame_smoothing = true;
            anim.SetFPS(15);
            anim.UseCombinedFrames(320, 180, 77);
            m_CL.AddContent(anim);
            anim = null;

            //Setup views
            new View_1(m_game, this);
            new Left_puzzle(m_game, this);
            new Back_zoom(m_game, this);
            new Front_puzzle(m_game, this);
            new Toy_zoom_left(m_game, this);
            new Toy_zoom_right(m_game, this);
            new Toy_zoom_middle(m_game, this);
            new Front_hole(m_game, this);
            // SetupViews runs only after every view has been built, including the three toy zooms.
            SetupViews();

            //Enable menu on click
            m_game.m_game_menu_enabled = true;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Init()
        {
            base.Init();

            //Play game music
            m_game.PlayMusic(m_game.m_music1);
        }

        public override void HandleEvent(string s_event)
        {
           

            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {


            base.Update(elapsed);
        }
    }
}
