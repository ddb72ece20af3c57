/*
 * Builds a skybox view of Room9 from six face textures plus small layered images, and wires
 * clickable regions on its sides that lead to another area, to two zoom views, or to two pickable
 * items. Setup registers each trigger both with its skybox side and in m_triggers, then replays
 * saved state so taken items, the opened left side and the disabled toy trigger reappear as they
 * were. Click and pickup events then update the layers, triggers and state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor2.Room9
{
	class View_1 : SkyboxView
	{
		private Texture2D m_left_open;

		public View_1( Game game, Area room ) : base( game, room, 1280 )
		{
			m_name = "View_1";

			m_SBS.SetFrontTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "front" ) );
			m_SBS.SetBackTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "back" ) );
			{
				// This is the first back layer added, so it sits at index 0 for
				// RemoveBackLayerImage in HandleHCRemoved.
				m_SBS.AddBackLayerImage( m_room.m_CL.LoadTexture( m_room.m_content_path + "back_hc" ), new Rectangle( 155, 558, 60, 140 ) );
			}
			m_SBS.SetLeftTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "left" ) );
			// Loaded now but shown only after the puzzle is completed, when
			// HandleBallsPuzzleCompleted adds it as a left layer.
			m_left_open = m_room.m_CL.LoadTexture( m_room.m_content_path + "left_open" );
			m_SBS.SetRightTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "right" ) );
			{
				m_SBS.AddRightLayerImage( m_room.m_CL.LoadTexture( m_room.m_content_path + "right_note_small" ), new Rectangle( 260, 989, 92, 72 ) );
			}
			m_SBS.SetUpTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "up" ) );
			m_SBS.SetDownTexture( m_room.m_CL.LoadTexture( m_room.m_content_path + "down" ) );
			m_scenes.Add( m_SBS );

			m_SBS.SetNorthDir( SkyBoxScene.SKYBOX_SIDE.RIGHT );
		}

		public override void Clear()
		{
			m_left_open = null;
			base.Clear();
		}

		public override void Setup()
		{
			SkyBoxCursorTrigger tr;
			// The order of adding fixes the indexes the handlers use: 0 back room, 1 Handcuffs, 2
			// left box, 3 window, 4 DiaryPage06.
			tr = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_room", "Floor2.Room9.onBackRoom", Trigger.TRIGGER_TYPE.ZOOM );
			m_SBS.AddBackTrigger(tr);
			m_triggers.Add( tr );

			tr = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_hc", "Handcuffs", Trigger.TRIGGER_TYPE.USE_SMALL );
			m_SBS.AddBackTrigger( tr );
			m_triggers.Add( tr );

			ViewTrigger vtr;
			vtr = new ViewTrigger( m_game, this, m_room.GetView( "Left_zoom" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
			tr = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_box", vtr, Trigger.TRIGGER_TYPE.ZOOM_SMALL );
			m_SBS.AddLeftTrigger( tr );
			m_triggers.Add( tr );

			vtr = new ViewTrigger( m_game, this, m_room.GetView( "Window_zoom" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
			// Unlike the left box transition, this one carries its own fade speed and an event
			// name.
			vtr.m_fade_to_black_speed = 1.0f;
			vtr.m_event = "Floor2.Room9.Window_zoom.onReset";
			tr = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_window", vtr, Trigger.TRIGGER_TYPE.ZOOM );
			m_SBS.AddRightTrigger( tr );
			m_triggers.Add( tr );

			tr = new SkyBoxCursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_note", "DiaryPage06", Trigger.TRIGGER_TYPE.USE_SMALL );
			m_SBS.AddRightTrigger( tr );
			m_triggers.Add( tr );

			if( m_game.m_game_data.GetState( "Cabin.Floor2.Room9.Handcuffs" ) == "0" )
			{
				HandleHCRemoved();
			}
			// Unlike the pickup keys, this one counts as set when it is "1".
			if( m_game.m_game_data.GetState( "Cabin.Floor2.Room9.BallsPuzzle.Completed" ) == "1" )
			{
				HandleBallsPuzzleCompleted();
			}
			// HandleToyRemoved only disables the left box trigger and writes no state, so this
			// saved key alone restores it on a revisit.
			if( m_game.m_game_data.GetState( "Cabin.Floor2.Room9.Left_zoom.Raccoon" ) == "0" )
			{
				HandleToyRemoved();
			}
			if( m_game.m_game_data.GetState( "Cabin.Floor2.Room9.Note" ) == "0" )
			{
				HandleNoteRemoved();
			}
		}

		public override void Reset()
		{
			base.Reset();

			// Reset turns the cursor, cursor updating, inventory and input back on, whatever they
			// were left as.
			m_game.m_update_cursor = true;
			m_game.m_show_cursor = true;
			m_game.m_inventory_enabled = true;
			m_game.m_input_enabled = true;
		}

		private void HandleHCRemoved()
		{
			m_game.m_game_data.SetState( "Cabin.Floor2.Room9.Handcuffs", "0" );
			m_SBS.RemoveBackLayerImage( 0 );
			m_triggers[1].m_enabled = false;
		}

		private void HandleToyRemoved()
		{
			m_triggers[2].m_enabled = false;
		}

		private void HandleBallsPuzzleCompleted()
		{
			m_game.m_game_data.SetState( "Cabin.Floor2.Room9.BallsPuzzle.Completed", "1" );
			// The overlay goes at (603, 765) on the left face at the texture's own size.
			m_SBS.AddLeftLayerImage( m_left_open, new Rectangle( 603, 765, m_left_open.Width, m_left_open.Height ) );
		}

		private void HandleNoteRemoved()
		{
			m_game.m_game_data.SetState( "Cabin.Floor2.Room9.Note", "0" );
			m_SBS.RemoveRightLayerImage( 0 );
			m_triggers[4].m_enabled = false;
		}

		public override void HandleEvent( string s_event )
		{
			switch( s_event )
			{
				case "Cabin.Floor2.Room9.Left_zoom.Raccoon":
					HandleToyRemoved();
					break;

				case "Floor2.Room9.onBackRoom":
					m_game.ChangeArea( "Cabin.Floor2.Room8", "View_1", false, new Vector2( 0.0f, MathHelper.PiOver2 ) );
					break;

				case "Cabin.Floor2.Room9.BallsPuzzle.Completed":
					HandleBallsPuzzleCompleted();
					break;

				case "Handcuffs":
				case "DiaryPage06":
					m_game.m_inventory.AskPickup( s_event );
					break;

				// Unlike the Back_zoom pickups, these are not forwarded to m_game.HandleEvent;
				// only the layer, trigger and state change.
				case "PickupHandcuffs":
					HandleHCRemoved();
					break;

				case "PickupDiaryPage06":
					HandleNoteRemoved();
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
		}
	}
}
