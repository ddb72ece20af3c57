/*
 * Room area for Cabin.Floor1.Room2 that creates all its views on load, covering a main view, two
 * zooms and a puzzle with its completion views, then sets them up. Each load also enables the game
 * menu, and Init starts the second music track.
 */
using System;

using PELSARACore;


namespace Game.World.Cabin.Floor1.Room2
{
    public class Room2 : Area
    {
        public Room2()
            :
            base()
        {
            m_content_path                  = "World/Cabin/Floor1/Room2/";
            m_name                          = "Cabin.Floor1.Room2";
                    
        }

        public override void Load(Game game)
        {
            base.Load(game);

            // The views are not kept in fields here; each constructor is given this room. All of
            // them are created before SetupViews runs.
            new View_1(             m_game, this);
            new Front_zoom(         m_game, this);
            new Left_zoom(          m_game, this);

            // The puzzle view and its three completion views are built along with the rest, so all
            // seven views already exist when SetupViews runs.
            new VolumePuzzle(       m_game, this);
            new PuzzleCompleted(    m_game, this);
            new PuzzleCompleted2(   m_game, this);
            new PuzzleCompleted3(   m_game, this);
                        



            SetupViews();
            // The game menu is enabled after setup, on every load of this room.
            m_game.m_game_menu_enabled      = true;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Init()
        {
            base.Init();
            
            // This is the same track Room6 plays; the base Init runs first, then m_music2 starts.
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
