/*
 * Close-up of two doors that lead to other areas. The right door always changes area, while the
 * left door does so only outside trial mode and otherwise shows a two-button message box. Choosing
 * to unlock sets a flag from the box's callback, and Update opens the marketplace once the Guide
 * is no longer visible, showing any error in a second box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Game.World.Cabin.Floor2.Hallway
{
	class Right_zoom : View
	{
		/// <summary>
		/// Set by onMessageFinished and consumed once by Update.
		/// </summary>
		private bool m_goto_store = false;

		public Right_zoom( Game game, Area room ) : base( game, room )
		{
			m_name = "Right_zoom";

			m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "right_zoom" ) ) );

			m_enable_navigator = false;
			m_hud_state = HUD.HUD_STATE.BACK;

			m_compass_dir = 1.556252f;
		}

		public override void Clear()
		{
			base.Clear();
		}

		public override void Setup()
		{
			m_back_trigger = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
			m_back_trigger.m_camera_rotation = new Vector2( 0.05625f, 1.693752f );

			CursorTrigger tr;

			tr = new CursorTrigger( m_game, new Rectangle( 70, 80, 120, 285 ), "Hallway.Right_zoom.onLeftDoor", Trigger.TRIGGER_TYPE.USE );
			m_triggers.Add( tr );
			tr = new CursorTrigger( m_game, new Rectangle( 545, 80, 590, 285 ), "Hallway.Right_zoom.onRightDoor", Trigger.TRIGGER_TYPE.USE );
			m_triggers.Add( tr );
		}

		public override void Reset()
		{
			base.Reset();
		}

		public override void HandleEvent( string s_event )
		{
			switch( s_event )
			{
				case "Hallway.Right_zoom.onLeftDoor":
					if( !Guide.IsTrialMode )
					{
						// Music fades out only on this path; the right door changes area without
						// it.
						m_game.FadeOutMusic();
						m_game.ChangeArea( "Cabin.Floor2.Room8", "View_1", true );
					}
					else
					{
						// Button 0 is "Unlock full game" and the default, index 1, is "Continue";
						// the choice comes back in onMessageFinished.
						Guide.BeginShowMessageBox(
							Game.PLAYER_INDEX,
							"Message",
							"This area is only available in the full version.",
							new string[2] { "Unlock full game", "Continue" },
							1,
							MessageBoxIcon.None,
							new AsyncCallback( onMessageFinished ),
							true );
					}
					break;

				case "Hallway.Right_zoom.onRightDoor":
					m_game.ChangeArea( "Cabin.Floor2.Room7", "View_1", true );
					break;
			}

			base.HandleEvent( s_event );
		}

		public override bool HandleUseEvent( string s_event )
		{
			return base.HandleUseEvent( s_event );
		}

		protected void onMessageFinished( IAsyncResult res )
		{
			try
			{
				// An empty ret or any other button leaves the flag unset, and an exception while
				// ending the box is swallowed with the same result.
				int? ret = Guide.EndShowMessageBox( res );
				// Buy game
				if( ret.HasValue && ret.Value == 0 )
				{
					m_goto_store = true;
				}
			}
			catch
			{
			}
		}

		protected void onMessage2Finished( IAsyncResult res )
		{
			try
			{
				Guide.EndShowMessageBox( res );
			}
			catch
			{
			}
		}

		public override void Update( TimeSpan elapsed )
		{
			base.Update( elapsed );

			// Waiting for the Guide to close keeps the marketplace from being requested while the
			// box is still up; the flag is cleared before the attempt, so a failure is not retried
			// every frame.
			if( m_goto_store && !Guide.IsVisible )
			{
				m_goto_store = false;
				try
				{
					Guide.ShowMarketplace( Game.PLAYER_INDEX );
				}
				catch( Exception ex )
				{
					Console.WriteLine( ex.Message );
					Guide.BeginShowMessageBox(
						Game.PLAYER_INDEX,
						"Message",
						ex.Message,
						new string[1] { "Ok" },
						0,
						MessageBoxIcon.None,
						new AsyncCallback( onMessage2Finished ),
						true );
				}
			}
		}

		public override void Draw( SpriteBatch SB )
		{
			base.Draw( SB );
		}
	}
}
