/*
 * Runs a water-pouring puzzle in which a large tank (fluid 1, 0–10 units) is filled and poured
 * into two medium tanks (fluids 2 and 4, up to 5 units each) and one small tank (fluid 3, up to 3
 * units). HandleEvent changes the integer unit levels at once, works out target pixel heights from
 * the level tables, and switches to a FILL or DRAIN state. Update then moves each drawn height
 * toward its target, animates surface waves, and fades out the pouring sound. Input stays locked
 * until the state returns to WAIT. Draw turns the heights into clipped bars beneath the overlay.
 * When the large tank holds exactly 6 units, the puzzle records completion and moves to the
 * completed view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Game.World.Cabin.Floor1.Room2 {
   /// <summary>
   /// A View that owns its own triggers, sounds and textures, and is driven by the base class
   /// through Setup, Reset, HandleEvent, Update and Draw.
   /// </summary>
   class VolumePuzzle : View {

      /// <summary>
      /// WAIT is the only state in which the buttons and the B key are accepted. Each FILL state
      /// animates one pour, DRAIN_FLUID empties every tank, and COMPLETED plays the ending
      /// sequence.
      /// </summary>
      private enum STATE {
         WAIT,
         FILL_FLUID_1,
         FILL_FLUID_2,
         FILL_FLUID_3,
         FILL_FLUID_4,
         DRAIN_FLUID,
         COMPLETED,
      }

      private SoundEffect m_button_sound;
      private SoundEffect m_water_sound;
      /// <summary>
      /// A single instance is shared by every pour, so each button overwrites its volume and pitch,
      /// and the fade in Update stops the same sound.
      /// </summary>
      private SoundEffectInstance m_water_sound_inst;
      /// <summary>
      /// Target volume for the fade-out. It is set to 0 each time an animation ends.
      /// </summary>
      private float m_water_sound_vol = 0.5f;
      /// <summary>
      /// Fade direction: -1 while the pouring sound is fading out, and 0 when idle. WAIT re-enables
      /// the inventory only once this is back to 0.
      /// </summary>
      private int m_water_sound_vol_delta;

      /// <summary>
      /// Tall fluid texture. Draw takes its bottom slice, so the bars grow upward from a fixed
      /// base.
      /// </summary>
      private Texture2D m_fluid;
      private Texture2D m_overlay;

      private STATE m_state;
      /// <summary>
      /// Heights currently drawn, in half-resolution units that Draw doubles. They move smoothly
      /// toward the m_next_ targets below.
      /// </summary>
      private float m_fluid1_height;
      private float m_fluid2_height;
      private float m_fluid3_height;
      private float m_fluid4_height;
      /// <summary>
      /// Target heights taken from the level tables. An animation ends when the current height
      /// reaches or passes its target.
      /// </summary>
      private float m_next_fluid1_height;
      private float m_next_fluid2_height;
      private float m_next_fluid3_height;
      private float m_next_fluid4_height;
      /// <summary>
      /// Puzzle logic in whole units. Fluid 1 is capped at 10, fluids 2 and 4 at 5, and fluid 3 at
      /// 3.
      /// </summary>
      private int m_fluid1_level;
      private int m_fluid2_level;
      private int m_fluid3_level;
      private int m_fluid4_level;
      /// <summary>
      /// Rise or fall rate in height units per second. The large rate is the reference, and the
      /// medium and small rates are derived from it during pours so that both tanks finish
      /// together.
      /// </summary>
      private float m_large_fluid_speed;
      private float m_medium_fluid_speed;
      private float m_small_fluid_speed;

      /// <summary>
      /// Set when B starts a drain while the tanks are not empty, so the drain ends by leaving the
      /// view instead of returning to WAIT.
      /// </summary>
      private bool m_cancel;

      /// <summary>
      /// Per-tank wave state: the value is a cosine phase, the speed sets both the phase rate and
      /// the amplitude, and the height is the current vertical offset of the surface in pixels.
      /// </summary>
      private float m_fluid1_wave_value;
      private float m_fluid1_wave_speed;
      private float m_fluid1_wave_height;
      private float m_fluid2_wave_value;
      private float m_fluid2_wave_speed;
      private float m_fluid2_wave_height;
      private float m_fluid3_wave_value;
      private float m_fluid3_wave_speed;
      private float m_fluid3_wave_height;
      private float m_fluid4_wave_value;
      private float m_fluid4_wave_speed;
      private float m_fluid4_wave_height;

      /// <summary>
      /// Seconds of pause in COMPLETED before the other tanks drain.
      /// </summary>
      private float m_timer;

      //  constructor
      public VolumePuzzle( Game game, Area room ) : base( game, room ) {
         // The scene is a plain black texture, and m_overlay, drawn last in Draw, supplies the
         // tank artwork.
         m_name = "VolumePuzzle";
         //  scenes
         m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( "HUD/black" ) ) );
         //  disable navigator
         m_enable_navigator = false;
         //  hud state
         m_hud_state = HUD.HUD_STATE.CANCEL;
         //  use text fade
         m_use_text_fade = true;
         //  compass dir
         m_compass_dir = 1.570796f;
         //  background
         m_overlay = m_room.m_CL.LoadTexture( m_room.m_content_path + "front_zoom" );
         //  images
         m_fluid = m_room.m_CL.LoadTexture( m_room.m_content_path + "fluid" );
         //  sound effect
         m_button_sound = m_room.m_CL.LoadSound( "Sound/button" );
         m_water_sound = m_room.m_CL.LoadSound( "Sound/pouring_water" );
         // Created once and disposed in Clear, so a view that has been cleared must be constructed
         // again before it can play.
         m_water_sound_inst = m_water_sound.CreateInstance();
      }

      //  clear
      public override void Clear() {
         m_button_sound = null;
         // The instance is the only disposable resource owned here. The other fields are only
         // dropped, leaving the content loader to handle those assets.
         if ( m_water_sound_inst != null ) {
            m_water_sound_inst.Dispose();
            m_water_sound_inst = null;
         }
         m_water_sound = null;
         m_overlay = null;
         m_fluid = null;
         base.Clear();
      }

      //  setup
      public override void Setup() {
         ViewTrigger trigger;
         CursorTrigger cursor;

         //  exit trigger
         trigger = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
         // Update activates m_triggers[0] to exit and m_triggers[1] on completion, so these two
         // must stay first and second in the list.
         m_triggers.Add( trigger );

         //  completed trigger
         trigger = new ViewTrigger( m_game, this, m_room.GetView( "PuzzleCompleted" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
         // Sets a specific fade speed for the transition into the completed view.
         trigger.m_fade_to_black_speed = 1.0f;
         m_triggers.Add( trigger );

         //  button 1
         cursor = new CursorTrigger( m_game, new Rectangle( 114, 33, 140, 56 ), "VolumePuzzle.onButton1", Trigger.TRIGGER_TYPE.USE_SMALL );
         // Each hot spot raises an event string that HandleEvent matches exactly, so the strings
         // here and the case labels must be kept in step.
         m_triggers.Add( cursor );

         //  button 2
         cursor = new CursorTrigger( m_game, new Rectangle( 256, 194, 279, 217 ), "VolumePuzzle.onButton2", Trigger.TRIGGER_TYPE.USE_SMALL );
         m_triggers.Add( cursor );

         //  button 3
         cursor = new CursorTrigger( m_game, new Rectangle( 370, 194, 393, 217 ), "VolumePuzzle.onButton3", Trigger.TRIGGER_TYPE.USE_SMALL );
         m_triggers.Add( cursor );

         //  button 4
         cursor = new CursorTrigger( m_game, new Rectangle( 480, 194, 503, 217 ), "VolumePuzzle.onButton4", Trigger.TRIGGER_TYPE.USE_SMALL );
         m_triggers.Add( cursor );

         //  button 5
         cursor = new CursorTrigger( m_game, new Rectangle( 116, 295, 139, 317 ), "VolumePuzzle.onButton5", Trigger.TRIGGER_TYPE.USE_SMALL );
         m_triggers.Add( cursor );
      }

      //  reset
      public override void Reset() {
         // Returns every tank to empty and still, so re-entering the view starts a new attempt.
         base.Reset();
         m_state = STATE.WAIT;
         m_fluid1_level = 0;
         m_fluid2_level = 0;
         m_fluid3_level = 0;
         m_fluid4_level = 0;
         m_fluid1_height = 0;
         m_fluid2_height = 0;
         m_fluid3_height = 0;
         m_fluid4_height = 0;
         // Restores the reference pour rate, which a drain raises to 80. The medium and small
         // rates are computed per pour, so they need no reset here.
         m_large_fluid_speed = 30;

         m_fluid1_wave_value = 0;
         m_fluid1_wave_speed = 0;
         m_fluid1_wave_height = 0;
         m_fluid2_wave_value = 0;
         m_fluid2_wave_speed = 0;
         m_fluid2_wave_height = 0;
         m_fluid3_wave_value = 0;
         m_fluid3_wave_speed = 0;
         m_fluid3_wave_height = 0;
         m_fluid4_wave_value = 0;
         m_fluid4_wave_speed = 0;
         m_fluid4_wave_height = 0;
      }

      //  event handler
      public override void HandleEvent( string s_event ) {
         // Every button is ignored outside WAIT, which stops a second pour from starting while one
         // is still animating.
         switch ( s_event ) {
            case "VolumePuzzle.onButton1":
               if ( m_state != STATE.WAIT ) {
                  return;
               }
               m_game.PlaySound( m_button_sound );
               Console.WriteLine( "Button 1 ..." );
               // Adds 8 units, capped at 10. For example, 0 becomes 8 with a target height of 112,
               // and 8 becomes 10 with a target height of 140. A full tank only logs a message and
               // starts no animation.
               if ( m_fluid1_level < 10 ) {
                  m_fluid1_level += 8;
                  if ( m_fluid1_level > 10 ) {
                     m_fluid1_level = 10;
                  }
                  m_next_fluid1_height = GetLargeLevelHeight( m_fluid1_level );
                  m_state = STATE.FILL_FLUID_1;
                  // Hides the cursor and fades the HUD for the length of the animation. The
                  // matching FILL case in Update restores both.
                  m_game.m_show_cursor = false;
                  m_game.m_hud.FadeOut();
                  // Restarts the surface wave from a fixed phase. The FILL state then holds the
                  // speed at 10 until the pour ends.
                  m_fluid1_wave_value = 11f;
                  m_fluid1_wave_speed = 10f;
                  m_fluid1_wave_height = 0;
                  // Starts the shared pouring sound. Each button uses its own pitch, and draining
                  // uses a negative one.
                  m_water_sound_inst.Volume = ( 0.5f * m_game.m_game_settings.m_sound_volume ) * 0.1f;
                  m_water_sound_inst.Pitch = 0.0f;
                  m_water_sound_inst.Play();
               }
               else {
                  Console.WriteLine( "Full/empty" );
               }
               break;

            case "VolumePuzzle.onButton2":
               if ( m_state != STATE.WAIT ) {
                  return;
               }
               m_game.PlaySound( m_button_sound );
               Console.WriteLine( "Button 2 ..." );
               // Pours only when the target tank has room and the large tank is not empty.
               if ( m_fluid2_level < 5 && m_fluid1_level > 0 ) {
                  // Pours the whole large tank into this one. Any excess over 5 units stays in the
                  // large tank: with 8 units poured into an empty tank, the total of 8 exceeds 5,
                  // so fluid 2 holds 5 and fluid 1 keeps 3.
                  m_fluid2_level += m_fluid1_level;
                  if ( m_fluid2_level > 5 ) {
                     m_fluid1_level = m_fluid2_level - 5;
                     m_fluid2_level = 5;
                  }
                  else {
                     // For an empty target tank the new total equals the amount poured, so this
                     // empties the large tank. For example, 3 units poured into an empty tank
                     // leave the large tank at 0.
                     m_fluid1_level -= m_fluid2_level;
                  }
                  m_next_fluid1_height = GetLargeLevelHeight( m_fluid1_level );
                  m_next_fluid2_height = GetMediumLevelHeight( m_fluid2_level );
                  // Scales the medium rate so that both tanks reach their targets at the same
                  // moment. From 8 units to 3 and 5, the large tank falls from 112 to 42, which is
                  // 70, and the medium tank rises from 0 to 62, so r2 is 62/70. The medium rate is
                  // then about 26.6, and both movements take about 2.33 s at 30.
                  float r2 = Math.Abs( ( m_next_fluid2_height - m_fluid2_height ) / ( m_fluid1_height - m_next_fluid1_height ) );
                  m_medium_fluid_speed = m_large_fluid_speed * r2;
                  m_state = STATE.FILL_FLUID_2;
                  m_game.m_show_cursor = false;
                  m_game.m_hud.FadeOut();
                  m_fluid1_wave_value = 11f;
                  m_fluid1_wave_speed = 10f;
                  m_fluid1_wave_height = 0;
                  m_fluid2_wave_value = 11f;
                  m_fluid2_wave_speed = 10f;
                  m_fluid2_wave_height = 0;
                  m_water_sound_inst.Volume = ( 0.5f * m_game.m_game_settings.m_sound_volume ) * 0.1f;
                  m_water_sound_inst.Pitch = 0.25f;
                  m_water_sound_inst.Play();
               }
               else {
                  Console.WriteLine( "Full/empty" );
               }
               break;

            case "VolumePuzzle.onButton3":
               if ( m_state != STATE.WAIT ) {
                  return;
               }
               Console.WriteLine( "Button 3 ..." );
               m_game.PlaySound( m_button_sound );
               // Behaves like button 2 but fills the small tank, whose cap is 3. With 8 units
               // poured into an empty small tank, fluid 1 keeps 5 and fluid 3 holds 3, at target
               // height 76.
               if ( m_fluid3_level < 3 && m_fluid1_level > 0 ) {
                  m_fluid3_level += m_fluid1_level;
                  if ( m_fluid3_level > 3 ) {
                     m_fluid1_level = m_fluid3_level - 3;
                     m_fluid3_level = 3;
                  }
                  else {
                     m_fluid1_level -= m_fluid3_level;
                  }
                  m_next_fluid1_height = GetLargeLevelHeight( m_fluid1_level );
                  m_next_fluid3_height = GetSmallLevelHeight( m_fluid3_level );
                  // Same timing ratio as button 2, except that it sets the small rate used by
                  // FILL_FLUID_3.
                  float r3 = Math.Abs( ( m_next_fluid3_height - m_fluid3_height ) / ( m_fluid1_height - m_next_fluid1_height ) );
                  m_small_fluid_speed = m_large_fluid_speed * r3;
                  m_state = STATE.FILL_FLUID_3;
                  m_game.m_show_cursor = false;
                  m_game.m_hud.FadeOut();
                  m_fluid1_wave_value = 11f;
                  m_fluid1_wave_speed = 10f;
                  m_fluid1_wave_height = 0;
                  m_fluid3_wave_value = 11f;
                  m_fluid3_wave_speed = 10f;
                  m_fluid3_wave_height = 0;
                  m_water_sound_inst.Volume = ( 0.5f * m_game.m_game_settings.m_sound_volume ) * 0.1f;
                  m_water_sound_inst.Pitch = 0.5f;
                  m_water_sound_inst.Play();
               } else {
                  Console.WriteLine( "Full/empty" );
               }
               break;

            case "VolumePuzzle.onButton4":
               if ( m_state != STATE.WAIT ) {
                  return;
               }
               Console.WriteLine( "Button 4 ..." );
               m_game.PlaySound( m_button_sound );
               // Behaves like button 2 for the second medium tank. It shares the medium table, the
               // cap of 5 and m_medium_fluid_speed.
               if ( m_fluid4_level < 5 && m_fluid1_level > 0 ) {
                  m_fluid4_level += m_fluid1_level;
                  if ( m_fluid4_level > 5 ) {
                     m_fluid1_level = m_fluid4_level - 5;
                     m_fluid4_level = 5;
                  }
                  else {
                     m_fluid1_level -= m_fluid4_level;
                  }
                  m_next_fluid1_height = GetLargeLevelHeight( m_fluid1_level );
                  m_next_fluid4_height = GetMediumLevelHeight( m_fluid4_level );
                  // Overwrites the medium rate, which is the value FILL_FLUID_4 will use.
                  float r4 = Math.Abs( ( m_next_fluid4_height - m_fluid4_height ) / ( m_fluid1_height - m_next_fluid1_height ) );
                  m_medium_fluid_speed = m_large_fluid_speed * r4;
                  m_state = STATE.FILL_FLUID_4;
                  m_game.m_show_cursor = false;
                  m_game.m_hud.FadeOut();
                  m_fluid1_wave_value = 11f;
                  m_fluid1_wave_speed = 10f;
                  m_fluid1_wave_height = 0;
                  m_fluid4_wave_value = 11f;
                  m_fluid4_wave_speed = 10f;
                  m_fluid4_wave_height = 0;
                  m_water_sound_inst.Volume = ( 0.5f * m_game.m_game_settings.m_sound_volume ) * 0.1f;
                  m_water_sound_inst.Pitch = 0.25f;
                  m_water_sound_inst.Play();
               }
               else {
                  Console.WriteLine( "Full/empty" );
               }
               break;

            case "VolumePuzzle.onButton5":
               if ( m_state != STATE.WAIT ) {
                  return;
               }
               m_game.PlaySound( m_button_sound );
               Console.WriteLine( "Button 5 ..." );
               // Empties all four tanks in one step. Every target is the level-0 height, which
               // each table returns as 0.
               m_fluid1_level = 0;
               m_fluid2_level = 0;
               m_fluid3_level = 0;
               m_fluid4_level = 0;
               m_next_fluid1_height = GetLargeLevelHeight( m_fluid1_level );
               m_next_fluid2_height = GetMediumLevelHeight( m_fluid2_level );
               m_next_fluid3_height = GetMediumLevelHeight( m_fluid3_level );
               m_next_fluid4_height = GetSmallLevelHeight( m_fluid4_level );
               // Fixed, faster drain rates that replace the pour-derived ones. DRAIN_FLUID sets
               // the large rate back to 30 when it finishes.
               m_large_fluid_speed = 80;
               m_medium_fluid_speed = 80;
               m_small_fluid_speed = 120;
               // The levels are already 0 at this point, so Update skips the wave code during the
               // drain and the wave heights stay where they were until the drain ends and zeroes
               // them.
               m_state = STATE.DRAIN_FLUID;
               m_game.m_show_cursor = false;
               m_game.m_hud.FadeOut();
               m_fluid1_wave_value = 11f;
               m_fluid1_wave_speed = 10f;
               m_fluid1_wave_height = 0;
               m_fluid2_wave_value = 11f;
               m_fluid2_wave_speed = 10f;
               m_fluid2_wave_height = 0;
               m_fluid3_wave_value = 11f;
               m_fluid3_wave_speed = 10f;
               m_fluid3_wave_height = 0;
               m_fluid4_wave_value = 11f;
               m_fluid4_wave_speed = 10f;
               m_fluid4_wave_height = 0;
               m_water_sound_inst.Volume = ( 0.5f * m_game.m_game_settings.m_sound_volume ) * 0.1f;
               m_water_sound_inst.Pitch = -0.5f;
               m_water_sound_inst.Play();
               break;
         }
         // Every event, including the ones handled above, is passed on to the base view.
         base.HandleEvent( s_event );
      }

      //  use event handler
      public override bool HandleUseEvent( string s_event ) {
         // No use events of its own. Everything is forwarded to the base view.
         return base.HandleUseEvent( s_event );
      }
      
      //  update
      public override void Update( TimeSpan elapsed ) {
         base.Update( elapsed );
         try {
            // While fading, subtracts the elapsed seconds from the instance's current volume, then
            // writes the result back scaled by the sound setting and 0.1. Once the volume reaches
            // m_water_sound_vol, the sound is stopped and the fade is cleared.
            if ( m_water_sound_vol_delta != 0 ) {
               float sound_vol = m_water_sound_inst.Volume;
               if ( m_water_sound_vol_delta == -1 ) {
                  sound_vol -= (float)elapsed.TotalSeconds;
                  if ( sound_vol <= m_water_sound_vol ) {
                     sound_vol = m_water_sound_vol;
                     m_water_sound_vol_delta = 0;
                     m_water_sound_inst.Stop();
                  }
               }
               m_water_sound_inst.Volume = ( sound_vol * m_game.m_game_settings.m_sound_volume ) * 0.1f;
            }

            //  wave speed
            if ( m_fluid1_wave_speed > 0 && m_fluid1_level > 0 ) {
               // A wave runs only while its tank holds at least one unit. Above speed 4, the speed
               // decays by 25% per second, roughly 10·e^(−0.25t), so it drops from 10 to 4 in
               // about 3.7 s. The height is cos(phase) × speed × 0.5, which is at most 5 pixels at
               // speed 10.
               if ( m_fluid1_wave_speed > 4 ) {
                  m_fluid1_wave_speed -= (float)elapsed.TotalSeconds * m_fluid1_wave_speed * 0.25f;
                  m_fluid1_wave_height = (float)Math.Cos( m_fluid1_wave_value ) * m_fluid1_wave_speed * 0.5f;
                  m_fluid1_wave_value -= (float)elapsed.TotalSeconds * m_fluid1_wave_speed;
               } else if ( m_fluid1_wave_height >= 0 ) {
                  // Below speed 4 the speed is held, and the wave runs until its height crosses
                  // zero, so the surface settles flat instead of stopping part-way through a
                  // swing.
                  m_fluid1_wave_height = (float)Math.Cos( m_fluid1_wave_value ) * m_fluid1_wave_speed * 0.5f;
                  m_fluid1_wave_value -= (float)elapsed.TotalSeconds * m_fluid1_wave_speed;
                  if ( m_fluid1_wave_height <= 0 ) {
                     m_fluid1_wave_height = 0;
                     m_fluid1_wave_speed = 0;
                  }
               } else {
                  // The same zero-crossing stop, for a wave that was below the rest line when the
                  // speed fell to 4.
                  m_fluid1_wave_height = (float)Math.Cos( m_fluid1_wave_value ) * m_fluid1_wave_speed * 0.5f;
                  m_fluid1_wave_value -= (float)elapsed.TotalSeconds * m_fluid1_wave_speed;
                  if ( m_fluid1_wave_height >= 0 ) {
                     m_fluid1_wave_height = 0;
                     m_fluid1_wave_speed = 0;
                  }
               }
            }
            // Same wave damping as fluid 1, applied to the first medium tank.
            if ( m_fluid2_wave_speed > 0 && m_fluid2_level > 0 ) {
               if ( m_fluid2_wave_speed > 4 ) {
                  m_fluid2_wave_speed -= (float)elapsed.TotalSeconds * m_fluid2_wave_speed * 0.25f;
                  m_fluid2_wave_height = (float)Math.Cos( m_fluid2_wave_value ) * m_fluid2_wave_speed * 0.5f;
                  m_fluid2_wave_value -= (float)elapsed.TotalSeconds * m_fluid2_wave_speed;
               } else if ( m_fluid2_wave_height >= 0 ) {
                  m_fluid2_wave_height = (float)Math.Cos( m_fluid2_wave_value ) * m_fluid2_wave_speed * 0.5f;
                  m_fluid2_wave_value -= (float)elapsed.TotalSeconds * m_fluid2_wave_speed;
                  if ( m_fluid2_wave_height <= 0 ) {
                     m_fluid2_wave_height = 0;
                     m_fluid2_wave_speed = 0;
                  }
               } else {
                  m_fluid2_wave_height = (float)Math.Cos( m_fluid2_wave_value ) * m_fluid2_wave_speed * 0.5f;
                  m_fluid2_wave_value -= (float)elapsed.TotalSeconds * m_fluid2_wave_speed;
                  if ( m_fluid2_wave_height >= 0 ) {
                     m_fluid2_wave_height = 0;
                     m_fluid2_wave_speed = 0;
                  }
               }
            }
            // Same wave damping, applied to the small tank.
            if ( m_fluid3_wave_speed > 0 && m_fluid3_level > 0 ) {
               if ( m_fluid3_wave_speed > 4 ) {
                  m_fluid3_wave_speed -= (float)elapsed.TotalSeconds * m_fluid3_wave_speed * 0.25f;
                  m_fluid3_wave_height = (float)Math.Cos( m_fluid3_wave_value ) * m_fluid3_wave_speed * 0.5f;
                  m_fluid3_wave_value -= (float)elapsed.TotalSeconds * m_fluid3_wave_speed;
               } else if ( m_fluid3_wave_height >= 0 ) {
                  m_fluid3_wave_height = (float)Math.Cos( m_fluid3_wave_value ) * m_fluid3_wave_speed * 0.5f;
                  m_fluid3_wave_value -= (float)elapsed.TotalSeconds * m_fluid3_wave_speed;
                  if ( m_fluid3_wave_height <= 0 ) {
                     m_fluid3_wave_height = 0;
                     m_fluid3_wave_speed = 0;
                  }
               } else {
                  m_fluid3_wave_height = (float)Math.Cos( m_fluid3_wave_value ) * m_fluid3_wave_speed * 0.5f;
                  m_fluid3_wave_value -= (float)elapsed.TotalSeconds * m_fluid3_wave_speed;
                  if ( m_fluid3_wave_height >= 0 ) {
                     m_fluid3_wave_height = 0;
                     m_fluid3_wave_speed = 0;
                  }
               }
            }
            // Same wave damping, applied to the second medium tank.
            if ( m_fluid4_wave_speed > 0 && m_fluid4_level > 0 ) {
               if ( m_fluid4_wave_speed > 4 ) {
                  m_fluid4_wave_speed -= (float)elapsed.TotalSeconds * m_fluid4_wave_speed * 0.25f;
                  m_fluid4_wave_height = (float)Math.Cos( m_fluid4_wave_value ) * m_fluid4_wave_speed * 0.5f;
                  m_fluid4_wave_value -= (float)elapsed.TotalSeconds * m_fluid4_wave_speed;
               } else if ( m_fluid4_wave_height >= 0 ) {
                  m_fluid4_wave_height = (float)Math.Cos( m_fluid4_wave_value ) * m_fluid4_wave_speed * 0.5f;
                  m_fluid4_wave_value -= (float)elapsed.TotalSeconds * m_fluid4_wave_speed;
                  if ( m_fluid4_wave_height <= 0 ) {
                     m_fluid4_wave_height = 0;
                     m_fluid4_wave_speed = 0;
                  }
               } else {
                  m_fluid4_wave_height = (float)Math.Cos( m_fluid4_wave_value ) * m_fluid4_wave_speed * 0.5f;
                  m_fluid4_wave_value -= (float)elapsed.TotalSeconds * m_fluid4_wave_speed;
                  if ( m_fluid4_wave_height >= 0 ) {
                     m_fluid4_wave_height = 0;
                     m_fluid4_wave_speed = 0;
                  }
               }
            }

            // Each FILL and DRAIN state disables the inventory on every frame. WAIT turns it back
            // on once the sound fade is done.
            switch ( m_state ) {
               case STATE.WAIT:                  
                  if ( m_water_sound_vol_delta == 0 ) {
                     m_game.m_inventory_enabled = true;
                  }
                  // The puzzle is solved only when the large tank holds exactly 6 units. The check
                  // runs only in WAIT, so it happens after a pour has fully finished.
                  if ( m_fluid1_level == 6 ) {
                     m_state = STATE.COMPLETED;
                     // Stores the solved flag in game data and raises the game-wide event before
                     // the ending animation begins.
                     m_game.m_game_data.SetState( "Cabin.Floor1.Room2.PuzzleCompleted", "1" );
                     m_game.HandleEvent( "Cabin.Floor1.Room2.PuzzleCompleted" );
                     // Targets of 0 for the other three tanks, which COMPLETED drains while fluid
                     // 1 stays at its current height.
                     m_next_fluid2_height = 0;
                     m_next_fluid3_height = 0;
                     m_next_fluid4_height = 0;
                     m_game.m_show_cursor = false;
                     m_game.m_update_cursor = false;
                     m_game.m_inventory_enabled = false;
                     // Cursor, inventory and input are all switched off, and nothing in COMPLETED
                     // turns them back on. The view change through m_triggers[1] ends the
                     // sequence.
                     m_game.m_input_enabled = false;
                     m_game.m_hud.FadeOut();
                     // A one-second pause before the other tanks drain.
                     m_timer = 1;
                     m_game.PlaySound( m_water_sound, 0.5f, -0.5f, -0.25f );
                     m_game.PlaySound( m_water_sound, 0.5f,  0.5f, -0.15f );
                  } else {
                     KeyboardState keyboard_state = Keyboard.GetState();
                     // B on the gamepad or the keyboard acts as cancel. m_game.m_b_pressed makes
                     // it fire once per press, and it is cleared only after the key is released.
                     if ( GamePad.GetState( Game.PLAYER_INDEX ).Buttons.B == ButtonState.Pressed  || keyboard_state.IsKeyDown( Keys.B ) ) {
                        if ( !m_game.m_b_pressed ) {
                           m_game.m_b_pressed = true;
                           // With every tank empty, B leaves the view at once. Otherwise it starts
                           // a full drain and marks it as a cancel, so the view is left after the
                           // tanks empty.
                           if ( m_fluid1_level == 0 && m_fluid2_level == 0 && m_fluid3_level == 0 && m_fluid4_level == 0 ) {
                              m_game.ActivateTrigger( m_triggers[0] );
                           } else {
                              HandleEvent( "VolumePuzzle.onButton5" );
                              m_cancel = true;
                           }
                        }
                     } else {
                        m_game.m_b_pressed = false;
                     }
                  }
                  break;

               case STATE.FILL_FLUID_1:
                  m_game.m_inventory_enabled = false;

                  // The wave speed is held at full strength while pouring, so damping begins only
                  // after the state returns to WAIT.
                  m_fluid1_wave_speed = 10;

                  // This is the only pour that raises the large tank, so it ends when the large
                  // tank reaches its target.
                  m_fluid1_height += (float)elapsed.TotalSeconds * m_large_fluid_speed;
                  if ( m_fluid1_height >= m_next_fluid1_height ) {
                     m_fluid1_height = m_next_fluid1_height;
                     // The end of every pour follows the same pattern: snap to the targets, return
                     // to WAIT, restore the cursor and HUD, start the sound fade, and play a
                     // click.
                     m_state = STATE.WAIT;
                     m_game.m_show_cursor = true;
                     m_game.onCursorOut();
                     m_game.m_hud.m_state = m_hud_state;
                     m_game.m_hud.FadeIn();
                     m_water_sound_vol_delta = -1;
                     m_water_sound_vol = 0;
                     m_game.PlaySound( m_button_sound, 0.5f, 0, 0.5f );
                  }
                  break;

               case STATE.FILL_FLUID_2:
                  m_game.m_inventory_enabled = false;

                  m_fluid1_wave_speed = 10;
                  m_fluid2_wave_speed = 10;

                  // The large tank falls while the medium tank rises. Only the rising tank is
                  // tested, and both are then snapped to their targets. The scaled rate from
                  // HandleEvent makes both reach their targets together.
                  m_fluid1_height -= (float)elapsed.TotalSeconds * m_large_fluid_speed;
                  m_fluid2_height += (float)elapsed.TotalSeconds * m_medium_fluid_speed;
                  if ( m_fluid2_height >= m_next_fluid2_height ) {
                     m_fluid1_height = m_next_fluid1_height;
                     m_fluid2_height = m_next_fluid2_height;
                     m_state = STATE.WAIT;
                     m_game.m_show_cursor = true;
                     m_game.onCursorOut();
                     m_game.m_hud.m_state = m_hud_state;
                     m_game.m_hud.FadeIn();
                     m_water_sound_vol_delta = -1;
                     m_water_sound_vol = 0;
                     m_game.PlaySound( m_button_sound, 0.5f, 0, 0.5f );
                  }
                  break;

               case STATE.FILL_FLUID_3:
                  m_game.m_inventory_enabled = false;

                  m_fluid1_wave_speed = 10;
                  m_fluid3_wave_speed = 10;

                  // Uses the small rate for fluid 3. The end condition follows the same pattern as
                  // FILL_FLUID_2.
                  m_fluid1_height -= (float)elapsed.TotalSeconds * m_large_fluid_speed;
                  m_fluid3_height += (float)elapsed.TotalSeconds * m_small_fluid_speed;
                  if ( m_fluid3_height >= m_next_fluid3_height ) {
                     m_fluid1_height = m_next_fluid1_height;
                     m_fluid3_height = m_next_fluid3_height;
                     m_state = STATE.WAIT;
                     m_game.m_show_cursor = true;
                     m_game.onCursorOut();
                     m_game.m_hud.m_state = m_hud_state;
                     m_game.m_hud.FadeIn();
                     m_water_sound_vol_delta = -1;
                     m_water_sound_vol = 0;
                     m_game.PlaySound( m_button_sound, 0.5f, 0, 0.5f );
                  }
                  break;

               case STATE.FILL_FLUID_4:
                  m_game.m_inventory_enabled = false;

                  m_fluid1_wave_speed = 10;
                  m_fluid4_wave_speed = 10;


                  // The second medium tank, with the large tank falling at the same time.
                  m_fluid1_height -= (float)elapsed.TotalSeconds * m_large_fluid_speed;
                  m_fluid4_height += (float)elapsed.TotalSeconds * m_medium_fluid_speed;
                  if ( m_fluid4_height >= m_next_fluid4_height ) {
                     m_fluid1_height = m_next_fluid1_height;
                     m_fluid4_height = m_next_fluid4_height;
                     m_state = STATE.WAIT;
                     m_game.m_show_cursor = true;
                     m_game.onCursorOut();
                     m_game.m_hud.m_state = m_hud_state;
                     m_game.m_hud.FadeIn();
                     m_water_sound_vol_delta = -1;
                     m_water_sound_vol = 0;
                     m_game.PlaySound( m_button_sound, 0.5f, 0, 0.5f );
                  }
                  break;

               case STATE.DRAIN_FLUID:
                  m_game.m_inventory_enabled = false;

                  m_fluid1_wave_speed = 10;
                  m_fluid2_wave_speed = 10;
                  m_fluid3_wave_speed = 10;
                  m_fluid4_wave_speed = 10;

                  // All four tanks fall at their drain rates. Each is clamped at its target, so a
                  // tank that is already empty just stays there.
                  m_fluid1_height -= (float)elapsed.TotalSeconds * m_large_fluid_speed;
                  m_fluid2_height -= (float)elapsed.TotalSeconds * m_medium_fluid_speed;
                  m_fluid3_height -= (float)elapsed.TotalSeconds * m_small_fluid_speed;
                  m_fluid4_height -= (float)elapsed.TotalSeconds * m_medium_fluid_speed;

                  if ( m_fluid1_height < m_next_fluid1_height ) {
                     m_fluid1_height = m_next_fluid1_height;
                  }
                  if ( m_fluid2_height < m_next_fluid2_height ) {
                     m_fluid2_height = m_next_fluid2_height;
                  }
                  if ( m_fluid3_height < m_next_fluid3_height ) {
                     m_fluid3_height = m_next_fluid3_height;
                  }
                  if ( m_fluid4_height < m_next_fluid4_height ) {
                     m_fluid4_height = m_next_fluid4_height;
                  }

                  // Equality holds only after every tank has been clamped, which marks the frame
                  // in which the last tank finishes.
                  if ( m_fluid1_height == m_next_fluid1_height && m_fluid2_height == m_next_fluid2_height && m_fluid3_height == m_next_fluid3_height && m_fluid4_height == m_next_fluid4_height ) {
                     if ( !m_cancel ) {
                        m_state = STATE.WAIT;
                        // Restores the reference rate that pours rely on after the drain raised it
                        // to 80.
                        m_large_fluid_speed = 30;
                        m_game.m_show_cursor = true;
                        m_game.onCursorOut();
                        m_game.m_hud.m_state = m_hud_state;
                        m_game.m_hud.FadeIn();

                        m_fluid1_wave_height = 0;
                        m_fluid2_wave_height = 0;
                        m_fluid3_wave_height = 0;
                        m_fluid4_wave_height = 0;
                     } else {
                        // A drain started by B clears the cancel flag, stops the sound at once,
                        // and leaves the view through the exit trigger instead of returning to
                        // WAIT.
                        m_cancel = false;
                        m_fluid1_wave_height = 0;
                        m_fluid2_wave_height = 0;
                        m_fluid3_wave_height = 0;
                        m_fluid4_wave_height = 0;
                        m_water_sound_inst.Stop();
                        m_game.ActivateTrigger( m_triggers[0] );
                     }
                     // Starts the fade in both cases. After a cancel the sound has already been
                     // stopped.
                     m_water_sound_vol_delta = -1;
                     m_water_sound_vol = 0;
                     
                  }
                  break;

               case STATE.COMPLETED:
                  m_game.m_inventory_enabled = false;
                  // Counts down the pause set when the puzzle was solved, stopping at 0.
                  if ( m_timer > 0 ) {
                     m_timer -= (float)elapsed.TotalSeconds;
                     if ( m_timer <= 0 ) {
                        m_timer = 0;
                     }
                  } else {

                     // Drains the other three tanks at whatever medium and small rates the last
                     // pour or drain left, keeping their waves moving while they fall.
                     m_fluid2_wave_speed = 10;
                     m_fluid3_wave_speed = 10;
                     m_fluid4_wave_speed = 10;

                     m_fluid2_height -= (float)elapsed.TotalSeconds * m_medium_fluid_speed;
                     m_fluid3_height -= (float)elapsed.TotalSeconds * m_small_fluid_speed;
                     m_fluid4_height -= (float)elapsed.TotalSeconds * m_medium_fluid_speed;
                     if ( m_fluid2_height < m_next_fluid2_height ) {
                        m_fluid2_height = m_next_fluid2_height;
                     }
                     if ( m_fluid3_height < m_next_fluid3_height ) {
                        m_fluid3_height = m_next_fluid3_height;
                     }
                     if ( m_fluid4_height < m_next_fluid4_height ) {
                        m_fluid4_height = m_next_fluid4_height;
                     }
                     // When the three tanks reach 0, the surfaces are flattened, a final water
                     // sound plays, and the completed view is entered through m_triggers[1].
                     if ( m_fluid2_height == m_next_fluid2_height && m_fluid3_height == m_next_fluid3_height && m_fluid4_height == m_next_fluid4_height ) {
                        m_fluid2_wave_height = 0;
                        m_fluid3_wave_height = 0;
                        m_fluid4_wave_height = 0;
                        m_game.PlaySound( m_water_sound, 0.5f, 0, 0.75f );
                        m_game.ActivateTrigger( m_triggers[1] );
                     }
                  }
                  break;
            }

         } catch ( Exception e ) {
            // Any exception during the update is written to the console, and the frame is skipped.
            Console.WriteLine( "VolumePuzzle.Update: " + e.Message );
         }
      }

      //  get large level height
      private int GetLargeLevelHeight( int level ) {
         // Each unit adds 14 height units, from 14 at level 1 to 140 at level 10. Level 0 or any
         // value outside 1–10 gives 0.
         switch ( level ) {
            case 1:
               return 14;

            case 2:
               return 28;

            case 3:
               return 42;

            case 4:
               return 56;

            case 5:
               return 70;

            case 6:
               return 84;

            case 7:
               return 98;

            case 8:
               return 112;

            case 9:
               return 126;

            case 10:
               return 140;
         }
         // Level 0 and out-of-range levels fall through to an empty height.
         return 0;
      }

      //  get medium level height
      private int GetMediumLevelHeight( int level ) {
         // Level 1 is 6 and each further unit adds 14, so level 5 is 62. Level 0 or any value
         // outside 1–5 gives 0.
         switch ( level ) {
            case 1:
               return 6;

            case 2:
               return 20;

            case 3:
               return 34;

            case 4:
               return 48;

            case 5:
               return 62;
         }
         return 0;
      }

      //  get small level height
      private int GetSmallLevelHeight( int level ) {
         // Uneven steps of 10, 42 and 76 for levels 1–3. Level 0 or any other value gives 0.
         switch ( level ) {
            case 1:
               return 10;

            case 2:
               return 42;

            case 3:
               return 76;
         }
         return 0;
      }

      //  draw
      public override void Draw( SpriteBatch SB ) {
         // The fluids are drawn after the base scene and before the overlay, so the overlay
         // artwork frames the bars.
         base.Draw( SB );

         //  fluid 1
         SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );

         // The wave offset is rounded to whole pixels. A positive offset lowers the top edge of
         // the bar and a negative one raises it.
         int distB = (int)Math.Round( m_fluid1_wave_height );

         // The bottom edge stays fixed at 2 × 215 = 430 while the top moves up with the height. At
         // height 112 with no wave, the bar spans y 206 to 430, which is 224 pixels tall.
         Rectangle s_rec = new Rectangle( 250, ( 215 - (int)m_fluid1_height ) * 2 + distB, 20, (int)m_fluid1_height * 2 - distB );
         // Takes a slice of the same height from the bottom of the texture, so the fluid image
         // stays anchored to the tank floor instead of stretching.
         Rectangle t_rec = new Rectangle( 0, m_fluid.Height - (int)m_fluid1_height * 2 + distB, m_fluid.Width, (int)m_fluid1_height * 2 - distB );

         // Each tank is drawn in its own Begin/End batch.
         SB.Draw( m_fluid, s_rec, t_rec, Color.White );
         SB.End();

         //  fluid 2
         SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );

         distB = (int)Math.Round( m_fluid2_wave_height );

         // First medium tank, with its base at 2 × 301 = 602.
         s_rec = new Rectangle( 526, ( 301 - (int)m_fluid2_height ) * 2 + distB, 20, (int)m_fluid2_height * 2 - distB );
         t_rec = new Rectangle( 0, m_fluid.Height - (int)m_fluid2_height * 2 + distB, m_fluid.Width, (int)m_fluid2_height * 2 - distB );

         SB.Draw( m_fluid, s_rec, t_rec, Color.White );
         SB.End();

         //  fluid 3
         SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );

         distB = (int)Math.Round( m_fluid3_wave_height );

         // Small tank, with its base at 2 × 316 = 632.
         s_rec = new Rectangle( 746, ( 316 - (int)m_fluid3_height ) * 2 + distB, 20, (int)m_fluid3_height * 2 - distB );
         t_rec = new Rectangle( 0, m_fluid.Height - (int)m_fluid3_height * 2 + distB, m_fluid.Width, (int)m_fluid3_height * 2 - distB );

         SB.Draw( m_fluid, s_rec, t_rec, Color.White );
         SB.End();

         //  fluid 4
         SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );

         distB = (int)Math.Round( m_fluid4_wave_height );

         // Second medium tank, sharing the first medium tank's base of 602.
         s_rec = new Rectangle( 972, ( 301 - (int)m_fluid4_height ) * 2 + distB, 20, (int)m_fluid4_height * 2 - distB );
         t_rec = new Rectangle( 0, m_fluid.Height - (int)m_fluid4_height * 2 + distB, m_fluid.Width, (int)m_fluid4_height * 2 - distB );

         SB.Draw( m_fluid, s_rec, t_rec, Color.White );
         SB.End();

         //  overlay
         SB.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
         // The full-view overlay is drawn last, over all four bars.
         SB.Draw( m_overlay, Game.VIEW_RECT, Color.White );
         SB.End();
      }

   }

}
