/*
 * Defines the art room area on the cabin's second floor: its content path and name, the eight
 * views built when it loads, and the music it starts. Load constructs every view before calling
 * SetupViews, so each view's Setup can look the others up by name, as View_1 does for its zoom
 * targets. The game menu is switched on once the views are ready.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PELSARACore;
using SGSXML;

namespace Game.World.Cabin.Floor2.Artroom
{
    public class Artroom : Area
    {
        public Artroom()
        {
            m_content_path = "World/Cabin/Floor2/Artroom/";
            m_name = "Cabin.Floor2.Artroom";
        }

        public override void Load(Game game)
        {
            base.Load(game);

            // Add views
            new View_1(m_game, this);
            new Hand_zoom(m_game, this);
            new Priest_zoom(m_game, this);
            new Baby_zoom(m_game, this);
            new Right_bowl_1(m_game, this);
            new Right_bowl_2(m_game, this);
            new Right_bowl_3(m_game, this);
            new Right_hole(m_game, this);

            // Setup Views
            SetupViews();

            // Activate game menu
            m_game.m_game_menu_enabled = true;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Init()
        {
            base.Init();
            // The track is started from Init, after the base initialisation, not from Load.
            m_game.PlayMusic(m_game.m_music5);
        }
        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }
    }
}
