/*
 * Plays a one-shot shelf animation after a one-second delay, then reports the move and fades back
 * to the room's View_1. The constructor loads the animation paused and loads the sound. Setup
 * builds the fade triggers, and Reset locks out cursor, inventory and input while the scene runs.
 * Update counts m_timer down: when it crosses below zero, the sound and animation start, and once
 * the animation reports stopped, Cabin.Floor1.Room4.ShelfMoved is raised and the first trigger
 * fires. The onReset event rewinds both so the sequence can run again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
    namespace World.Cabin.Floor1.Room4
    {
        class ShelfOpen : View
        {
            SoundEffect m_move_sound;
            TextureAnimation m_anim;
            /// <summary>
            /// Delay before the shelf starts moving; it stays positive while waiting and is zero or
            /// below once the animation has been started, which is the condition Update branches
            /// on.
            /// </summary>
            TimeSpan m_timer = new TimeSpan(0,0,1);

            public ShelfOpen(Game game, Area room)
                : base(game, room)
            {
                m_name = "ShelfOpen";
                m_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path +
                                                                  "Animations/Shelf/");

                m_anim.m_reverse = false;
       
                m_scenes.Add(new SceneAnimation(m_anim,
                                                Animation2D.LOOP_TYPE.NO_LOOP));
                
                // Held paused so nothing moves until the countdown in Update calls Play.
                m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
                m_enable_navigator = false;
                m_hud_state = HUD.HUD_STATE.NONE;
                m_move_sound = m_room.m_CL.LoadSound("Sound/move2");
            }

            public override void Clear()
            {
                m_move_sound = null;
                m_anim = null;
                base.Clear();
            }

            public override void Setup()
            {
                base.Setup();
                ViewTrigger VT = new ViewTrigger(m_game,
                                                 this,
                                                 m_room.GetView("View_1"),
                                                 ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                VT.m_fade_to_black_speed = 1.00f;
                VT.m_update_camera_rotation = false;
                // Index 0 is the trigger Update activates when the animation ends; it has camera
                // rotation updating switched off.
                m_triggers.Add(VT);

                VT = new ViewTrigger(m_game,
                                     this,
                                     m_room.GetView("View_1"),
                                     ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                VT.m_fade_to_black_speed = 1.00f;
                m_triggers.Add(VT);
            }

            public override void Reset()
            {
                base.Reset();
                m_game.m_show_cursor = false;
                m_game.m_update_cursor = false;
                m_game.m_inventory_enabled = false;
                // The scripted move runs with no player control: no cursor, no inventory, no
                // input.
                m_game.m_input_enabled = false;
            }
            
            public override void HandleEvent(string s_event)
            {
                switch (s_event)
                {
                    case ("Room4.ShelfOpen.onReset"):
                        {
                            m_anim.m_reverse = false;
                            m_anim.SetFrame(0);
                            m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
                            // Restores the one-second delay; without it Update would go straight
                            // to waiting for a stopped animation instead of replaying the sound
                            // and movement.
                            m_timer = new TimeSpan(0, 0, 1);
                        }
                        break;
                }
                base.HandleEvent(s_event);
            }

            public override bool HandleUseEvent(string s_event)
            {
                return base.HandleUseEvent(s_event);
            }

            public override void Update(TimeSpan elapsed)
            {
                base.Update(elapsed);
                if (m_timer.TotalSeconds > 0)
                {
                    m_timer -= elapsed;
                    // Example: at 16 ms per frame the timer reads 1000, 984, … 8 ms, then -8 ms on
                    // the 63rd frame, the only frame that starts the sound and the animation until
                    // onReset refills the timer; at 20 ms it reaches exactly 0 on the 50th.
                    if (m_timer.TotalSeconds <= 0)
                    {
                        m_game.PlaySound(m_move_sound, 0.75f, 0, -1);
                        m_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                    }
                }
                else
                {
                    // Checked every frame after the countdown; the event and the fade fire once
                    // NO_LOOP playback has reached the stopped state.
                    if (m_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_game.HandleEvent("Cabin.Floor1.Room4.ShelfMoved");
                        m_game.ActivateTrigger(m_triggers[0]);
                    }
                }
            }

            public override void Draw(SpriteBatch SB)
            {
                base.Draw(SB);
            }
        }
    }
}
