/*
 * A close-up of a bowl that holds at most one of three items, recorded under the key
 * "Cabin.Floor2.Artroom.Right_bowl_2.Item": "1" for the ring, "2" for the cross, "3" for the napp,
 * and empty for none. Using an item on the empty bowl takes it from the inventory, writes its code
 * and fades it in with an AlphaAnimation. Clicking the shown item asks for a pickup, and the
 * pickup clears the key. Placing the cross while bowls 1, 2 and 3 read "1", "2" and "3" starts a
 * one-second lockout, after which Update opens the right hole and fades back to View_1 with the
 * drawer sound.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor2.Artroom
{
  class Right_bowl_2 : View
  {
    SoundEffect m_open_sound;

    Texture2D m_cross;
    Texture2D m_ring;
    Texture2D m_napp;

    /// <summary>
    /// Fade-in animations, non-null only while playing; Update discards each one once it stops, and
    /// Draw shows it in place of the static overlay.
    /// </summary>
    AlphaAnimation m_ring_anim;
    AlphaAnimation m_cross_anim;
    AlphaAnimation m_napp_anim;

    bool m_show_cross;
    bool m_show_ring;
    bool m_show_napp;

    /// <summary>
    /// Seconds left before the puzzle completes; it is above zero only after the cross finishes the
    /// set.
    /// </summary>
    float m_completed_timer;

    public Right_bowl_2( Game game, Area room ) : base( game, room )
    {
      m_name = "Right_bowl_2";

      m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "right_zoom" ) ) );
      m_cross = m_room.m_CL.LoadTexture( m_room.m_content_path + "right_bowl_cross" );
      m_ring = m_room.m_CL.LoadTexture( m_room.m_content_path + "right_bowl_ring" );
      m_napp = m_room.m_CL.LoadTexture( m_room.m_content_path + "right_bowl_napp" );

      m_enable_navigator = false;
      m_hud_state = HUD.HUD_STATE.BACK;
      m_compass_dir = MathHelper.PiOver2;

      m_open_sound = m_room.m_CL.LoadSound( "Sound/drawer" );
    }

    public override void Clear()
    {
      m_open_sound = null;
      m_cross = null;
      m_ring = null;
      m_napp = null;
      // Animations still playing at clear time are released too.
      if( m_ring_anim != null )
      {
        m_ring_anim.Clear();
        m_ring_anim = null;
      }
      if( m_cross_anim != null )
      {
        m_cross_anim.Clear();
        m_cross_anim = null;
      }
      if( m_napp_anim != null )
      {
        m_napp_anim.Clear();
        m_napp_anim = null;
      }

      base.Clear();
    }

    public override void Setup()
    {
      m_back_trigger = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
      m_back_trigger.m_camera_rotation = new Vector2( 0.224537f, 1.55359f );

      // Index 0 is the item hot spot; it starts disabled, and HandleItem enables it only when the
      // bowl holds something.
      CursorTrigger ct = new CursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/bowl_item", "Floor2.Artroom.Right_bowl_2.onItem", Trigger.TRIGGER_TYPE.USE);
      ct.m_enabled = false;
      m_triggers.Add( ct );

      // Index 1 is never clicked; Update activates it to leave once the puzzle is done.
      ViewTrigger vt = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
      vt.m_fade_to_black_speed = 0.75f;
      vt.m_sound = m_open_sound;
      vt.m_sound_pitch = -1.0f;
      vt.m_camera_rotation = new Vector2( 0.058505f, 1.559485f );
      m_triggers.Add( vt );

      // Applies the saved bowl contents on setup.
      HandleItem();
    }

    public override void Reset()
    {
      base.Reset();
    }

    /// <summary>
    /// All flags are reset first so at most one item shows. For example, "2" shows only the cross
    /// and enables the hot spot, while "" or any unknown value shows nothing.
    /// </summary>
    void HandleItem()
    {
      m_triggers[0].m_enabled = false;
      m_show_cross = false;
      m_show_ring = false;
      m_show_napp = false;

      switch( m_game.m_game_data.GetState( "Cabin.Floor2.Artroom.Right_bowl_2.Item" ) )
      {
        case "1":
          m_show_ring = true;
          m_triggers[0].m_enabled = true;
          break;
        case "2":
          m_show_cross = true;
          m_triggers[0].m_enabled = true;
          break;
        case "3":
          m_show_napp = true;
          m_triggers[0].m_enabled = true;
          break;
      }
    }

    public override void HandleEvent( string s_event )
    {
      switch( s_event )
      {
        case "Floor2.Artroom.Right_bowl_2.onItem":
          // Asks for whichever item is shown; if none is, the event goes to the base view.
          if( m_show_cross )
            m_game.m_inventory.AskPickup( "Cross" );
          else if( m_show_ring )
            m_game.m_inventory.AskPickup( "Ring" );
          else if( m_show_napp )
            m_game.m_inventory.AskPickup( "Napp" );
          else
            base.HandleEvent( s_event );
          break;
        case "PickupCross":
        case "PickupRing":
        case "PickupNapp":
          // Pickup names are shared with other views (Room5's Left_zoom also uses "Ring"), so the
          // bowl is cleared only when this view is on screen.
          if( m_room.m_current_view == this )
          {
            m_game.m_game_data.SetState( "Cabin.Floor2.Artroom.Right_bowl_2.Item", "" );
            HandleItem();
          }
          base.HandleEvent( s_event );
          break;
        default:
          base.HandleEvent( s_event );
          break;
      }
    }

    public override bool HandleUseEvent( string s_event )
    {
      // A bowl that holds an item takes no other until its own is picked up.
      if( m_show_cross || m_show_ring || m_show_napp )
        return base.HandleUseEvent( s_event );
      // Each placement runs the same steps: remove from the inventory, write the code, refresh the
      // flags, then start the fade-in.
      switch( s_event )
      {
        case "Ring":
          m_game.m_inventory.RemoveItem( s_event );
          m_game.m_game_data.SetState( "Cabin.Floor2.Artroom.Right_bowl_2.Item", "1" );
          HandleItem();
          m_ring_anim = new AlphaAnimation( m_game, 25, true, m_ring );
          m_ring_anim.Play( Animation2D.LOOP_TYPE.NO_LOOP );
          return true;
        case "Cross":
          m_game.m_inventory.RemoveItem( s_event );
          m_game.m_game_data.SetState( "Cabin.Floor2.Artroom.Right_bowl_2.Item", "2" );
          HandleItem();
          m_cross_anim = new AlphaAnimation( m_game, 25, true, m_cross );
          m_cross_anim.Play( Animation2D.LOOP_TYPE.NO_LOOP );
          // Only placing the cross checks for completion; bowl 2 was just set to "2", so in
          // practice it depends on bowls 1 and 3.
          if( m_game.m_game_data.GetState( "Cabin.Floor2.Artroom.Right_bowl_1.Item" ) == "1" &&
            m_game.m_game_data.GetState( "Cabin.Floor2.Artroom.Right_bowl_2.Item" ) == "2" &&
            m_game.m_game_data.GetState( "Cabin.Floor2.Artroom.Right_bowl_3.Item" ) == "3" )
          {
            m_completed_timer = 1.0f; // hack: wait until cross is done animating.
          }
          return true;
        case "Napp":
          m_game.m_inventory.RemoveItem( s_event );
          m_game.m_game_data.SetState( "Cabin.Floor2.Artroom.Right_bowl_2.Item", "3" );
          HandleItem();
          m_napp_anim = new AlphaAnimation( m_game, 25, true, m_napp );
          m_napp_anim.Play( Animation2D.LOOP_TYPE.NO_LOOP );
          return true;
      }

      // Item names not listed above are left to the base view.
      return base.HandleUseEvent( s_event );
    }

    public override void Update( TimeSpan elapsed )
    {
      base.Update( elapsed );
      // Each animation is advanced and then dropped once it reports stopped.
      if( m_ring_anim != null )
      {
        m_ring_anim.Update( elapsed );
        if( m_ring_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED )
        {
          m_ring_anim.Clear();
          m_ring_anim = null;
        }
      }
      if( m_cross_anim != null )
      {
        m_cross_anim.Update( elapsed );
        if( m_cross_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED )
        {
          m_cross_anim.Clear();
          m_cross_anim = null;
        }
      }
      if( m_napp_anim != null )
      {
        m_napp_anim.Update( elapsed );
        if( m_napp_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED )
        {
          m_napp_anim.Clear();
          m_napp_anim = null;
        }
      }
      // While counting, the lockout is reapplied every frame. At 60 fps, 1.0 s minus about 0.0167
      // s per frame reaches zero after about 60 frames. The hole is then marked "1" and announced,
      // and trigger 1 runs. Because the timer stays at or below zero afterwards, this happens
      // once.
      if( m_completed_timer > 0.0f )
      {
        m_game.m_show_cursor = false;
        m_game.m_inventory_enabled = false;
        m_game.m_input_enabled = false;
        m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
        m_completed_timer -= (float)elapsed.TotalSeconds;
        if( m_completed_timer <= 0.0f )
        {
          m_game.m_game_data.SetState( "Cabin.Floor2.Artroom.Right_hole", "1" );
          m_game.HandleEvent( "Cabin.Floor2.Artroom.Right_hole" );
          m_game.ActivateTrigger( m_triggers[1] );
        }
      }
    }

    public override void Draw( SpriteBatch SB )
    {
      base.Draw( SB );

      // Only one animation is drawn, checked ring first, then cross, then napp, and static
      // overlays are skipped meanwhile. The ring's target (592, 378) at double size matches its
      // static position below.
      if( m_ring_anim != null )
        m_ring_anim.Draw( SB, new Rectangle( 296 * 2, 189 * 2, m_ring.Width * 2, m_ring.Height * 2 ), new Rectangle( 0, 0, m_ring.Width, m_ring.Height ), Color.White );
      else if( m_cross_anim != null )
        m_cross_anim.Draw( SB, new Rectangle( 277 * 2, 169 * 2, m_cross.Width * 2, m_cross.Height * 2 ), new Rectangle( 0, 0, m_cross.Width, m_cross.Height ), Color.White );
      else if( m_napp_anim != null )
        m_napp_anim.Draw( SB, new Rectangle( 276 * 2, 124 * 2, m_napp.Width * 2, m_napp.Height * 2 ), new Rectangle( 0, 0, m_napp.Width, m_napp.Height ), Color.White );
      else
      {
        // Static positions are already doubled; for example, the cross sits at (554, 338), which
        // is 277×2 by 169×2.
        if( m_show_cross )
        {
          SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
          SB.Draw( m_cross, new Vector2( 554, 338 ), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f );
          SB.End();
        }
        if( m_show_ring )
        {
          SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
          SB.Draw( m_ring, new Vector2( 592, 378 ), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f );
          SB.End();
        }
        if( m_show_napp )
        {
          SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
          SB.Draw( m_napp, new Vector2( 552, 248 ), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f );
          SB.End();
        }
      }
    }
  }
}
