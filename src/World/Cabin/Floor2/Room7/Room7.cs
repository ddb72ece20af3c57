/*
 * Area for Room7 that constructs its two views, enables the game menu and loads one sound effect.
 * Update then replays that sound in a fixed rhythm for as long as the area is updated.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace Game.World.Cabin.Floor2.Room7
{
	public class Room7 : Area
	{
		private SoundEffect m_sfx;
		public float m_sfx_pan;
		private int m_sfx_index;
		/// <summary>
		/// The first play comes two seconds after updates begin.
		/// </summary>
		private TimeSpan m_sfx_timer = new TimeSpan( 0, 0, 2 );

		public Room7() : base()
		{
			m_content_path = "World/Cabin/Floor2/Room7/";
			m_name = "Cabin.Floor2.Room7";
		}

		public override void Load( Game game )
		{
			base.Load( game );

			new View_1( m_game, this );
			new Left_zoom( m_game, this );

			SetupViews();

			m_game.m_game_menu_enabled = true;

			m_sfx = m_CL.LoadSound( m_content_path + "Sound/sfx" );
		}

		public override void Clear()
		{
			m_sfx = null;
			base.Clear();
		}

		public override void Init()
		{
			base.Init();

			m_game.PlayMusic( m_game.m_music1 );
		}

		public override void HandleEvent( string s_event )
		{
			base.HandleEvent( s_event );
		}

		public override void Update( TimeSpan elapsed )
		{
			base.Update( elapsed );

			m_sfx_timer -= elapsed;
			if( m_sfx_timer.TotalMilliseconds < 0 )
			{
				// In View_1 the sound plays at half volume, panned by m_sfx_pan; in any other view
				// it plays at full volume, centred.
				if( m_current_view.m_name == "View_1" )
				{
					m_game.PlaySound( m_sfx, 0.5f, m_sfx_pan );
				}
				else
				{
					m_game.PlaySound( m_sfx, 1.0f, 0.0f );
				}
				// The gap after each play depends on its step: 500, 500, 500, 1500, 500, 1500,
				// 500, 500 and 2500 ms, so one nine-step cycle lasts 8500 ms. The timer is
				// replaced rather than added to, so any time overshot past zero is dropped.
				switch( m_sfx_index )
				{
					case 0: m_sfx_timer = new TimeSpan( 0, 0, 0, 0, 500 ); break;
					case 1: m_sfx_timer = new TimeSpan( 0, 0, 0, 0, 500 ); break;
					case 2: m_sfx_timer = new TimeSpan( 0, 0, 0, 0, 500 ); break;
					case 3: m_sfx_timer = new TimeSpan( 0, 0, 0, 0, 1500 ); break;
					case 4: m_sfx_timer = new TimeSpan( 0, 0, 0, 0, 500 ); break;
					case 5: m_sfx_timer = new TimeSpan( 0, 0, 0, 0, 1500 ); break;
					case 6: m_sfx_timer = new TimeSpan( 0, 0, 0, 0, 500 ); break;
					case 7: m_sfx_timer = new TimeSpan( 0, 0, 0, 0, 500 ); break;
					case 8: m_sfx_timer = new TimeSpan( 0, 0, 0, 2, 500 ); break;
				}
				m_sfx_index++;
				if( m_sfx_index > 8 )
				{
					m_sfx_index = 0;
				}
			}
		}
	}
}
