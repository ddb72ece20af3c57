/*
 * A scripted farewell scene: after a three-second wait in a black skybox, a figure appears with a
 * flash and the camera eases to face it. Subtitles then play in sequence, after which the figure
 * goes and the view fades to the Grave view. Update drives all of this from three pieces of state:
 * m_timer for the delay, a look-at interpolation from m_look_at_start to m_look_at_goal, and a
 * subtitle state machine whose m_text_index picks the next line from saved flags. Reset must run
 * before Update, because it arms the timer and disables the cursor, inventory and saving. Draw
 * only renders the current subtitle at m_text_alpha.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.White
{
	class Wallace : SkyboxView
	{
		/// <summary>
		/// Camera view saved when the figure appears; the closing pass eases back to it.
		/// </summary>
		private Matrix m_camera_view = Matrix.Identity;
		private Matrix m_look_at_start = Matrix.Identity;
		private Matrix m_look_at_goal = Matrix.Identity;
		/// <summary>
		/// Fixed view used as the target while facing the figure: identity rotated by -0.2 radians
		/// about X in the constructor.
		/// </summary>
		private Matrix m_look_at_wallace = Matrix.Identity;
		private float m_look_at_delta_speed = 0.5f;

		private SoundEffect m_flash;
		private Texture2D m_wallace;
		Animation2D m_wallace_anim;

		private bool m_show_wallace;
		private bool m_hide_wallace;
		/// <summary>
		/// True for a fast eased pass toward a new target (the approach and the closing return),
		/// false for the slow random drift in between.
		/// </summary>
		private bool m_first_look = true;

		private float m_look_at_delta;

		private float m_text_alpha;
		private String m_text = "";
		/// <summary>
		/// Index of the next line to pick once the current one has faded out; 100 means the
		/// dialogue is over and no further fade-in starts.
		/// </summary>
		private int m_text_index;
		/// <summary>
		/// Zero until Reset sets it, so Update does nothing here before a reset.
		/// </summary>
		TimeSpan m_timer = TimeSpan.Zero;
		private TimeSpan m_text_timer;
		private enum TEXT_STATE
		{
			WAIT, FADE_IN, SHOW, FADE_OUT
		};
		private TEXT_STATE m_text_state;

		public Wallace(Game game, Area room)
			: base(game, room,1280)
		{
			m_name = "Wallace";

			m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture("HUD/black"));
			m_SBS.SetBackTexture(m_room.m_CL.LoadTexture("HUD/black"));
			m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture("HUD/black"));
			m_SBS.SetRightTexture(m_room.m_CL.LoadTexture("HUD/black"));
			m_SBS.SetUpTexture(m_room.m_CL.LoadTexture("HUD/black"));
			m_SBS.SetDownTexture(m_room.m_CL.LoadTexture("HUD/black"));
			m_scenes.Add(m_SBS);
			m_wallace = m_room.m_CL.LoadTexture(m_room.m_content_path + "wallace");
			m_wallace_anim = new AlphaAnimation(m_game, 25, true, m_wallace);
			m_look_at_wallace = Matrix.Identity;
			Matrix rotX = Matrix.CreateRotationX(-0.2f);
			m_look_at_wallace *= rotX;
			m_flash = m_room.m_CL.LoadSound("Sound/flash");
		}

		public override void Clear()
		{
			m_flash = null;
			m_wallace = null;
			if (m_wallace_anim != null)
			{
				m_wallace_anim.Clear();
				m_wallace_anim = null; 
			}
			base.Clear();
		}

		public override void Reset()
		{
			base.Reset();
			m_game.m_show_cursor = false;
			m_game.m_update_cursor = false;
			m_game.m_inventory_enabled = false;
			m_game.m_game_menu.m_save_disabled = true;
			m_timer = new TimeSpan(0,0,3);
		}

		public override void Setup()
		{
			// The only trigger; it is addressed as m_triggers[0] when the closing pass ends.
			ViewTrigger trigger=new ViewTrigger(m_game, this, m_room.GetView("Grave"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
			trigger.m_fade_to_black_speed = 0.5f;
			m_triggers.Add(trigger);
		}

		public override void HandleEvent(String s_event)
		{
			base.HandleEvent(s_event);
		}

		public override Boolean HandleUseEvent(String s_event)
		{
			return base.HandleUseEvent(s_event);
		}

		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);
			// Forced every frame so the HUD and cursor stay hidden even if something else turns
			// them back on.
			m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
			m_game.m_show_cursor = false;

			// This branch only runs while time is left, so the appearance block below fires once,
			// when the timer crosses zero.
			if (m_timer.TotalSeconds > 0)
			{
				m_timer -= elapsed;
				if (m_timer.TotalSeconds <= 0)
				{
					m_show_wallace = true;
					m_hide_wallace = false;

					m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
					m_game.m_show_cursor = false;
					m_game.m_inventory_enabled = false;
					m_game.m_input_enabled = false;

					// The rectangle covers a whole 1280-pixel face, matching the skybox size
					// passed to the base constructor.
					m_SBS.AddFrontLayerAnimation(m_wallace_anim,new Rectangle(0,0,1280,1280),Animation2D.LOOP_TYPE.NO_LOOP);

					m_camera_view = m_SBS.m_camera.m_view_matrix;
					m_look_at_start = m_SBS.m_camera.m_view_matrix;
					m_look_at_goal = m_look_at_wallace;
					m_look_at_delta = 0;
					m_first_look = true;

					m_text_state = TEXT_STATE.WAIT;
					m_text = "";
					m_text_alpha = 0;

					m_game.PlaySound(m_flash);
					
				}
			}

			if (m_show_wallace)
			{
				if (m_hide_wallace && m_wallace_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
				{
					m_SBS.RemoveFrontLayerAnimation(0);
				}

				if (m_first_look)
				{
					// The step shrinks with the distance left, easing into the target; the extra
					// 0.015 keeps the step positive at delta 1, so the pass always ends. At 60 fps
					// (dt about 0.0167), a step is about 0.034 from delta 0 and about 0.0008 at
					// 0.99.
					m_look_at_delta += (float)elapsed.TotalSeconds * 2.0f * (1.0f - m_look_at_delta + 0.015f);
				}
				else
				{
					// Slow drift: the rate falls from 0.5 per second at delta 0 to 0.25 at delta
					// 1, so delta reaches 1 after about 2.8 seconds.
					m_look_at_delta += (float)elapsed.TotalSeconds * m_look_at_delta_speed * (1.0f - m_look_at_delta * 0.5f);
				}

				if (m_look_at_delta >= 1)
				{
					// The end of the first approach starts the first subtitle, shown for 5
					// seconds; in the closing pass m_hide_wallace is set, so no text starts.
					if (m_first_look)
					{
						m_first_look = false;
						if (!m_hide_wallace)
						{
							m_text_alpha = 0;
							m_text_state = TEXT_STATE.FADE_IN;
							m_text = "Martin: You made the right choice, Jim.";
							m_text_index = 0;
							m_text_timer = new TimeSpan(0, 0, 5);
						}
					}

					if (m_hide_wallace)
					{
						m_show_wallace = false;
						// Fires the Grave view trigger once the camera has returned to the saved
						// view.
						m_game.ActivateTrigger(m_triggers[0]);
					}

					m_look_at_delta = 0;
					m_look_at_start = m_SBS.m_camera.m_view_matrix;
					// New drift target: the facing view tilted on X and Y by GetRandom(-10, 10)
					// scaled by 0.001, so each bound gives about 0.01 radian.
					float ax = m_game.GetRandom(-10, 10) * 0.001f;
					Matrix rotX = Matrix.CreateRotationX(ax);
					float ay = m_game.GetRandom(-10, 10) * 0.001f;
					Matrix rotY = Matrix.CreateRotationY(ay);
					
					m_look_at_goal = m_look_at_wallace;
					m_look_at_goal *= rotX;
					m_look_at_goal *= rotY;
				}

				// Matrix.Lerp blends element by element, so the camera slides between the two
				// views as delta goes from 0 to 1.
				m_SBS.m_camera.m_view_matrix = Matrix.Lerp(m_look_at_start, m_look_at_goal, m_look_at_delta);

				switch (m_text_state)
				{
					case TEXT_STATE.WAIT:
						break;
					case TEXT_STATE.FADE_IN:
						// Fade-in and fade-out change alpha by elapsed seconds, so each takes one
						// second.
						m_text_alpha += (float)elapsed.TotalSeconds;
						if (m_text_alpha >= 1)
						{
							m_text_alpha = 1;
							m_text_state = TEXT_STATE.SHOW;
						}
						break;
						
					case TEXT_STATE.SHOW:
						m_text_timer -= elapsed;
						// The line stays fully shown for the time set with it, then fades out.
						if (m_text_timer.TotalSeconds < 0)
						{
							m_text_state=TEXT_STATE.FADE_OUT;
						}
						break;

					case TEXT_STATE.FADE_OUT:
						m_text_alpha-=(float)elapsed.TotalSeconds;
						if (m_text_alpha <= 0)
						{
							m_text_alpha=0;
							// Picked once the old line has faded to zero. The order is 0, 1, 2,
							// then 3 and 4, or straight to 4 when both Game.Save flags are "1" or
							// SHOW_EXTRAS_ENDING is 1. Case 4 goes on to 5 and 6 under that same
							// condition, and otherwise goes straight to 7.
							switch (m_text_index)
							{
								case 0:
									m_text_index = 1;
									m_text_timer = new TimeSpan(0, 0, 6);
									m_text = "Martin: You've made everything right.";
									break;
								case 1:
									m_text_index = 2;
									m_text_timer = new TimeSpan(0, 0, 5);
									m_text = "Martin: All his slaves will be released from his twisted world ...";
									break;
								case 2:
									m_text_index = 3;
									m_text_timer = new TimeSpan(0, 0, 4);
									// && binds tighter than ||, so this reads as (both flags
									// saved) || SHOW_EXTRAS_ENDING == 1; setting index 4 here
									// skips case 3. SHOW_EXTRAS_ENDING values 2 and 3 force the
									// single-flag lines in this case and in case 3.
									if (m_game.m_game_data.GetState("Game.SaveEmily")=="1" && m_game.m_game_data.GetState("Game.SaveLisey")=="1" || Game.SHOW_EXTRAS_ENDING==1)
									{
										m_text_index = 4;
										m_text = "Martin: ... and you'll get your family back, Jim.";
									}
									else if (m_game.m_game_data.GetState("Game.SaveEmily")=="1" || Game.SHOW_EXTRAS_ENDING==2)
									{
										m_text = "Martin: It was too late for Lisey ...";
									}
									else if (m_game.m_game_data.GetState("Game.SaveLisey") == "1" || Game.SHOW_EXTRAS_ENDING==3)
									{
										m_text = "Martin: It was too late for Emily ...";
									}
									else
									{
										m_text = "Martin: It was too late for Emily and Lisey ...";
									}
									break;
								case 3:
									m_text_index = 4;
									m_text_timer = new TimeSpan(0, 0, 6);
									if (m_game.m_game_data.GetState("Game.SaveEmily") == "1" || Game.SHOW_EXTRAS_ENDING==2)
									{
										m_text = "Martin: ... but you'll get Emily back, Jim.";
									}
									else if (m_game.m_game_data.GetState("Game.SaveLisey") == "1" || Game.SHOW_EXTRAS_ENDING==3)
									{
										m_text = "Martin: ... but you'll get Lisey back, Jim.";
									}
									else
									{
										m_text = "Martin: ... but you'll get your life back, Jim.";
									}
									break;
								case 4:
									m_text_timer = new TimeSpan(0, 0, 7);
									m_text = "Martin: I'll wait for you on the other side when the time comes.";
									if ((m_game.m_game_data.GetState("Game.SaveEmily") == "1" && m_game.m_game_data.GetState("Game.SaveLisey") == "1") || Game.SHOW_EXTRAS_ENDING == 1)
									{
										m_text_index = 5;
									}
									else
									{
										m_text_index = 7;
									}
									break;
								case 5:
									m_text_index = 6;
									m_text_timer = new TimeSpan(0, 0, 5);
									m_text = "Martin: Now I can finally rest in peace.";
									break;
								case 6:
									m_text_index = 7;
									m_text_timer = new TimeSpan(0, 0, 5);
									m_text = "Martin: Thank you, Jim.";
									break;

								case 7:
									// Index 100 matches no case, so later FADE_OUT frames only
									// hold alpha at 0. With m_first_look set, the next pass is the
									// fast ease back to m_camera_view, and its end fires the Grave
									// trigger.
									m_text_index = 100;
									m_hide_wallace = true;
									m_wallace_anim.m_reverse = false;
									m_wallace_anim.Play();
									m_look_at_delta = 0;
									m_look_at_start = m_SBS.m_camera.m_view_matrix;
									m_look_at_goal = m_camera_view;
									m_first_look = true;
									m_text_state = TEXT_STATE.FADE_OUT;
									m_game.m_show_cursor = false;
									m_game.m_inventory_enabled = false;
									m_game.m_input_enabled = false;
									break;
							}
							if (m_text_index < 100)
							{
								m_text_state = TEXT_STATE.FADE_IN;
							}

						}
						break;
				}
			}

			
		}

		public override void Draw(SpriteBatch SB)
		{
			base.Draw(SB);

			if (m_show_wallace)
			{
				Vector2 size = m_game.m_hud.m_font2.MeasureString(m_text);
				// Centered across VIEW_RECT and placed two text heights above the bottom of
				// TS_AREA; multiplying the colour by alpha fades the text in and out.
				Vector2 pos = new Vector2((Game.VIEW_RECT.Width - size.X) * 0.5f, Game.TS_AREA.Bottom - size.Y * 2);
				m_game.m_hud.DrawText3(SB, m_text, pos, Color.White * m_text_alpha);
			}
				
		}
	}
}
