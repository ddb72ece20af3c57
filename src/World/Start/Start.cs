/*
 * Defines the start area: the cabin's outside view, its ladder close-up, the chapter logo and the
 * climb intro. Load registers the climb animation with the area's content loader before IntroClimb,
 * which reads it back, is constructed. The views run the game menu and the music themselves.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;

namespace Game.World.Start
{
    public class Start : Area
    {
        public Start()
            : base()
        {
            m_content_path = "World/Start/";
            m_name = "Start";
        }

        public override void Load(Game game)
        {
            base.Load(game);

            // One sheet of 15 frames of 640 by 360. At one frame per second the climb lasts as
            // long as the water and ladder sounds IntroClimb plays over it (the last at 13.5 s).
            TextureAnimation anim = null;
            anim = new TextureAnimation(game, m_CL, m_content_path + "Intro/Animations/Climb/", 1, false);
            anim.SetFPS(1.0);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(640, 360, 15);
            m_CL.AddContent(anim);

            // Setup views
            new View_1(m_game, this);
            new Back_zoom(m_game, this);
            new Logo(m_game, this);
            new IntroClimb(m_game, this);

            SetupViews();
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Init()
        {
            base.Init();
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
