using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;
namespace Game.World.Cabin.Floor1.Room1
{
    /// <summary>
    /// A close-up view of the floor hatch that steps through three scenes: carpet over the hatch,
    /// hatch closed, hatch open.
    /// </summary>
    class Hole_zoom : View
    {
        SoundEffect m_move_sound;
        public Hole_zoom(Game game, Area room) : base(game, room)
        {
            m_name = "Hole_zoom";
            // The scene order sets the indices used below: 0 is the carpet, 1 is the closed hatch
            // and 2 is the open hatch.
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture(m_room.m_content_path + "lucka_zoom_matta" ) ) );
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture(m_room.m_content_path + "lucka_zoom_closed" ) ) );
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture(m_room.m_content_path + "lucka_zoom_open" ) ) );
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 3.301743f; // = 3.3f
            m_move_sound = m_room.m_CL.LoadSound("Sound/move");
        }
       	
		/// <summary>
		/// Clears any memory allocated by this object
		/// </summary>
		public override void Clear()
		{
            m_move_sound = null;
			base.Clear();
		}
        /// <summary>
        /// Sets up the view
        /// </summary>
        public override void Setup()
        {
            // Leaving this view fades back to View_1 with the camera set to this rotation.
            m_back_trigger = new ViewTrigger( m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT );
            m_back_trigger.m_camera_rotation = new Vector2(0.295373f, 0.16015f ); // = 17, 9.18

            // Capret (carpet)
            CursorTrigger c = new CursorTrigger( m_game, Game.VIEW_RECT, "Room1.Hole_zoom.onCapret", Trigger.TRIGGER_TYPE.USE);
            // The order in which triggers are added fixes their indices: 0 is the carpet, 1 is the
            // locked hatch, 2 is the lockpick puzzle and 3 is the open hatch. HandleCarpetMoved,
            // HandleHatchUnlocked and HandleUseEvent index the list by these positions, so
            // reordering these adds breaks them.
            m_triggers.Add(c);

            // Hatch ( locked )
            c = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/hatch_hole", "Room1.Hole_zoom.onHatch", Trigger.TRIGGER_TYPE.ZOOM);
            c.m_enabled = false; // Zoom trigger disabled until carpet is moved
            m_triggers.Add(c);

            // Lockpick1 animation
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("LockpickPuzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // Reset event is sent when the puzzle view is entered, so every attempt starts fresh.
            vt.m_event = "LockpickPuzzle.Reset";
            m_triggers.Add(vt);

            // Hatch open, click on it to crawl down
            c = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/hatch_hole", "Room1.Hole_zoom.onHole", Trigger.TRIGGER_TYPE.USE);
            // Stays off until the hatch is unlocked, because it shares the hatch_hole collision
            // area with the locked hatch trigger.
            c.m_enabled = false;
            m_triggers.Add(c);

            // Saved state is replayed after all triggers exist, since the handlers index
            // m_triggers. Carpet comes first so that an unlocked hatch ends on scene 2 with the
            // carpet and locked triggers off.
            if( m_game.m_game_data.GetState("Cabin.Floor1.Room1.CarpetMoved" ) == "1" )
            {
                HandleCarpetMoved();
            }
            if( m_game.m_game_data.GetState("Cabin.Floor1.Room1.HatchUnlocked" ) == "1" )
            {
                HandleHatchUnlocked(); }
        }
        /// <summary>
        /// Resets certain elements when the player returns to this view
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
        }
        /// <summary>
        /// Handle what happens when the carpet is moved
        /// </summary>
        void HandleCarpetMoved()
        {
            // Writing the state again is harmless when replaying from Setup, because the value is
            // already "1".
            m_game.m_game_data.SetState( "Cabin.Floor1.Room1.CarpetMoved", "1" );
            ChangeScene(1);
            m_triggers[0].m_enabled = false; // Disable carpet trigger
            m_triggers[1].m_enabled = true; // Enable locked hatch trigger
        }
        /// <summary>
        /// Handle what happens when the hatch is unlocked
        /// </summary>
        void HandleHatchUnlocked()
        {
            m_game.m_game_data.SetState("Cabin.Floor1.Room1.HatchUnlocked", "1");
            
            ChangeScene( 2 ); // Hatch open scene
            
            // Activate triggers
            m_triggers[0].m_enabled = false; // Disable capet trigger
            m_triggers[1].m_enabled = false; // Disable locked hatch trigger
            m_triggers[3].m_enabled = true; // Enable unlocked hatch trigger
        }
        /// <summary>
        /// Handle incoming game events
        /// </summary>
        /// <param name="s_event">The event string</param>
		public override void HandleEvent( string s_event )
		{
            switch( s_event )
            {
                case "Room1.Hole_zoom.onCapret":
                    // Only the MOVE answer raises MoveCapret; CANCEL raises an empty event, which
                    // matches no case.
                    m_game.m_hud.ShowAsk( "", "MOVE", "CANCEL", "Room1.Hole_zoom.MoveCapret", "", m_use_text_fade );
                    break;
                case "Room1.Hole_zoom.MoveCapret":
                    // The state changes before the fade so that scene 1 is already current when
                    // the fade out of scene 0 starts.
                    HandleCarpetMoved();
                    m_game.HandleEvent("Cabin.Floor1.Room1.CarpetMoved");
                    FadeFromScene(0);
                    m_game.PlaySound(m_move_sound, 0.5f);
                    break;
                case "Room1.Hole_zoom.onHatch":
                    m_game.m_hud.ShowText( "It's locked ... I have to find a way to open this hatch ...", m_use_text_fade );
                    break;
                // Raised by the lockpick puzzle view once the player solves it.
                case "Room1.LockpickPuzzle.Completed":
                    HandleHatchUnlocked();
                    break;
                case "Room1.Hole_zoom.onHole":
                    m_game.m_hud.ShowAsk("", "CLIMB DOWN", "CANCEL", "Room1.Hole_zoom.onClimbDown", "", m_use_text_fade);
                    break;
                case "Room1.Hole_zoom.onClimbDown":
                    m_game.FadeOutMusic();
                    m_game.ChangeArea("Cabin.Basement", "View_1", false);
                    break;
            }

            // The base class always sees the event too, including cases already handled here.
            base.HandleEvent(s_event);
		}
        /// <summary>
        /// Handle items being used in this area
        /// </summary>
        /// <param name="s_event">The event to be handled</param>
        public override bool HandleUseEvent(string s_event)
        {
            switch( s_event )
            {
                case "Lockpick1":
                case "Lockpick2":
                    // When inspecting the hole with a part of the lockpick it will show a response
                    if( m_current_scene == 1 )
                    {
                        m_game.m_hud.ShowText("I need the other part of this lockpick ...", m_use_text_fade);
                        return true;
                    }
                    break;
                case "Lockpick":
                    if( m_current_scene == 1 ) // Closed hatch
                    {
                        // Opens the puzzle through trigger 2, which fades to black and resets the
                        // puzzle.
                        m_game.ActivateTrigger( m_triggers[2] ); // Going on Lockpick puzzle
                        return true;
                    }
                    if( m_current_scene == 2 ) // Open hatch
                    {
                        m_game.m_hud.ShowText("The hatch is already open.", m_use_text_fade);
                        return true;
                    }
                    break;
            }

            return base.HandleUseEvent(s_event);
        }
        /// <summary>
        /// Updates the view
        /// </summary>
        /// <param name="elapsed">The amount of time that has passed since last call</param>
		public override void Update( TimeSpan elapsed )
		{
			// Update base class
			base.Update( elapsed );
		}
        /// <summary>
        /// Draws the view
        /// </summary>
        /// <param name="SB">The SpriteBatch object</param>
		public override void Draw( SpriteBatch SB )
		{
			// Draw base class
			base.Draw( SB );
		}
	}
}
