/*
 * Defines the second-floor hallway area. The constructor fixes its content folder and name. Load
 * adds the balance and fall frame animations to the area's content loader, builds the hallway's
 * views, and enables the game menu. Init starts the first music track. HandleEvent and Update add
 * nothing and pass straight to the base area.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;

namespace Game.World.Cabin.Floor2.Hallway
{
    public class Hallway : Area
    {

        public Hallway()
        {
            m_content_path = "World/Cabin/Floor2/Hallway/";
            m_name = "Cabin.Floor2.Hallway";
        }

        public override void Load(Game game)
        {
            base.Load(game);

            TextureAnimation anim = null;
            // Each animation is passed to m_CL with AddContent only after its smoothing, frame
            // rate and frame layout are set.
            anim = new TextureAnimation(game, m_CL, m_content_path + "BalanceSequence/Animations/Balance/", 6, false);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(640, 360, 90);
            m_CL.AddContent(anim);

            anim = new TextureAnimation(game, m_CL, m_content_path + "BalanceSequence/Animations/Fall/", 3, false);
            anim.m_frame_smoothing = true;
            anim.SetFPS(15);
            anim.UseCombinedFrames(640, 360, 32);
            m_CL.AddContent(anim);


            //Setup views
            new View_1(m_game, this);
            // Each view gets this area on construction and is not stored here. All of them exist
            // before SetupViews is called below.
            new Right_zoom(m_game, this);
            new Puzzle1(m_game, this);
            new Front_zoom(m_game, this);
            new Front_box_open(m_game, this);
            new Left_hole(m_game, this);
            new BalanceSequence(m_game, this);
            new GameOver(m_game, this);
            new View_2(m_game, this);

            SetupViews();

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
