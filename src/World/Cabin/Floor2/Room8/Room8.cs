/*
 * Defines the second-floor room 8 area, entered from the hallway and from room 9. Load builds the
 * room's view, the hole close-up and the picture puzzle before SetupViews and enables the game
 * menu. Init starts the first music track, as the hallway and room 7 do.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Cabin.Floor2.Room8
{
    public class Room8 : Area
    {
        public Room8()
            : base()
        {
            m_content_path = "World/Cabin/Floor2/Room8/";
            m_name = "Cabin.Floor2.Room8";
        }

        public override void Load(Game game)
        {
            base.Load(game);

            //Setup views
            new View_1(m_game, this);
            new Left_hole(m_game, this);
            new PicturePuzzle(m_game, this);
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

            //Play game music
            m_game.PlayMusic(m_game.m_music1);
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
