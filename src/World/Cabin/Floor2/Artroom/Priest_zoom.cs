/*
 * A plain close-up showing the priest image with no items or hot spots of its own. Setup only
 * creates the back trigger, which fades to black into View_1 with a fixed camera rotation. Every
 * other override just defers to View.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor2.Artroom
{
  class Priest_zoom : View
  {
    public Priest_zoom( Game game, Area room ) : base( game, room )
    {
      m_name = "Priest_zoom";

      m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "right_zoom_priest" ) ) );

      m_enable_navigator = false;
      m_hud_state = HUD.HUD_STATE.BACK;
      m_compass_dir = MathHelper.PiOver2;
    }

    public override void Clear()
    {
      base.Clear();
    }

    public override void Setup()
    {
      m_back_trigger = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
      m_back_trigger.m_camera_rotation = new Vector2( 0.025f, -4.718747f );
    }

    public override void Reset()
    {
      base.Reset();
    }

    public override void HandleEvent( string s_event )
    {
      base.HandleEvent( s_event );
    }

    public override bool HandleUseEvent( string s_event )
    {
      return base.HandleUseEvent( s_event );
    }

    public override void Update( System.TimeSpan elapsed )
    {
      base.Update( elapsed );
    }

    public override void Draw( SpriteBatch SB )
    {
      base.Draw( SB );
    }
  } // Priest_zoom
} // Game.World.Cabin.Floor2.Artroom
