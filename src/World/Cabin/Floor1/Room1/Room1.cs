/*
 * Defines the first-floor room 1 area. The constructor fixes its content folder and name. Load
 * builds the room's three views before SetupViews and enables the game menu. Init starts the
 * second music track rather than the first used by the second-floor areas. Events and updates pass
 * straight to the base area.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor1.Room1
{
    public class Room1 : Area
    {
        public Room1()
        {
            m_content_path = "World/Cabin/Floor1/Room1/";
            m_name = "Cabin.Floor1.Room1";
        }

        public override void Load(Game game)
        {
            base.Load(game);

            //Setup views
            new View_1(m_game, this);
            new Hole_zoom(m_game, this);
            new LockpickPuzzle(m_game, this);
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
            m_game.PlayMusic(m_game.m_music2);
        }

        public override void HandleEvent(string s_event)
        {

            base.HandleEvent(s_event);
        }

        public override void Update(System.TimeSpan elapsed)
        {


            base.Update(elapsed);
        }
    }
}
