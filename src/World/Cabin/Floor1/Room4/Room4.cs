/*
 * Sets up the cabin's first-floor Room4 area. The constructor fixes its content folder and name.
 * Load adds a shelf animation and constructs seven views before SetupViews runs, and Init starts
 * the second music track. The other overrides only forward to Area.
 */
using System;

using PELSARACore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Game.World.Cabin.Floor1.Room4;

namespace Game.World.Cabin.Floor1.Room4
{
	public class Room4 : Area
	{
        public Room4()
        {
            m_content_path = "World/Cabin/Floor1/Room4/";
            m_name = "Cabin.Floor1.Room4";
        }

		public override void Load(Game game)
		{
			base.Load(game);

            TextureAnimation anim = null;
            
            // The shelf animation is loaded from this area's content folder and added to m_CL,
            // starting at frame 2 and playing at 15 frames per second.
            anim = new TextureAnimation(game, m_CL, m_content_path + "Animations/Shelf/", 3, false);
            anim.SetFPS(15);
            anim.m_frame_smoothing = true;
            anim.m_start_frame = 2;
            anim.UseCombinedFrames(640, 360, 35);
            m_CL.AddContent(anim);

            // Views are constructed with this area and not kept in locals; SetupViews runs only
            // after all seven exist.
            new View_1(m_game, this);
            new BombPuzzle(m_game, this);
            new Shelf(m_game, this);
            new ShelfOpen(m_game, this);
            new Briefcase_open(m_game, this);
            new Front_lock(m_game, this);
            new GameOver(m_game, this);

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

            m_game.PlayMusic(m_game.m_music2);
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
