/*
 * Sets up the "Outside" area: it adds six fog texture animations (front, back, left, right, up,
 * down) to the content loader m_CL, creates View_1, sets up the views, turns on the game menu and
 * loads an ambient sound. Load must run before Init, because Init plays the sound instance that
 * Load creates. Init starts the looped sound, and a "VolumeChanged" event rescales its volume.
 * Clear disposes of the sound before the base area is cleared.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PELSARACore;
using SGSXML;

namespace Game.World.Outside
	{
	public class Outside : Area
		{
		SoundEffect m_ambient;
		SoundEffectInstance m_ambient_inst;
		/// <summary>
		/// Extra factor on the settings volume, which Init and HandleEvent use to turn the ambient
		/// sound down.
		/// </summary>
		float m_ambient_vol = 0.05f;

		public Outside()
			{
			m_content_path = "World/Outside/";
			m_name = "Outside";
			}

		public override void Load(Game game)
			{
			base.Load(game);

			TextureAnimation anim = null;
			// All six fog layers use identical settings and differ only in their folder, and each
			// one is added to m_CL.
			anim = new TextureAnimation(game, m_CL, m_content_path + "View_1/Animations/FrontFog/", 1, false);
			anim.SetFPS(0.75);
			anim.m_frame_smoothing = true;
			anim.m_random_mode = true;
			anim.UseCombinedFrames(640, 640, 9);
			m_CL.AddContent(anim);

			anim = new TextureAnimation(game, m_CL, m_content_path + "View_1/Animations/BackFog/", 1, false);
			anim.SetFPS(0.75);
			anim.m_frame_smoothing = true;
			anim.m_random_mode = true;
			anim.UseCombinedFrames(640, 640, 9);
			m_CL.AddContent(anim);

			anim = new TextureAnimation(game, m_CL, m_content_path + "View_1/Animations/LeftFog/", 1, false);
			anim.SetFPS(0.75);
			anim.m_frame_smoothing = true;
			anim.m_random_mode = true;
			anim.UseCombinedFrames(640, 640, 9);
			m_CL.AddContent(anim);

			anim = new TextureAnimation(game, m_CL, m_content_path + "View_1/Animations/RightFog/", 1, false);
			anim.SetFPS(0.75);
			anim.m_frame_smoothing = true;
			anim.m_random_mode = true;
			anim.UseCombinedFrames(640, 640, 9);
			m_CL.AddContent(anim);

			anim = new TextureAnimation(game, m_CL, m_content_path + "View_1/Animations/UpFog/", 1, false);
			anim.SetFPS(0.75);
			anim.m_frame_smoothing = true;
			anim.m_random_mode = true;
			anim.UseCombinedFrames(640, 640, 9);
			m_CL.AddContent(anim);

			anim = new TextureAnimation(game, m_CL, m_content_path + "View_1/Animations/DownFog/", 1, false);
			anim.SetFPS(0.75);
			anim.m_frame_smoothing = true;
			anim.m_random_mode = true;
			anim.UseCombinedFrames(640, 640, 9);
			m_CL.AddContent(anim);

			new View_1(m_game, this);

			this.SetupViews();
			m_game.m_game_menu_enabled = true;

			m_ambient = m_CL.LoadSound(m_content_path + "Sound/pianoslinga");
			// The instance is kept so that Init, HandleEvent and Clear all act on the same playing
			// sound.
			m_ambient_inst = m_ambient.CreateInstance();
			}
		public override void Clear()
			{
			// The null check lets Clear run before Load, or more than once, without failing.
			if (m_ambient_inst != null)
				{
				m_ambient_inst.Dispose();
				m_ambient_inst = null;
				}
			m_ambient = null;

			base.Clear();
			}

		public override void Init()
			{
			base.Init();

			// This needs Load to have run first. For example, a settings volume of 10 gives 10 ×
			// 0.1 × 0.05 = 0.05.
			m_ambient_inst.IsLooped = true;
			m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_ambient_vol;
			m_ambient_inst.Play();
			}
		public override void HandleEvent(string s_event)
			{
			switch (s_event)
				{
				case "VolumeChanged":
					{
					// Uses the same formula as Init, so a settings change reaches the sound that
					// is already playing.
					m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_ambient_vol;
					break;
					}
				}

			base.HandleEvent(s_event);
			}
		public override void Update(TimeSpan elapsed)
			{

			base.Update(elapsed);
			}


		}
	}
