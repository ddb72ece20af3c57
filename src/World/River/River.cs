/*
 * An area named River whose content lives under World/River/. Load constructs a single View_1 with
 * this area as its room before calling SetupViews, and Init hides the cursor after the base setup.
 */
using Game.World.Outside;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.River
{
    public class River : Area
    {
        public River()
            : base()
        {
            m_content_path = "World/River/";
            m_name = "River";
        }

        public override void Load(Game game)
        {
            base.Load(game);

            // The view is not stored in a variable here; it is created before SetupViews runs.
            new View_1(m_game, this);

            SetupViews();
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Init()
        {
            base.Init();

            m_game.m_show_cursor = false;
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override void Update(System.TimeSpan elapsed)
        {
            base.Update(elapsed);
        }

    }
}
