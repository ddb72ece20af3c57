/*
 * Drives one skybox view of a room. The constructor loads the six face textures plus overlay
 * images, animations and sounds. Setup builds the clickable triggers and replays saved game-data
 * states so the overlays match progress, and HandleEvent reacts to later state changes by calling
 * the same Handle methods. Overlay images are tracked by the ids the skybox scene returns, with -1
 * meaning nothing is shown. When the toy puzzle's completion state is "3", Update runs a scripted
 * sequence that moves the camera, plays overlays, sounds and pad vibration while blocking input,
 * then stores "4" and restores control.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Cabin.Floor2.Babyroom
{
	class View_1 : SkyboxView
	{
		/// <summary>
		/// Stages of the scripted sequence in the order Update walks through them; NONE is idle and
		/// TRIGGER means armed and waiting for the player to hover the trigger at index 1.
		/// </summary>
		private enum ANIM_STATE
		{
			NONE,
			TRIGGER,
			FADE_IN_BABY,
			BABY_JUMP,
			WAIT,
			RISE,
			FADE_OUT,
			FADE_IN_SCENE,
		};
		/// <summary>
		/// Which eased camera move Update is running; it drops back to NONE once m_look_at_delta
		/// reaches 1.
		/// </summary>
		private enum LOOK_AT_STATE
		{
			NONE,
			BABY,
			UP,
		};
		//Sounds
		SoundEffect m_scare_sound;
		SoundEffect m_baby_sound;
		SoundEffect m_baby_sound2;
		//Textures
		Texture2D m_left_chelsea;
		Texture2D m_back_napp;
		Texture2D m_back_monkey;
		Texture2D m_front_dog_left;
		Texture2D m_front_dog_right;
		Texture2D m_front_dog_middle;
		Texture2D m_front_monkey_left;
		Texture2D m_front_monkey_right;
		Texture2D m_front_monkey_middle;
		Texture2D m_front_raccoon_left;
		Texture2D m_front_raccoon_right;
		Texture2D m_front_raccoon_middle;

		//Ids
		int m_front_coin_id = -1;
		int m_back_napp_id = -1;
		int m_back_monkey_id = -1;
		int m_front_dog_left_id = -1;
		int m_front_dog_right_id = -1;
		int m_front_dog_middle_id = -1;
		int m_front_monkey_left_id = -1;
		int m_front_monkey_right_id = -1;
		int m_front_monkey_middle_id = -1;
		int m_front_raccoon_left_id = -1;
		int m_front_raccoon_right_id = -1;
		int m_front_raccoon_middle_id = -1;
		int m_baby_anim1_id = -1;
		int m_baby_anim2_id = -1;

		//Animation
		ANIM_STATE m_anim_state;
		LOOK_AT_STATE m_look_at_state;
		Matrix m_camera_view = Matrix.Identity;
		AlphaAnimation m_baby_anim1;
		TextureAnimation m_baby_anim2;
		TextureAnimation m_rise_anim;
		AlphaAnimation m_fade_anim;
		/// <summary>
		/// Start and goal view matrices that Update interpolates between with m_look_at_delta; the
		/// goal is first the fixed baby orientation and is then tilted further for the UP move.
		/// </summary>
		Matrix m_look_at_start = Matrix.Identity;
		Matrix m_look_at_goal = Matrix.Identity;
		Matrix m_look_at_baby = Matrix.Identity;
		/// <summary>
		/// Countdown shared by the FADE_IN_BABY, BABY_JUMP, WAIT and RISE stages; each stage
		/// reloads it before handing over to the next.
		/// </summary>
		TimeSpan m_timer;
		/// <summary>
		/// Progress of the current camera move, from 0 at its start to 1 at its end.
		/// </summary>
		float m_look_at_delta;

		//Scene
		Texture2D m_front_completed;

		//views
		public View_1(Game game, Area room)
			: base(game, room, 1280)
		{
			m_name = "View_1";

			//Front
			m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "front"));
			// The coin overlay id is kept so HandleCoinRemoved can take it off the front face
			// again.
			m_front_coin_id = m_SBS.AddFrontLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "front_coin"), new Rectangle(407, 754, 12, 12));

			//Front toy
			m_front_dog_left = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_dog_left_small");
			m_front_dog_right = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_dog_right_small");
			m_front_dog_middle = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_dog_middle_small");
			m_front_monkey_left = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_monkey_left_small");
			m_front_monkey_right = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_monkey_right_small");
			m_front_monkey_middle = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_monkey_middle_small");
			m_front_raccoon_left = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_raccoon_left_small");
			m_front_raccoon_right = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_raccoon_right_small");
			m_front_raccoon_middle = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_raccoon_middle_small");
			m_front_completed = m_room.m_CL.LoadTexture(m_room.m_content_path + "front_completed");

			//Back
			m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "back"));
			m_back_napp = m_room.m_CL.LoadTexture(m_room.m_content_path + "back_napp");
			m_back_monkey = m_room.m_CL.LoadTexture(m_room.m_content_path + "back_monkey");

			//Animations
			m_baby_anim1 = new AlphaAnimation(m_game, 25, true, m_room.m_CL.LoadTexture(m_room.m_content_path + "0001"));
			m_baby_anim2 = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/Baby/");
			m_rise_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/Rise/");
			// Full-screen black overlay whose alpha animation the last three stages play forward,
			// then in reverse, then forward again.
			m_fade_anim = new AlphaAnimation(m_game, 25, false,
                m_room.m_CL.LoadTexture("HUD/black"));

			//Left
			m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "left"));
			m_left_chelsea = m_room.m_CL.LoadTexture(m_room.m_content_path + "left_chelsea");

			//Right
			m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "right"));

			//Up
			m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "up"));

			//Down
			m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "down"));

			m_scenes.Add(m_SBS);

			//Set north and angles
			m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.BACK);
			// Fixed camera orientation the sequence turns toward: a yaw of 0.99π (about 178°)
			// followed by a pitch of 0.09π (about 16°). m_look_at_baby itself never changes and is
			// copied into m_look_at_goal when the sequence starts.
			Matrix rotY = Matrix.CreateRotationY(MathHelper.Pi * 0.99f);
			Matrix rotX = Matrix.CreateRotationX(MathHelper.Pi * 0.09f);

			//Look at baby
			m_look_at_baby = Matrix.Identity;
			m_look_at_baby *= rotY;
			m_look_at_baby *= rotX;

			//Sound
			m_scare_sound = m_room.m_CL.LoadSound("Sound/scare");
			m_baby_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/baby1");
			m_baby_sound2 = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/baby2");
		}

		/// <summary>
		/// Drops every loaded reference before the base class clears. Only the two AlphaAnimations
		/// built in the constructor get Clear called; the TextureAnimations fetched from the
		/// content loader are just released.
		/// </summary>
		public override void Clear()
		{
			//Sound
			m_scare_sound = null;
			m_baby_sound = null;
			m_baby_sound2 = null;

			//Textures
			m_front_completed = null;
			m_left_chelsea = null;
			m_back_napp = null;
			m_back_monkey = null;
			m_front_dog_left = null;
			m_front_dog_right = null;
			m_front_dog_middle = null;
			m_front_monkey_left = null;
			m_front_monkey_right = null;
			m_front_monkey_middle = null;
			m_front_raccoon_left = null;
			m_front_raccoon_right = null;
			m_front_raccoon_middle = null;

			//Animations
			if (m_baby_anim1 != null)
			{
				m_baby_anim1.Clear();
				m_baby_anim1 = null;
			}
			m_baby_anim2 = null;
			m_rise_anim = null;
			if (m_fade_anim != null)
			{
				m_fade_anim.Clear();
				m_fade_anim = null;
			}

			base.Clear();
		}

		/// <summary>
		/// Add order matters: other methods reach these triggers by position in m_triggers (0 coin,
		/// 1 back door, 2 left puzzle, 3 back zoom, 4 front bed, 5 front hole), so inserting or
		/// reordering one shifts those indices.
		/// </summary>
		public override void Setup()
		{
			//Coin
			SkyBoxCursorTrigger coin = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/front_coin", "Coin", Trigger.TRIGGER_TYPE.USE_SMALL);
			m_SBS.AddFrontTrigger(coin);
			m_triggers.Add(coin);

			//Back Door
			SkyBoxCursorTrigger backdoor = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_door", "Floor2.Babyroom.onBackDoor", Trigger.TRIGGER_TYPE.USE);
			m_SBS.AddBackTrigger(backdoor);
			m_triggers.Add(backdoor);

			//Left puzzle
			ViewTrigger left_puzzleOn = new ViewTrigger(m_game, this, m_room.GetView("Left_puzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
			left_puzzleOn.m_event = "Floor2.Babyroom.Left_puzzle.onReset";
			SkyBoxCursorTrigger left_puzzle = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_puzzle", left_puzzleOn, Trigger.TRIGGER_TYPE.USE);
			m_SBS.AddLeftTrigger(left_puzzle);
			m_triggers.Add(left_puzzle);

			//Back zoom
			ViewTrigger back_zoomOn = new ViewTrigger(m_game, this, m_room.GetView("Back_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
			SkyBoxCursorTrigger back_zoom = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/back_zoom", back_zoomOn, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
			// Back zoom stays off until HandleLeftPuzzleCompleted enables it.
			back_zoom.m_enabled = false;
			m_SBS.AddBackTrigger(back_zoom);
			m_triggers.Add(back_zoom);

			//Front bed
			ViewTrigger front_bedOn = new ViewTrigger(m_game, this, m_room.GetView("Front_puzzle"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
			SkyBoxCursorTrigger front_bed = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/front_bed", front_bedOn, Trigger.TRIGGER_TYPE.ZOOM);
			m_SBS.AddFrontTrigger(front_bed);
			m_triggers.Add(front_bed);

			//Front hole
			ViewTrigger front_holeOn = new ViewTrigger(m_game, this, m_room.GetView("Front_hole"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
			SkyBoxCursorTrigger front_hole = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/front_hole", front_holeOn, Trigger.TRIGGER_TYPE.ZOOM);
			// Front hole stays off until the completion state "4" enables it.
			front_hole.m_enabled = false;
			m_SBS.AddFrontTrigger(front_hole);
			m_triggers.Add(front_hole);

			//Check states
			//coin
			if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.Coin") == "0")
				HandleCoinRemoved();
			if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.Left_puzzle.Completed") == "1")
				HandleLeftPuzzleCompleted();

			//Back items
			if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.Back_zoom.Napp") == "0")
				HandleBackNappRemoved();
			if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.Back_zoom.Monkey") == "0")
				HandleBackMonkeyRemoved();

			//Toys
			UpdateToys();
			if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed") != "")
				HandleToyPuzzleCompleted();

			if (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.Front_hole.Key") == "0")
				HandleKeyRemoved();
		}

		/// <summary>
		/// Turns back on the cursor, inventory and input flags that every stage of the sequence
		/// holds false each frame.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			m_game.m_update_cursor = true;
			m_game.m_show_cursor = true;
			m_game.m_inventory_enabled = true;
			m_game.m_input_enabled = true;
		}

		/// <summary>
		/// Routes each known event to its handler and then always passes it on to the base class,
		/// including events handled here.
		/// </summary>
		public override void HandleEvent(string s_event)
		{
			switch (s_event)
			{
				//Toy
				case "Cabin.Floor2.Babyroom.Front_hole.Key":
					HandleKeyRemoved();
					break;
				case "Cabin.Floor2.Babyroom.ToyPuzzle.Completed":
					HandleToyPuzzleCompleted();
					break;
				//Left
				case "Cabin.Floor2.Babyroom.Left_puzzle.Completed":
					HandleLeftPuzzleCompleted();
					break;
				//Front
				case "Floor2.Babyroom.onBackDoor":
					m_game.ChangeArea("Cabin.Floor2.Hallway", "View_2", true, new Vector2(0.06875f, 1.552046f));
					break;
				// "Coin" only asks the inventory to pick the coin up; the overlay and trigger go
				// away when "PickupCoin" arrives.
				case "Coin":
					m_game.m_inventory.AskPickup(s_event);
					break;
				case "PickupCoin":
					HandleCoinRemoved();
					break;
				//Back
				case "Cabin.Floor2.Babyroom.Back_zoom.Napp":
					HandleBackNappRemoved();
					break;
				case "Cabin.Floor2.Babyroom.Back_zoom.Monkey":
					HandleBackMonkeyRemoved();
					break;
				//Toys
				case "Cabin.Floor2.Babyroom.ToyPuzzle.Left":
				case "Cabin.Floor2.Babyroom.ToyPuzzle.Right":
				case "Cabin.Floor2.Babyroom.ToyPuzzle.Middle":
					UpdateToys();
					break;
			}
			base.HandleEvent(s_event);
		}

		public override bool HandleUseEvent(string s_event)
		{
			return base.HandleUseEvent(s_event);
		}

		/// <summary>
		/// Runs the eased camera move first and then the sequence stage machine, so a move started
		/// in a stage is first applied on the following frame.
		/// </summary>
		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);

			//Look at
			switch (m_look_at_state)
			{
				case LOOK_AT_STATE.BABY:
					if (m_look_at_delta < 1.0f)
					{
						// Ease-out step: the increment shrinks as delta nears 1, and the +0.015
						// keeps it positive so delta does reach 1. At 60 fps (dt ≈ 0.0167) the
						// first step from 0 is about 0.0167 × 3 × 1.015 ≈ 0.051.
						m_look_at_delta += (float)elapsed.TotalSeconds * 3.0f * (1.0f - m_look_at_delta + 0.015f);
						if (m_look_at_delta >= 1.0f)
						{
							m_look_at_delta = 1.0f;
							m_look_at_state = LOOK_AT_STATE.NONE;
						}

						m_SBS.m_camera.m_view_matrix = Matrix.Lerp(m_look_at_start, m_look_at_goal, m_look_at_delta);
					}
					break;
				case LOOK_AT_STATE.UP:
					if (m_look_at_delta < 1.0f)
					{
						// Slower ease at half the rate, damped by 0.75 × delta. Pad vibration
						// starts once delta passes 0.4 at strength delta × 0.8, rising from 0.32
						// toward 0.8, and is set to zero when the move finishes.
						m_look_at_delta += (float)elapsed.TotalSeconds * 1.5f * (1.0f - m_look_at_delta * 0.75f + 0.015f);
						if (m_look_at_delta >= 1.0f)
						{
							m_look_at_delta = 1.0f;
							m_look_at_state = LOOK_AT_STATE.NONE;

							GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
						}
						else if (m_look_at_delta >= 0.4f)
						{
							GamePad.SetVibration(Game.PLAYER_INDEX, m_look_at_delta * 0.8f, m_look_at_delta * 0.8f);
						}

						m_SBS.m_camera.m_view_matrix = Matrix.Lerp(m_look_at_start, m_look_at_goal, m_look_at_delta);
					}
					break;
			}

			switch (m_anim_state)
			{
				case ANIM_STATE.TRIGGER:
					// The armed sequence only starts while the cursor is over the trigger at index
					// 1 and the game is in its SCENE state.
					if (m_game.m_over_trigger == m_triggers[1] && m_game.m_state == Game.GAME_STATE.SCENE)
					{
						m_baby_anim1_id = m_SBS.AddBackLayerAnimation(m_baby_anim1, new Rectangle(0, 0, 1280, 1280),
							Animation2D.LOOP_TYPE.NO_LOOP);

						m_game.m_show_cursor = false;
						m_game.m_inventory_enabled = false;
						m_game.m_input_enabled = false;
						m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
						m_anim_state = ANIM_STATE.FADE_IN_BABY;

						// The camera turns from wherever the player is currently looking to the
						// fixed baby orientation.
						m_look_at_delta = 0.0f;
						m_look_at_start = m_SBS.m_camera.m_view_matrix;
						m_look_at_goal = m_look_at_baby;
						m_look_at_state = LOOK_AT_STATE.BABY;

						m_game.PlaySound(m_scare_sound);
						m_game.FadeOutMusic();
					}
					break;
				case ANIM_STATE.FADE_IN_BABY:
					// Flags are reasserted every frame so they stay off even if something else,
					// such as Reset, turns them back on during the sequence.
					m_game.m_show_cursor = false;
					m_game.m_inventory_enabled = false;
					m_game.m_input_enabled = false;
					// The first overlay animation is swapped for the second only after it reports
					// stopped.
					if (m_baby_anim1.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
					{
						m_SBS.RemoveBackLayerAnimation(m_baby_anim1_id);
						m_baby_anim2_id = m_SBS.AddBackLayerAnimation(m_baby_anim2, new Rectangle(0, 0, 1280, 1280),
							Animation2D.LOOP_TYPE.NO_LOOP);
						m_anim_state = ANIM_STATE.BABY_JUMP;

						// 1.5 seconds until the upward camera move begins.
						m_timer = new TimeSpan(0, 0, 0, 1, 500);

						m_game.PlaySound(m_baby_sound, 1.0f, 0.0f, 0.5f);
						m_game.PlaySound(m_baby_sound2, 1.0f, 0.0f, 0.5f);
						m_game.PlaySound(m_baby_sound, 0.5f, 0.0f, -0.5f);
					}
					break;
				case ANIM_STATE.BABY_JUMP:
					m_game.m_show_cursor = false;
					m_game.m_inventory_enabled = false;
					m_game.m_input_enabled = false;
					if (m_timer.TotalMilliseconds > 0.0)
					{
						m_timer -= elapsed;
						if (m_timer.TotalMilliseconds <= 0.0)
						{
							m_look_at_delta = 0.0f;
							m_look_at_start = m_SBS.m_camera.m_view_matrix;
							// Post-multiplies the goal, so the upward tilt of -54° is applied on
							// top of the baby orientation the previous move ended on.
							m_look_at_goal *= Matrix.CreateRotationX(MathHelper.ToRadians(-54f));
							m_look_at_state = LOOK_AT_STATE.UP;
						}
					}

					// Checked every frame independently of the timer, so the stage can end before
					// the 1.5 s countdown runs out and the UP move never starts.
					if (m_baby_anim2.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
					{
						m_SBS.RemoveBackLayerAnimation(m_baby_anim2_id);
						m_anim_state = ANIM_STATE.WAIT;
						// Five seconds of waiting before the rise begins.
						m_timer = new TimeSpan(0, 0, 5);

						m_game.PlaySound(m_scare_sound, 0.25f, 0.0f, -1.0f);
					}
					break;
				case ANIM_STATE.WAIT:
					m_game.m_show_cursor = false;
					m_game.m_inventory_enabled = false;
					m_game.m_input_enabled = false;
					m_timer -= elapsed;
					if (m_timer.TotalSeconds < 0.0)
					{
						// Both animations are started here but only updated from the RISE stage
						// on.
						m_fade_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
						m_rise_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

						m_anim_state = ANIM_STATE.RISE;
						m_timer = new TimeSpan(0, 0, 3);

						m_game.FadeInMusic();
					}
					break;
				case ANIM_STATE.RISE:
					m_game.m_show_cursor = false;
					m_game.m_inventory_enabled = false;
					m_game.m_input_enabled = false;
					m_fade_anim.Update(elapsed);
					m_rise_anim.Update(elapsed);

					if (m_timer.TotalSeconds > 0.0)
					{
						m_timer -= elapsed;

						const float MAX_VIBRATION = 1.0f/3.0f;
						// Vibration fades linearly with the remaining time: at the 3 s start it is
						// (1/3) × 3 × 0.25 = 0.25, at 1.5 s it is 0.125, reaching zero as the
						// timer runs out.
						float vibration = MAX_VIBRATION * (float)m_timer.TotalSeconds * 0.25f;
						GamePad.SetVibration(Game.PLAYER_INDEX, vibration, vibration);
					}
					else
					{
						GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
					}

					// The end of the rise, not the timer, decides when the fade is replayed in
					// reverse.
					if (m_rise_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
					{
						m_fade_anim.m_reverse = true;
						m_fade_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
						m_anim_state = ANIM_STATE.FADE_OUT;
					}
					break;
				case ANIM_STATE.FADE_OUT:
					m_game.m_show_cursor = false;
					m_game.m_inventory_enabled = false;
					m_game.m_input_enabled = false;
					m_fade_anim.Update(elapsed);
					if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
					{
						m_fade_anim.m_reverse = false;
						m_fade_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);

						// Resets the camera to its default orientation while the screen is
						// covered, so the scene reappears from a fixed view.
						m_SBS.m_camera.m_view_matrix = Matrix.Identity;
						m_SBS.m_camera.m_rot_matrix = Matrix.Identity;
						m_SBS.m_camera.m_rotation = new Vector3(0f, 0f, 0f);
						m_SBS.m_camera.m_update = true;

						// Storing "4" before calling the handler makes it take its final branch.
						// That branch sets the stage to NONE, so the assignment to FADE_IN_SCENE
						// must come after the call.
						m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed", "4");
						HandleToyPuzzleCompleted();

						m_anim_state = ANIM_STATE.FADE_IN_SCENE;
					}
					break;
				case ANIM_STATE.FADE_IN_SCENE:
					m_game.m_show_cursor = false;
					m_game.m_inventory_enabled = false;
					m_game.m_input_enabled = false;
					m_fade_anim.Update(elapsed);
					if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
					{
						// Hands control back, restores the HUD and resets the cursor to its idle
						// crosshair look, ending the sequence.
						m_game.m_show_cursor = true;
						m_game.m_inventory_enabled = true;
						m_game.m_input_enabled = true;
						m_game.m_hud.FadeIn();
                        m_game.m_cursor.m_state = Cursor.CURSOR_STATE.IDLE;
                        m_game.m_cursor.m_idle_texture = m_game.m_cursor.m_crosshair_texture;
						m_anim_state = ANIM_STATE.NONE;
					}
					break;
			}
		}

		/// <summary>
		/// Overlays are drawn after the scene so they cover it; the rise animation is drawn beneath
		/// the fade during RISE and FADE_OUT.
		/// </summary>
		public override void Draw(SpriteBatch SB)
		{
			base.Draw(SB);
			switch (m_anim_state)
			{
				case ANIM_STATE.WAIT:
					m_fade_anim.Draw(SB);
					break;
				case ANIM_STATE.RISE:
				case ANIM_STATE.FADE_OUT:
					m_rise_anim.Draw(SB);
					m_fade_anim.Draw(SB);
					break;
				case ANIM_STATE.FADE_IN_SCENE:
					m_fade_anim.Draw(SB);
					break;
			}
		}

		/// <summary>
		/// Rebuilds all three toy slots from saved state; called from Setup and whenever any slot's
		/// state changes.
		/// </summary>
		void UpdateToys()
		{
			HandleRightToy();
			HandleLeftToy();
			HandleMiddleToy();
		}

		/// <summary>
		/// Persists the state as well as hiding the overlay, so the event path and the Setup replay
		/// leave the same saved result.
		/// </summary>
		void HandleCoinRemoved()
		{
			m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.Coin", "0");
			m_SBS.RemoveFrontLayerImage(m_front_coin_id);

			//Remove trigger
			m_triggers[0].m_enabled = false;
		}

		/// <summary>
		/// Puts the left and back overlays in place and swaps the left puzzle trigger for the back
		/// zoom trigger; the stored back ids let the removal handlers take them off later.
		/// </summary>
		void HandleLeftPuzzleCompleted()
		{
			//Add items
			m_SBS.AddLeftLayerImage(m_left_chelsea,
                new Rectangle(404, 648, m_left_chelsea.Width, m_left_chelsea.Height));

			m_back_napp_id = m_SBS.AddBackLayerImage(m_back_napp,
                new Rectangle(869, 982, m_back_napp.Width, m_back_napp.Height));
			m_back_monkey_id = m_SBS.AddBackLayerImage(m_back_monkey,
                new Rectangle(901, 969, m_back_monkey.Width, m_back_monkey.Height));

			//Remove trigger
			m_triggers[2].m_enabled = false;
			//Add trigger
			m_triggers[3].m_enabled = true;
		}

		/// <summary>
		/// Back zoom stays enabled while either back item is still shown and is disabled once both
		/// ids are -1.
		/// </summary>
		void HandleBackNappRemoved()
		{
			m_SBS.RemoveBackLayerImage(m_back_napp_id);
			m_back_napp_id = -1;
			//Remove second trigger
			if (m_back_napp_id == -1 && m_back_monkey_id == -1)
				m_triggers[3].m_enabled = false;
		}

		void HandleBackMonkeyRemoved()
		{
			m_SBS.RemoveBackLayerImage(m_back_monkey_id);
			m_back_monkey_id = -1;
			//Remove second trigger
			if (m_back_napp_id == -1 && m_back_monkey_id == -1)
				m_triggers[3].m_enabled = false;
		}

		/// <summary>
		/// Clears whichever toy currently occupies the left slot, then shows the one the saved
		/// state names: "1" dog, "2" monkey, "3" raccoon. Any other value leaves the slot empty.
		/// Each position is the slot base (955, 655) plus a small per-toy offset.
		/// </summary>
		void HandleLeftToy()
		{
			//Remove current left
			if (m_front_dog_left_id != -1)
			{
				m_SBS.RemoveFrontLayerImage(m_front_dog_left_id);
				m_front_dog_left_id = -1;
			}
			if (m_front_monkey_left_id != -1)
			{
				m_SBS.RemoveFrontLayerImage(m_front_monkey_left_id);
				m_front_monkey_left_id = -1;
			}
			if (m_front_raccoon_left_id != -1)
			{
				m_SBS.RemoveFrontLayerImage(m_front_raccoon_left_id);
				m_front_raccoon_left_id = -1;
			}
			switch (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Left"))
			{
				case "1":
					m_front_dog_left_id = m_SBS.AddFrontLayerImage(m_front_dog_left,
						new Rectangle(955 + 42, 655 + 14, m_front_dog_left.Width, m_front_dog_left.Height));
					break;
				case "2":
					m_front_monkey_left_id = m_SBS.AddFrontLayerImage(m_front_monkey_left,
						new Rectangle(955 + 44, 655 - 1, m_front_monkey_left.Width, m_front_monkey_left.Height));
					break;
				case "3":
					m_front_raccoon_left_id = m_SBS.AddFrontLayerImage(m_front_raccoon_left,
						new Rectangle(955 + 41, 655 + 2, m_front_raccoon_left.Width, m_front_raccoon_left.Height));
					break;
			}
		}

		/// <summary>
		/// Same scheme as the left slot with base (1001, 655) and its own per-toy offsets.
		/// </summary>
		void HandleRightToy()
		{
			//Remove current right
			if (m_front_dog_right_id != -1)
			{
				m_SBS.RemoveFrontLayerImage(m_front_dog_right_id);
				m_front_dog_right_id = -1;
			}
			if (m_front_monkey_right_id != -1)
			{
				m_SBS.RemoveFrontLayerImage(m_front_monkey_right_id);
				m_front_monkey_right_id = -1;
			}
			if (m_front_raccoon_right_id != -1)
			{
				m_SBS.RemoveFrontLayerImage(m_front_raccoon_right_id);
				m_front_raccoon_right_id = -1;
			}
			switch (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Right"))
			{
				case "1":
					m_front_dog_right_id = m_SBS.AddFrontLayerImage(m_front_dog_right,
						new Rectangle(1001 + 42, 655 + 10, m_front_dog_right.Width, m_front_dog_right.Height));
					break;
				case "2":
					m_front_monkey_right_id = m_SBS.AddFrontLayerImage(m_front_monkey_right,
						new Rectangle(1001 + 44, 655 + 9, m_front_monkey_right.Width, m_front_monkey_right.Height));
					break;
				case "3":
					m_front_raccoon_right_id = m_SBS.AddFrontLayerImage(m_front_raccoon_right,
						new Rectangle(1001 + 40, 655 + 9, m_front_raccoon_right.Width, m_front_raccoon_right.Height));
					break;
			}
		}

		/// <summary>
		/// Same scheme as the other slots, but with absolute coordinates for each toy.
		/// </summary>
		void HandleMiddleToy()
		{
			//Remove current middle
			if (m_front_dog_middle_id != -1)
			{
				m_SBS.RemoveFrontLayerImage(m_front_dog_middle_id);
				m_front_dog_middle_id = -1;
			}
			if (m_front_monkey_middle_id != -1)
			{
				m_SBS.RemoveFrontLayerImage(m_front_monkey_middle_id);
				m_front_monkey_middle_id = -1;
			}
			if (m_front_raccoon_middle_id != -1)
			{
				m_SBS.RemoveFrontLayerImage(m_front_raccoon_middle_id);
				m_front_raccoon_middle_id = -1;
			}
			switch (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Middle"))
			{
				case "1":
					m_front_dog_middle_id = m_SBS.AddFrontLayerImage(m_front_dog_middle,
						new Rectangle(1048, 667, m_front_dog_middle.Width, m_front_dog_middle.Height));
					break;
				case "2":
					m_front_monkey_middle_id = m_SBS.AddFrontLayerImage(m_front_monkey_middle,
						new Rectangle(1051, 666, m_front_monkey_middle.Width, m_front_monkey_middle.Height));
					break;
				case "3":
					m_front_raccoon_middle_id = m_SBS.AddFrontLayerImage(m_front_raccoon_middle,
						new Rectangle(1047, 666, m_front_raccoon_middle.Width, m_front_raccoon_middle.Height));
					break;
			}
		}

		/// <summary>
		/// "3" disables the front bed trigger and arms the sequence. "4" is the finished state: it
		/// enables the front hole, shows the completed overlay and leaves the sequence idle. Any
		/// other value does nothing.
		/// </summary>
		void HandleToyPuzzleCompleted()
		{
			switch (m_game.m_game_data.GetState("Cabin.Floor2.Babyroom.ToyPuzzle.Completed"))
			{
				case "3":
					m_triggers[4].m_enabled = false;
					m_anim_state = ANIM_STATE.TRIGGER;
					break;
				case "4":
					m_triggers[4].m_enabled = false;
					m_triggers[5].m_enabled = true;
					m_anim_state = ANIM_STATE.NONE;
					m_SBS.AddFrontLayerImage(m_front_completed, new Rectangle(617, 660, m_front_completed.Width, m_front_completed.Height));
					break;
			}
		}

		/// <summary>
		/// Persists the removal and disables the front hole trigger at index 5.
		/// </summary>
		void HandleKeyRemoved()
		{
			m_game.m_game_data.SetState("Cabin.Floor2.Babyroom.Front_hole.Key", "0");
			m_triggers[5].m_enabled = false;
		}
	}
}
