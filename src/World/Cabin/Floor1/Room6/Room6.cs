/*
 * Room area for Cabin.Floor1.Room6 that builds its two views from its content path and sets them
 * up. It enables the game menu on load and starts the second music track when initialised.
 */
using System;

using PELSARACore;


namespace Game.World.Cabin.Floor1.Room6
{
    public class Room6 : Area
    {
        public Room6()
            :
            base()
        {
            m_content_path                  = "World/Cabin/Floor1/Room6/";
            m_name                          = "Cabin.Floor1.Room6";
                    
        }

        public override void Load(Game game)
        {
            base.Load(game);

            // The views are not stored in fields here; each one is given this room when it is
            // constructed. SetupViews runs only after all of them exist.
            new View_1(             m_game, this);
            new Left_zoom(          m_game, this);




            SetupViews();
            m_game.m_game_menu_enabled      = true;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Init()
        {
            base.Init();
            
            // Init runs the base first, then starts m_music2.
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
