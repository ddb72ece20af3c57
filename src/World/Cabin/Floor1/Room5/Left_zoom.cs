/*
 * A close-up view that draws a coin and a ring over a fixed background and lets the player pick
 * them up. Each item is shown, and its hot spot enabled, only while its game-data key holds "1",
 * and a confirmed pickup writes "0" and tells the game. The Room5.DropCoin and Room5.DropRing
 * events re-read those keys so the item appears, then start a shared four-second countdown. During
 * that countdown Reset keeps the player locked out, and when it ends Update restores the HUD and
 * fades back to View_1. Trigger order is fixed: index 0 is the coin, 1 the ring and 2 the return
 * fade.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor1.Room5
{
  class Left_zoom : View
  {
    /// <summary>
    /// Overlay textures drawn at twice their size in Draw, over the background scene.
    /// </summary>
    Texture2D m_coin;
    Texture2D m_ring;

    /// <summary>
    /// Draw flags, set only by HandleCoin and HandleRing from the game-data keys.
    /// </summary>
    bool m_show_coin;
    bool m_show_ring;

    /// <summary>
    /// True while a drop sequence is pending; Update counts m_drop_timer down only while either
    /// flag is set.
    /// </summary>
    bool m_drop_coin;
    bool m_drop_ring;
    TimeSpan m_drop_timer;

    public Left_zoom( Game game, Area room ) : base( game, room )
    {
      m_name = "Left_zoom";

      m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "Left_zoom" ) ) );
      m_coin = m_room.m_CL.LoadTexture( m_room.m_content_path + "coin" );
      m_ring = m_room.m_CL.LoadTexture( m_room.m_content_path + "ring" );

      m_enable_navigator = false;
      m_hud_state = HUD.HUD_STATE.BACK;
      m_compass_dir = -2.639198f;
    }

    public override void Clear()
    {
      m_coin = null;
      m_ring = null;

      base.Clear();
    }

    public override void Setup()
    {
      m_back_trigger = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
      m_back_trigger.m_camera_rotation = new Vector2( 0.461897f, -1.068402f );

      // Coin hot spot; it must stay at index 0, because HandleCoin enables and disables
      // m_triggers[0].
      CursorTrigger ct = new CursorTrigger( m_game, new Rectangle( 127 * 2, 117 * 2, 143 * 2, 133 * 2 ), "Room5.Left_zoom.onCoin",Trigger.TRIGGER_TYPE.USE_SMALL);
      m_triggers.Add( ct );

      // Ring hot spot at index 1; its event name "Ring" is passed straight to AskPickup.
      ct = new CursorTrigger( m_game, new Rectangle( 343, 116 * 2, 367, 128 * 2 ), "Ring",Trigger.TRIGGER_TYPE.USE_SMALL);
      m_triggers.Add( ct );

      // Index 2 is not clicked by the player; Update activates it when a drop countdown ends.
      ViewTrigger vt = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
      vt.m_fade_to_black_speed = 1.0f;
      m_triggers.Add( vt );

      // A key is applied only once it has been set at all; HandleCoin then shows the coin only for
      // "1".
      if( m_game.m_game_data.GetState( "Cabin.Floor1.Room5.Left_zoom.Coin" ) != "" )
        HandleCoin();
      if( m_game.m_game_data.GetState( "Cabin.Floor1.Room5.Left_zoom.Ring" ) != "" )
        HandleRing();
    }

    public override void Reset()
    {
      base.Reset();
      // If the view resets while a drop is running, the cursor, inventory, input and HUD stay off
      // until Update ends the sequence.
      if( m_drop_coin || m_drop_ring )
      {
        m_game.m_show_cursor = false;
        m_game.m_inventory_enabled = false;
        m_game.m_input_enabled = false;
        m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
      }
    }

    void HandleCoin()
    {
      // "1" means the coin lies here; "0" after a pickup, or any other value, hides it and
      // disables its hot spot.
      if( m_game.m_game_data.GetState( "Cabin.Floor1.Room5.Left_zoom.Coin" ) == "1" )
      {
        m_triggers[0].m_enabled = true;
        m_show_coin = true;
      }
      else
      {
        m_triggers[0].m_enabled = false;
        m_show_coin = false;
      }
    }

    void HandleRing()
    {
      if( m_game.m_game_data.GetState( "Cabin.Floor1.Room5.Left_zoom.Ring" ) == "1" )
      {
        m_triggers[1].m_enabled = true;
        m_show_ring = true;
      }
      else
      {
        m_triggers[1].m_enabled = false;
        m_show_ring = false;
      }
    }

    public override void HandleEvent( string s_event )
    {
      switch( s_event )
      {
        case "Room5.Left_zoom.onCoin":
          // Only asks the player; the coin is removed in the "PickupCoin" case.
          m_game.m_inventory.AskPickup( "Coin" );
          break;
        case "PickupCoin":
          // The same "PickupCoin" event is also handled by Room6's View_1, so the coin is cleared
          // only when this view is on screen.
          if( m_room.m_current_view == this )
          {
            m_game.m_game_data.SetState( "Cabin.Floor1.Room5.Left_zoom.Coin", "0" );
            HandleCoin();
            m_game.HandleEvent( "Cabin.Floor1.Room5.Left_zoom.Coin" );
          }
          break;
        case "Ring":
          m_game.m_inventory.AskPickup( s_event );
          break;
        case "PickupRing":
          m_game.m_game_data.SetState( "Cabin.Floor1.Room5.Left_zoom.Ring", "0" );
          HandleRing();
          m_game.HandleEvent( "Cabin.Floor1.Room5.Left_zoom.Ring" );
          break;
        // HandleCoin re-reads the saved key so a dropped coin becomes visible; the four-second
        // timer drives the rest of the sequence.
        case "Room5.DropCoin":
          m_drop_coin = true;
          HandleCoin();
          m_drop_timer = new TimeSpan( 0, 0, 4 );
          break;
        case "Room5.DropRing":
          m_drop_ring = true;
          HandleRing();
          m_drop_timer = new TimeSpan( 0, 0, 4 );
          break;
      }

      // Every event reaches the base view after the switch, including the ones handled above.
      base.HandleEvent( s_event );
    }

    public override bool HandleUseEvent( string s_event )
    {
      return base.HandleUseEvent( s_event );
    }

    public override void Update( System.TimeSpan elapsed )
    {
      base.Update( elapsed );

      // Both drops share one timer: starting at 4 s and losing about 0.0167 s per frame at 60 fps,
      // it goes negative after about 240 frames, and both flags are cleared together.
      if( m_drop_coin || m_drop_ring )
      {
        m_drop_timer -= elapsed;
        if( m_drop_timer.TotalSeconds < 0.0 )
        {
          m_drop_coin = false;
          m_drop_ring = false;
          m_game.m_hud.m_state = m_hud_state;
          m_game.ActivateTrigger( m_triggers[2] );
        }
      }
    }

    public override void Draw( SpriteBatch SB )
    {
      base.Draw( SB );

      // Each overlay gets its own Begin/End after the background; the coin lands at (508, 468) at
      // scale 2.
      if( m_show_coin )
      {
        SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
        SB.Draw( m_coin, new Vector2( 254 * 2, 234 * 2 ), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f );
        SB.End();
      }
      if( m_show_ring )
      {
        SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
        SB.Draw( m_ring, new Vector2( 343 * 2, 232 * 2 ), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f );
        SB.End();
      }
    }
  } // Left_zoom
} // Game.World.Cabin.Floor1.Room5
