/*
 * Sets up the Cabin.Floor1.Room5 area. Load creates its four views, each given this room, and then
 * runs SetupViews and enables the game menu. Init starts the second music track, and the other
 * overrides only defer to Area.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor1.Room5
{
  public class Room5 : Area
  {
    public Room5()
    {
      m_content_path = "World/Cabin/Floor1/Room5/";
      m_name = "Cabin.Floor1.Room5";
    }

    public override void Load( Game game )
    {
      base.Load( game );

      // The new views are not stored here. Other views later find them by name through
      // m_room.GetView, so they must all exist before SetupViews runs.
      new View_1( m_game, this );
      new LabyrinthPuzzle( m_game, this );
      new Left_zoom( m_game, this );
      new Front_zoom( m_game, this );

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

      m_game.PlayMusic( m_game.m_music2 );
    }

    public override void HandleEvent( string s_event )
    {
      base.HandleEvent( s_event );
    }

    public override void Update( System.TimeSpan elapsed )
    {
      base.Update( elapsed );
    }
  } // Room5
} // Game.World.Cabin.Floor1.Room5
