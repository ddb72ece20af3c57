/*
 * Shows a close-up view with three items that can be picked up, each drawn over the scene until it
 * is taken. Each item has a hit trigger and a saved state key. Setup builds the back trigger and
 * the three item triggers, then replays any removals already recorded in the game data. Clicking
 * an item raises its event, which asks the inventory to pick it up. The matching Pickup-prefixed
 * event then hides the item, disables its trigger, stores "0" under its key and forwards that key
 * to the game as an event.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;

namespace Game.World.Cabin.Floor2.Artroom
{
    class Right_hole : View
    {
        /// <summary>
        /// Overlay textures drawn at double scale while their show flag is true; Clear drops the
        /// references.
        /// </summary>
        Texture2D m_lockpick;
        Texture2D m_gun;
        Texture2D m_bullet;

        /// <summary>
        /// These flags start true, so every item shows unless Setup finds a stored "0" or a pickup
        /// event clears the flag.
        /// </summary>
        bool m_show_lockpick = true;
        bool m_show_gun = true;
        bool m_show_bullet = true;

        public Right_hole( Game game, Area room ) : base( game, room )
        {
            m_name = "Right_hole";
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "right_hole" ) ) );

            m_lockpick = m_room.m_CL.LoadTexture( m_room.m_content_path + "right_hole_zoom_lockpick" );
            m_gun = m_room.m_CL.LoadTexture( m_room.m_content_path + "right_hole_zoom_gun" );
            m_bullet = m_room.m_CL.LoadTexture( m_room.m_content_path + "right_hole_zoom_bullet" );

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 1.221984f;
        }

        public override void Clear()
        {
            m_lockpick = null;
            m_gun = null;
            m_bullet = null;
            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
            m_back_trigger.m_camera_rotation = new Vector2( 0.058505f, 1.559485f );

            // The three item triggers must be added in this order: the Handle...Removed methods
            // disable them through the fixed indices 0, 1 and 2.
            CursorTrigger ct = new CursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_hole_lockpick", "Lockpick2", Trigger.TRIGGER_TYPE.USE );
            m_triggers.Add( ct );

            ct = new CursorTrigger( m_game, m_room.m_CL, m_room.m_content_path + "Collision/right_hole_gun", "Gun", Trigger.TRIGGER_TYPE.USE );
            m_triggers.Add( ct );

            // The bullet uses a fixed rectangle and the USE_SMALL type instead of a collision
            // texture.
            ct = new CursorTrigger( m_game, new Rectangle( 339, 253, 347, 272 ), "Bullet", Trigger.TRIGGER_TYPE.USE_SMALL );
            m_triggers.Add( ct );

            // Only the exact value "0" hides an item on entry; any other stored value leaves it
            // visible. These checks come after the triggers are added because the removal methods
            // index into m_triggers.
            if ( m_game.m_game_data.GetState( "Cabin.Floo2.Artroom.Right_hole.Lockpick" ) == "0" )
            {
                HandleLockpickRemoved();
            }

            if ( m_game.m_game_data.GetState( "Cabin.Floo2.Artroom.Right_hole.Gun" ) == "0" )
            {
                HandleGunRemoved();
            }

            if ( m_game.m_game_data.GetState( "Cabin.Floo2.Artroom.Right_hole.Bullet" ) == "0" )
            {
                HandleBulletRemoved();
            }
        }

        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Called both from Setup and from the pickup event. On the Setup path it rewrites the same
        /// "0", and its key string must match the one Setup reads.
        /// </summary>
        private void HandleLockpickRemoved()
        {
            m_game.m_game_data.SetState( "Cabin.Floo2.Artroom.Right_hole.Lockpick", "0" );
            m_show_lockpick = false;
            m_triggers[ 0 ].m_enabled = false;
        }

        private void HandleGunRemoved()
        {
            m_game.m_game_data.SetState( "Cabin.Floo2.Artroom.Right_hole.Gun", "0" );
            m_show_gun = false;
            m_triggers[ 1 ].m_enabled = false;
        }

        private void HandleBulletRemoved()
        {
            m_game.m_game_data.SetState( "Cabin.Floo2.Artroom.Right_hole.Bullet", "0" );
            m_show_bullet = false;
            m_triggers[ 2 ].m_enabled = false;
        }

        public override void HandleEvent( string s_event )
        {
            switch ( s_event )
            {
                // Clicking an item only asks the inventory to take it; the item stays drawn and
                // its trigger stays live until a Pickup-prefixed event arrives.
                case "Lockpick2":
                case "Gun":
                case "Bullet":
                {
                    m_game.m_inventory.AskPickup( s_event );
                }
                break;

                // Once the pickup is accepted, the item is hidden for good and the same state key
                // is raised as a game-wide event.
                case "PickupLockpick2":
                {
                    HandleLockpickRemoved();
                    m_game.HandleEvent( "Cabin.Floo2.Artroom.Right_hole.Lockpick" );
                }
                break;

                case "PickupGun":
                {
                    HandleGunRemoved();
                    m_game.HandleEvent( "Cabin.Floo2.Artroom.Right_hole.Gun" );
                }
                break;

                case "PickupBullet":
                {
                    HandleBulletRemoved();
                    m_game.HandleEvent( "Cabin.Floo2.Artroom.Right_hole.Bullet" );
                }
                break;
            }

            // Every event, whether handled above or not, also reaches the base view.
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

        /// <summary>
        /// Items draw after base.Draw so they sit on top of the scene, and each uses its own
        /// Begin/End batch. Positions are doubled along with the scale factor 2, so the lockpick
        /// lands at (376, 320) and the gun at (604, 324).
        /// </summary>
        public override void Draw( SpriteBatch SB )
        {
            base.Draw( SB );

            if ( m_show_lockpick )
            {
                SB.Begin( SpriteSortMode.Immediate, BlendState.AlphaBlend );
                SB.Draw( m_lockpick, new Vector2( 188 + 188, 160 + 160 ), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0 );
                SB.End();
            }

            if ( m_show_gun )
            {
                SB.Begin( SpriteSortMode.Immediate, BlendState.AlphaBlend );
                SB.Draw( m_gun, new Vector2( 302 + 302, 162 + 162 ), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0 );
                SB.End();
            }

            if ( m_show_bullet )
            {
                SB.Begin( SpriteSortMode.Immediate, BlendState.AlphaBlend );
                SB.Draw( m_bullet, new Vector2( 331 + 331, 250 + 250 ), null, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0 );
                SB.End();
            }

        }

    }
}
