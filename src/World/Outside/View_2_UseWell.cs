using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using PELSARACore;

namespace Game.World.Outside
{
    /// <summary>
    /// The well in use: the bucket is wound down and up again, then the view fades back to
    /// View_2_Well, where the bucket can be examined. While the key or the coin is still down
    /// there the bucket comes up with water, afterwards it comes up empty.
    /// </summary>
    class View_2_UseWell : View
    {
        private TextureAnimation m_anim_empty;
        private TextureAnimation m_anim_water;
        /// <summary>
        /// The animation picked in Reset for this use of the well.
        /// </summary>
        private TextureAnimation m_anim;
        /// <summary>
        /// Set once the animation has ended, so onFinished and the return fade fire only once.
        /// </summary>
        private bool m_finished;

        public View_2_UseWell(Game game, Area room)
            : base(game, room)
        {
            m_name = "View_2_UseWell";

            // The well with the bucket fitted, which the bucket animation is drawn over.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/brunn_zoom2")));

            m_anim_empty = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/WellBucketEmpty/");
            m_anim_water = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "View_2/Animations/WellBucketWater/");
            m_anim = m_anim_water;

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
            m_compass_dir = 3.443173f;
        }

        public override void Clear()
        {
            m_anim_empty = null;
            m_anim_water = null;
            m_anim = null;

            base.Clear();
        }

        public override void Setup()
        {
            // Trigger 0 returns to the well and restores its whisper level.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("View_2_Well"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_fade_to_black_speed = 1.0f;
            vt.m_event = "Outside.View_2_Well.Enter";
            m_triggers.Add(vt);
        }

        public override void Reset()
        {
            base.Reset();

            // No cursor or inventory while the bucket is wound; View_2_Well turns both back on.
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;

            if (m_game.m_game_data.GetState("Outside.View_2.Key") != "1" ||
                m_game.m_game_data.GetState("Outside.View_2.Coin1") != "1")
            {
                m_anim = m_anim_water;
            }
            else
            {
                m_anim = m_anim_empty;
            }

            m_finished = false;
            m_anim.Play(Animation2D.LOOP_TYPE.NO_LOOP);
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            m_anim.Update(elapsed);

            if (!m_finished && m_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
            {
                m_finished = true;
                m_game.HandleEvent("View_2_UseWell.onFinished");
                m_game.ActivateTrigger(m_triggers[0]);
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            // Frames are 245 by 360 at half scale, drawn doubled and centred over the well.
            m_anim.Draw(SB, new Rectangle((Game.VIEW_RECT.Width - m_anim.m_width * 2) / 2, 0, m_anim.m_width * 2, m_anim.m_height * 2),
                new Rectangle(0, 0, m_anim.m_width, m_anim.m_height), Color.White);
        }
    }
}
