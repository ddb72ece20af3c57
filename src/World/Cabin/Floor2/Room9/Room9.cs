/*
 * Sets up the second-floor cabin room from its content folder. Load builds the room's view, zoom
 * views and puzzle, calls SetupViews once they exist, and turns on the game menu. Init starts the
 * room's music. The other overrides only defer to Area.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PELSARACore;
using PELSARACore.Lib;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Cabin.Floor2.Room9
{
    public class Room9 : Area
    {
        public Room9() : base()
        {
            m_content_path = "World/Cabin/Floor2/Room9/";
            m_name = "Cabin.Floor2.Room9";
        }

        public override void Load(Game game)
        {
            base.Load(game);
            // Each view and the puzzle receive this room in their constructors, and no reference
            // to them is kept here.
            new View_1(m_game, this);

            //windows
            new Left_zoom(m_game, this);

            new BallsPuzzle(m_game, this);

            new Window_zoom(m_game, this);
            // Runs only after every view and the puzzle have been constructed.
            SetupViews();

            m_game.m_game_menu_enabled = true;
        }


        public override void Clear()
        {
            base.Clear();
        }

        public override void Init()
        {
            base.Init();
            // Music starts on Init rather than Load.
            m_game.PlayMusic(m_game.m_music5);
        }

        /** Handle events called by triggers indicating
         * a trigger has completed.
         */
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
