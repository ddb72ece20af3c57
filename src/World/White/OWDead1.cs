/*
 * Holds a still image for a fixed time and then moves on to the Wallace view. Reset hides the
 * cursor, stops cursor updates, disables the inventory and saving, and starts a seven-second
 * countdown. Update decrements that countdown each frame and fires the single trigger added in
 * Setup once it crosses zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;

namespace Game.World.White
{
    class OWDead1 : View
    {
        /// <summary>
        /// A TimeSpan defaults to zero, so until Reset sets this timer the countdown in Update
        /// never starts.
        /// </summary>
        TimeSpan m_timer;

        public OWDead1( Game game, Area room ) : base( game, room )
        {
            m_name = "OWDead1";
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "dead_zoom" ) ) );

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();

            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_game_menu.m_save_disabled = true;

            m_timer = new TimeSpan( 0, 0, 7 );
        }

        public override void Setup()
        {
            ViewTrigger vt = new ViewTrigger( m_game, this, m_room.GetView( "Wallace" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
            vt.m_fade_to_black_speed = 0.5f;
            m_triggers.Add( vt );
        }

        public override void HandleEvent( string s_event )
        {
            base.HandleEvent( s_event );
        }

        public override bool HandleUseEvent( string s_event )
        {
            return base.HandleUseEvent( s_event );
        }

        public override void Update( TimeSpan elapsed )
        {
            base.Update( elapsed );

            // The HUD state and the cursor are forced off on every frame, overriding anything that
            // turned them back on.
            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
            m_game.m_show_cursor = false;

            // The outer check makes the trigger fire only on the frame the timer crosses zero.
            // With 16 ms frames, seven seconds run out on the 438th update.
            if ( m_timer.TotalSeconds > 0 )
            {
                m_timer -= elapsed;

                if ( m_timer.TotalSeconds <= 0 )
                {
                    m_game.ActivateTrigger( m_triggers[ 0 ] );
                }
            }
        }

        public override void Draw( SpriteBatch SB )
        {
            base.Draw( SB );
        }
    }
}
