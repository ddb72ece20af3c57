/*
 * Shows a single zoomed image with the navigator off and the HUD in back mode. Its only behaviour
 * is the back trigger built in Setup, which returns to View_1 with a fade-out and a fixed camera
 * rotation; every other override just defers to View.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;

namespace Game.World.Start
{
    class Back_zoom : View
    {
        public Back_zoom( Game game, Area room ) : base( game, room )
        {
            m_name = "Back_zoom";
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "View_1/zoom_ladder" ) ) );

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        public override void Clear()
        {
            base.Clear();
        }

        /// <summary>
        /// Setup looks View_1 up by name, so that view must already be registered in the room by
        /// the time Setup runs.
        /// </summary>
        public override void Setup()
        {
            m_back_trigger = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT );
            m_back_trigger.m_camera_rotation = new Vector2( 0.20474f, 3.177082f );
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
