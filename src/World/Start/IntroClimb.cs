/*
 * Plays the intro climb animation with timed water and ladder sounds, then moves to View_1 of the
 * same area. Scene 0 is the animation and scene 1 a still front image. Setup adds two triggers to
 * View_1: index 0 fades out and index 1 fades to black. Update waits one second, starts the
 * animation, and after another second lets A, Start or the A key skip through trigger 1. If the
 * animation stops first, the view switches to the still scene and fires trigger 0.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using PELSARACore;

namespace Game.World.Start
{    
    internal class IntroClimb : View
    {
        /// <summary>
        /// WAIT and PLAYING_ANIM count m_timer down, and PLAY_ANIM lasts a single frame. FADE_SCENE
        /// has no case and is the end state.
        /// </summary>
        enum STATE
        {
            WAIT,
            PLAY_ANIM,
            PLAYING_ANIM,
            FADE_SCENE
        };

        /// <summary>
        /// Shared by WAIT, which is the delay before the animation, and by PLAYING_ANIM, which is
        /// the delay before skipping is allowed. It is reset to one second between the two.
        /// </summary>
        TimeSpan m_timer = new TimeSpan(0, 0, 1);

        /// <summary>
        /// Seconds until the next water or ladder sound step; -1 keeps both idle until Reset arms
        /// them.
        /// </summary>
        float m_water_sound_timer = -1;
        float m_ladder_sound_timer = -1;

        SoundEffect m_water = null;
        SoundEffect m_ladder = null;

        private TextureAnimation m_anim;

        private STATE m_state;

        /// <summary>
        /// Step counters for the two fixed sound sequences. Each case plays a pair of sounds and
        /// sets the next delay, and the last case sets none, which ends its sequence.
        /// </summary>
        private int m_water_sound_index = 0;
        private int m_ladder_sound_index = 0;

        public IntroClimb(Game game, Area room)
            : base(game, room)
        {
            m_name = "IntroClimb";

            m_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Intro/Animations/Climb/");
            m_scenes.Add(new SceneAnimation(m_anim, Animation2D.LOOP_TYPE.NO_LOOP));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Intro/" + "front_scene")));

            // Marked stopped until PLAY_ANIM calls Play after the WAIT delay.
            m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_STOPPED;


            /// Sounds
            m_water = m_room.m_CL.LoadSound("Sound/water");
            m_ladder = m_room.m_CL.LoadSound("Sound/ladder");

            /// HUD
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }

        public override void Clear()
        {         
            m_water = null;
            m_ladder = null;

            base.Clear();            
        }

        public override void Setup()
        {
            // Both triggers lead to View_1. Their order matters, because Update fires them by
            // position as m_triggers[0] and m_triggers[1].
            ViewTrigger v_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            m_triggers.Add(v_trigger);

            v_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_triggers.Add(v_trigger);
        }

        public override void Reset()
        {
            base.Reset();
            
            // Clearing m_a_pressed means a button still held when skipping opens counts as a new
            // press.
            m_game.m_game_menu_enabled = false;
            m_game.m_a_pressed = false;
            m_game.m_update_cursor = false;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;
            // Marks the tutorial question as pending; Start's View_1 enters ASK_TUTORIAL in Reset
            // while this value is "1".
            m_game.m_game_data.SetState("AskTutorial", "1");


            // The water sounds start 2 seconds after Reset and the ladder sounds 9.5 seconds
            // after.
            m_water_sound_timer = 2;
            m_ladder_sound_timer = 9.5f;
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            m_game.m_show_cursor = false;

            // Water pairs play at 2, 5 and 7 seconds after Reset. Case 2 sets no new delay, so the
            // timer stays at or below zero and the sequence ends.
            if (m_water_sound_timer > 0)
            {
                m_water_sound_timer -= (float)elapsed.TotalSeconds;
                if (m_water_sound_timer <= 0)
                {
                    // Each case plays two sounds that differ only in the three numeric arguments
                    // after the sound.
                    switch (m_water_sound_index)
                    {
                        case 0:
                            m_game.PlaySound(m_water, 0.2f, -0.5f, -0.5f);
                            m_game.PlaySound(m_water, 0.1f, 0.5f, -0.75f);
                            m_water_sound_timer = 3;
                            m_water_sound_index++;
                            break;

                        case 1:
                            m_game.PlaySound(m_water, 0.1f, -0.5f, -0.75f);
                            m_game.PlaySound(m_water, 0.2f, 0.5f, -0.5f);
                            m_water_sound_timer = 2;
                            m_water_sound_index++;
                            break;

                        case 2:
                            m_game.PlaySound(m_water, 0.1f, -0.5f, -1.0f);
                            m_game.PlaySound(m_water, 0.1f, 0.5f, -0.75f);
                            m_water_sound_index++;
                            break;
                    }
                }
            }

            // Ladder pairs play at 9.5, 10.5, 11.5, 12.5 and 13.5 seconds. All five cases play the
            // same pair, and case 4 ends the sequence by not re-arming the timer.
            if (m_ladder_sound_timer > 0)
            {
                m_ladder_sound_timer -= (float)elapsed.TotalSeconds;
                if (m_ladder_sound_timer <= 0)
                {
                    // Both sound timers are checked regardless of m_state, so they keep counting
                    // after a skip or the end of the animation.
                    switch (m_ladder_sound_index)
                    {
                        case 0:
                            m_game.PlaySound(m_ladder, 0.2f, -0.5f, 0.5f);
                            m_game.PlaySound(m_ladder, 0.1f, 0.5f, 0.75f);
                            m_ladder_sound_timer = 1;
                            m_ladder_sound_index++;
                            break;

                        case 1:
                            m_game.PlaySound(m_ladder, 0.2f, -0.5f, 0.5f);
                            m_game.PlaySound(m_ladder, 0.1f, 0.5f, 0.75f);
                            m_ladder_sound_timer = 1;                            
                            m_ladder_sound_index++;
                            break;

                        case 2:
                            m_game.PlaySound(m_ladder, 0.2f, -0.5f, 0.5f);
                            m_game.PlaySound(m_ladder, 0.1f, 0.5f, 0.75f);
                            m_ladder_sound_timer = 1;
                            m_ladder_sound_index++;
                            break;

                        case 3:
                            m_game.PlaySound(m_ladder, 0.2f, -0.5f, 0.5f);
                            m_game.PlaySound(m_ladder, 0.1f, 0.5f, 0.75f);
                            m_ladder_sound_timer = 1;
                            m_ladder_sound_index++;
                            break;

                        case 4:
                            m_game.PlaySound(m_ladder, 0.2f, -0.5f, 0.5f);
                            m_game.PlaySound(m_ladder, 0.1f, 0.5f, 0.75f);
                            m_ladder_sound_index++;
                            break;
                    }
                }

            }

            // Once a trigger fires, the state becomes FADE_SCENE, which matches no case, so the
            // state machine does nothing further here.
            switch (m_state)
            {
                case STATE.WAIT:
                    m_timer -= elapsed;
                    if (m_timer.TotalSeconds <= 0)
                    {
                        m_state = STATE.PLAY_ANIM;
                        m_timer = new TimeSpan(0, 0, 1);
                    }
                    break;

                case STATE.PLAY_ANIM:
                    // Reached one frame after WAIT ends, so the animation begins about one second
                    // after Reset.
                    m_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                    m_state = STATE.PLAYING_ANIM;
                    break;

                case STATE.PLAYING_ANIM:
                    m_timer -= elapsed;
                    KeyboardState currentKeyboardState = Keyboard.GetState();
                    // Skipping opens once the second one-second timer drops below zero.
                    if (m_timer.TotalSeconds < 0)
                    {
                        if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || GamePad.GetState(Game.PLAYER_INDEX).Buttons.Start == ButtonState.Pressed || currentKeyboardState.IsKeyDown(Keys.A))
                        {
                            // m_a_pressed turns a held button into one activation: it is set on
                            // the press and cleared only on a frame with nothing pressed.
                            if (!m_game.m_a_pressed)
                            {
                                m_game.m_a_pressed = true;
                                // A skip uses the fade-to-black trigger.
                                m_game.ActivateTrigger(m_triggers[1]);
                                m_state = STATE.FADE_SCENE;
                            }
                        }
                        else
                        {
                            m_game.m_a_pressed = false;
                        }
                    }

                    // When the animation ends by itself, the view shows the still front image in
                    // scene 1 and fires the fade-out trigger.
                    if (m_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        ChangeScene(1);
                        m_game.ActivateTrigger(m_triggers[0]);
                        m_state = STATE.FADE_SCENE;
                    }
                    break;
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
