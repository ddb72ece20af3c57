/*
 * Defines room 3 on the cabin's first floor. Loading builds an animated shelf, then creates the
 * three views and wires them together, and Init starts the room's music track. The shelf animation
 * is registered with the room's content loader before any view is constructed.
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

namespace Game.World.Cabin.Floor1.Room3
{
    public class Room3 : Area
    {
        public Room3()
        {
            m_content_path = "World/Cabin/Floor1/Room3/";
            m_name = "Cabin.Floor1.Room3";
        }

        public override void Load(Game game)
        {    
            base.Load(game);

            // Setup content
            TextureAnimation anim = null;
            anim = new TextureAnimation(game, m_CL, m_content_path + "Animations/Shelf/", 3, false);
            // Plays at 15 frames per second with smoothing between frames; the frames are taken
            // from combined images in 640 by 360 pixel cells.
            anim.SetFPS(15);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(640, 360, 35);
            m_CL.AddContent(anim);
            
            // Add views
            new View_1(m_game, this);
            new Left_zoom(m_game, this);
            new Shelf(m_game, this);
        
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
            m_game.PlayMusic(m_game.m_music2);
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
