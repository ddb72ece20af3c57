/*
 * Shows a close-up with two pickable items drawn as overlays on one background scene and keeps
 * whether each is still there in saved game state. Setup adds one trigger per item, then replays
 * earlier pickups from that state, so a revisit shows neither the overlay nor a live trigger for a
 * taken item. Clicking an item asks the inventory for a pickup; the resulting Pickup event hides
 * the overlay, disables the trigger, stores "0" and passes the event on to the game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor2.Babyroom
{
	class Back_zoom : View
	{
		private Texture2D m_napp;
		private Texture2D m_monkey;
		/// <summary>
		/// Both start visible; only HandleNappRemoved and HandleMonkeyRemoved turn them off, and
		/// nothing here turns them back on.
		/// </summary>
		private bool m_show_napp = true, m_show_monkey = true;

		public Back_zoom( Game game, Area room ) : base( game, room )
		{
			m_name = "Back_zoom";

			m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "back_zoom" ) ) );
			m_napp = m_room.m_CL.LoadTexture( m_room.m_content_path + "back_zoom_napp" );
			m_monkey = m_room.m_CL.LoadTexture( m_room.m_content_path + "back_zoom_monkey" );

			m_enable_navigator = false;
			m_hud_state = HUD.HUD_STATE.BACK;

			m_compass_dir = 7.078038f;
		}

		public override void Clear()
		{
			m_napp = null;
			m_monkey = null;
			base.Clear();
		}

		public override void Setup()
		{
			m_back_trigger = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
			m_back_trigger.m_camera_rotation = new Vector2( 0.477553f, 3.536444f );

			CursorTrigger tr;
			// Napp must be added first and ToyMonkey second, because HandleNappRemoved and
			// HandleMonkeyRemoved disable m_triggers[0] and m_triggers[1] by position.
			tr = new CursorTrigger( m_game, new Rectangle( 247, 190, 270, 213 ), "Napp", Trigger.TRIGGER_TYPE.USE_SMALL );
			m_triggers.Add( tr );
			tr = new CursorTrigger( m_game, new Rectangle( 300, 132, 400, 232 ), "ToyMonkey", Trigger.TRIGGER_TYPE.USE );
			m_triggers.Add( tr );

			// A stored "0" means the item was taken earlier, and any other value leaves it shown;
			// the handler writes "0" again, which changes nothing.
			if( m_game.m_game_data.GetState( "Cabin.Floor2.Babyroom.Back_zoom.Napp" ) == "0" )
			{
				HandleNappRemoved();
			}
			if( m_game.m_game_data.GetState( "Cabin.Floor2.Babyroom.Back_zoom.Monkey" ) == "0" )
			{
				HandleMonkeyRemoved();
			}
		}

		public override void Reset()
		{
			base.Reset();
		}

		private void HandleNappRemoved()
		{
			m_game.m_game_data.SetState( "Cabin.Floor2.Babyroom.Back_zoom.Napp", "0" );
			m_show_napp = false;
			m_triggers[0].m_enabled = false;
		}

		private void HandleMonkeyRemoved()
		{
			m_game.m_game_data.SetState( "Cabin.Floor2.Babyroom.Back_zoom.Monkey", "0" );
			m_show_monkey = false;
			m_triggers[1].m_enabled = false;
		}

		public override void HandleEvent( string s_event )
		{
			switch( s_event )
			{
				// A click only asks for the pickup; the item stays until the matching Pickup event
				// arrives.
				case "Napp":
				case "ToyMonkey":
					m_game.m_inventory.AskPickup( s_event );
					break;

				case "PickupNapp":
					HandleNappRemoved();
					m_game.HandleEvent( "Cabin.Floor2.Babyroom.Back_zoom.Napp" );
					break;

				case "PickupToyMonkey":
					HandleMonkeyRemoved();
					m_game.HandleEvent( "Cabin.Floor2.Babyroom.Back_zoom.Monkey" );
					break;
			}

			base.HandleEvent( s_event );
		}

		public override bool HandleUseEvent( string s_event )
		{
			return base.HandleUseEvent( s_event );
		}

		public override void Update( TimeSpan elapsed )
		{
			base.Update( elapsed );
		}

		public override void Draw( SpriteBatch SB )
		{
			base.Draw( SB );

			// Each overlay gets its own Begin/End after the scene is drawn, at twice the texture
			// size, with its top-left corner at the given screen pixel.
			if( m_show_napp )
			{
				SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
				SB.Draw( m_napp, new Vector2( 486, 372 ), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f );
				SB.End();
			}

			if( m_show_monkey )
			{
				SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
				SB.Draw( m_monkey, new Vector2( 586, 220 ), null, Color.White, 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f );
				SB.End();
			}
		}
	}
}
