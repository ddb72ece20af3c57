/*
 * A skybox view of Room6 with a texture on each side and extra layer images: handcuffs on the
 * back, a sheet and a toy on the left, and a note on the right. Setup builds six hot spots in a
 * fixed order (handcuffs, back door, back coin, left coin, bed zoom, note), because the removal
 * helpers disable them by index. Setup then replays saved game-data keys so that items already
 * taken stay gone. Item names raise pickup prompts, and pickup events remove the layer image,
 * disable its hot spots and record "0". The back door moves the player to Room5.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor1.Room6
{
  class View_1 : SkyboxView
  {
    Texture2D m_left_sheet;
    Texture2D m_left_toy;
    Texture2D m_back_hc;

    /// <summary>
    /// Layer ids returned by AddLeftLayerImage, or -1 while that image is not on the left side.
    /// </summary>
    int m_sheet_id = -1;
    int m_toy_id = -1;

    public View_1( Game game, Area room ) : base( game, room, 1280 )
    {
      m_name = "View_1";

      m_SBS.SetFrontTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "front" ) );
      m_SBS.SetBackTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "back" ) );
      m_back_hc = m_room.m_CL.LoadTexture( m_room.m_content_path + "back_hc" );
      m_SBS.SetLeftTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "left" ) );
      m_left_sheet = m_room.m_CL.LoadTexture( m_room.m_content_path + "left_sheet" );
      m_left_toy = m_room.m_CL.LoadTexture( m_room.m_content_path + "left_toy" );
      m_SBS.SetRightTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "right" ) );
      // The note is the first right-side layer, so HandleNoteRemoved removes it as index 0.
      m_SBS.AddRightLayerImage( m_room.m_CL.LoadTexture( m_room.m_content_path + "right_note_small" ), new Rectangle( 176 * 2, 1051, 124, 72 ) );
      m_SBS.SetUpTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "up" ) );
      m_SBS.SetDownTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "down" ) );

      m_scenes.Add( m_SBS );

      m_SBS.SetNorthDir( SkyBoxScene.SKYBOX_SIDE.BACK );
    }

    public override void Clear()
    {
      m_left_sheet = null;
      m_left_toy = null;
      m_back_hc = null;

      base.Clear();
    }

    public override void Setup()
    {
      // The order of m_triggers matters: indices 0 to 5 are used directly by the Handle*Removed
      // methods.
      SkyBoxCursorTrigger sbt = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_hc", "Handcuffs", Trigger.TRIGGER_TYPE.USE_SMALL);
      m_SBS.AddBackTrigger( sbt );
      m_triggers.Add( sbt );

      sbt = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_door", "Room6.onBackDoor", Trigger.TRIGGER_TYPE.USE );
      m_SBS.AddBackTrigger( sbt );
      m_triggers.Add( sbt );

      // The back and left faces each have a coin hot spot raising the same event;
      // HandleCoinRemoved disables both, at indices 2 and 3.
      sbt = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_coin", "Room6.onCoin", Trigger.TRIGGER_TYPE.ZOOM_SMALL );
      m_SBS.AddBackTrigger( sbt );
      m_triggers.Add( sbt );

      sbt = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_coin", "Room6.onCoin", Trigger.TRIGGER_TYPE.ZOOM_SMALL);
      m_SBS.AddLeftTrigger( sbt );
      m_triggers.Add( sbt );

      ViewTrigger vt = new ViewTrigger( m_game, this, m_room.GetView( "Left_zoom" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
      // The bed hot spot carries a fade transition to this room's Left_zoom view rather than an
      // event name.
      sbt = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_bed", vt, Trigger.TRIGGER_TYPE.ZOOM);
      m_SBS.AddLeftTrigger( sbt );
      m_triggers.Add( sbt );

      sbt = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_note", "DiaryPage02", Trigger.TRIGGER_TYPE.USE_SMALL);
      m_SBS.AddRightTrigger( sbt );
      m_triggers.Add( sbt );

      // The handcuffs become back layer 0, which is what HandleHandcuffsRemoved removes.
      m_SBS.AddBackLayerImage( m_back_hc, new Rectangle( 819, 482 * 2, m_back_hc.Width, m_back_hc.Height ) );

      // Replays saved progress, where "0" means taken and "1" on SheetMoved means moved. The sheet
      // goes before the toy because HandleToyRemoved uses the id set by HandleSheet.
      if( m_game.m_game_data.GetState( "Cabin.Floor1.Room6.Handcuffs" ) == "0" )
        HandleHandcuffsRemoved();

      if( m_game.m_game_data.GetState( "Cabin.Floor1.Room6.Coin" ) == "0" )
        HandleCoinRemoved();

      if( m_game.m_game_data.GetState( "Cabin.Floor1.Room6.Left_zoom.SheetMoved" ) == "1" )
        HandleSheet();

      if( m_game.m_game_data.GetState( "Cabin.Floor1.Room6.Left_zoom.Toy" ) == "0" )
        HandleToyRemoved();

      if( m_game.m_game_data.GetState( "Cabin.Floor1.Room6.Note" ) == "0" )
        HandleNoteRemoved();
    }

    /// <summary>
    /// Each reset hands control back to the player, so arriving here after a view that turned the
    /// cursor, inventory or input off leaves them on again.
    /// </summary>
    public override void Reset()
    {
      base.Reset();
      m_game.m_update_cursor = true;
      m_game.m_show_cursor = true;
      m_game.m_inventory_enabled = true;
      m_game.m_input_enabled = true;
    }

    void HandleHandcuffsRemoved()
    {
      // The state is written here for both the live pickup and the Setup replay, where it already
      // reads "0".
      m_game.m_game_data.SetState( "Cabin.Floor1.Room6.Handcuffs", "0" );
      m_SBS.RemoveBackLayerImage( 0 );
      m_triggers[0].m_enabled = false;
    }

    void HandleCoinRemoved()
    {
      m_game.m_game_data.SetState( "Cabin.Floor1.Room6.Coin", "0" );
      m_triggers[2].m_enabled = false;
      m_triggers[3].m_enabled = false;
    }

    void HandleSheet()
    {
      // The sheet and the toy layers are added together, and their ids are kept for later removal.
      m_sheet_id = m_SBS.AddLeftLayerImage( m_left_sheet, new Rectangle( 155 * 2, 767, m_left_sheet.Width, m_left_sheet.Height ) );
      m_toy_id = m_SBS.AddLeftLayerImage( m_left_toy, new Rectangle( 281 * 2, 795, m_left_toy.Width, m_left_toy.Height ) );
    }

    void HandleToyRemoved()
    {
      m_SBS.RemoveLeftLayerImage( m_toy_id );
      m_toy_id = -1;
      m_triggers[4].m_enabled = false;
    }

    void HandleNoteRemoved()
    {
      m_game.m_game_data.SetState( "Cabin.Floor1.Room6.Note", "0" );
      m_SBS.RemoveRightLayerImage( 0 );
      m_triggers[5].m_enabled = false;
    }

    public override void HandleEvent( string s_event )
    {
      switch( s_event )
      {
        // Note that the coin hot spots raise "Room6.onCoin", which opens an EXAMINE/CANCEL prompt
        // instead of asking for a pickup directly.
        case "Handcuffs":
        case "Coin":
        case "DiaryPage02":
          m_game.m_inventory.AskPickup( s_event );
          break;
        case "PickupHandcuffs":
          // Pickup events are shared by name with other views, so they act only when this view is
          // current.
          if( m_room.m_current_view == this )
            HandleHandcuffsRemoved();
          break;
        case "PickupCoin":
          if( m_room.m_current_view == this )
            HandleCoinRemoved();
          break;
        case "PickupDiaryPage02":
          HandleNoteRemoved();
          break;
        case "Room6.onCoin":
          m_game.m_hud.ShowAsk( "", "EXAMINE", "CANCEL", "Coin", "", m_use_text_fade );
          break;
        case "Room6.Left_zoom.onMoveSheet":
          HandleSheet();
          break;
        // The toy pickup is signalled with its state key as the event name.
        case "Cabin.Floor1.Room6.Left_zoom.Toy":
          HandleToyRemoved();
          break;
        case "Room6.onBackDoor":
          // Moves to Room5's View_1 with camera rotation (0, π/2).
          m_game.ChangeArea( "Cabin.Floor1.Room5", "View_1", true, new Vector2( 0, MathHelper.PiOver2 ) );
          break;
      }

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
  } // View_1
} // Game.World.Cabin.Floor1.Room6
