/*
 * Adds the basement's haunting sequence to a skybox view with 1024-pixel sides. TriggerSpirits
 * marks the Basement object haunted and raises "Basement.SpiritView0" through the game. Each later
 * SpiritView event moves the spirit animation one side further (back, front, left, right) and
 * leaves a still image of that spirit on the side it left. While haunted, Update stops the
 * skybox's animation updates and keeps turning the view. A "Basement.Died" event fades to the
 * GameOver view through a trigger built in Setup, so Setup has to run before that event arrives.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Game.World.Cabin.Basement
{
    class BasementView : SkyboxView
    {
        /// <summary>
        /// Same object as the room passed to the constructor, cast once so the haunting fields can
        /// be reached. Clear sets it to null.
        /// </summary>
        protected Basement m_basement;

        ViewTrigger m_game_over_trigger;

        /// <summary>
        /// Handles returned by the skybox scene's Add...LayerAnimation calls, kept so the matching
        /// Remove call can take that animation off again; -1 until set.
        /// </summary>
        int m_front_anim_id = -1, m_back_anim_id = -1, m_left_anim_id = -1, m_right_anim_id = -1;

        /// <summary>
        /// Handles of the still spirit images left on each side; each event removes the stored
        /// handle before adding a new image and storing its handle.
        /// </summary>
        int m_front_img_id = -1, m_back_img_id = -1, m_left_img_id = -1, m_right_img_id = -1;


        public BasementView(Game game, Area room)
            : base(game, room, 1024)
        {
            m_basement = (Basement)room;

        }

        public override void Setup()
        {
            base.Setup();

            m_game_over_trigger = new ViewTrigger(m_game, this, m_room.GetView("GameOver"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_game_over_trigger.m_fade_to_black_speed = 1.0f;

        }

        public override void Clear()
        {
            m_basement = null;

            if (m_game_over_trigger != null)
            {
                m_game_over_trigger.Clear();
                m_game_over_trigger = null;
            }

            base.Clear();
        }

        /// <summary>
        /// Starts the haunting with spirit index 0, sends SpiritView0 through the game's event
        /// handler rather than handling it here, plays that spirit once, turns saving off and
        /// records the left puzzle state as "3".
        /// </summary>
        protected void TriggerSpirits()
        {
            m_basement.m_haunted = true;
            m_basement.m_spirit_index = 0;
            m_game.HandleEvent("Basement.SpiritView0");
            m_basement.m_spirits[m_basement.m_spirit_index].Play( Animation2D.LOOP_TYPE.NO_LOOP);
            m_game.m_game_menu.m_save_disabled = true;

            m_game.m_game_data.SetState("Cabin.Basement.Left_puzzle.Completed", "3");
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Basement.SpiritView1":

                    m_SBS.RemoveBackLayerImage(m_back_img_id);
                    m_back_img_id = m_SBS.AddBackLayerImage(m_basement.m_spirit_imgs[m_basement.m_spirit_index], new Rectangle(0, 0, 1024, 1024));

                    m_SBS.RemoveBackLayerAnimation(m_back_anim_id);
                    // The spirit animation leaves the back side and starts on the front, while the
                    // back keeps a still image of the same spirit; the next three cases repeat
                    // this pattern side by side.
                    m_front_anim_id = m_SBS.AddFrontLayerAnimation(m_basement.m_spirits[m_basement.m_spirit_index], new Rectangle(0, 0, 1024, 1024), Animation2D.LOOP_TYPE.NO_LOOP);

                    break;

                case "Basement.SpiritView2":

                    m_SBS.RemoveFrontLayerImage(m_front_img_id);
                    m_front_img_id = m_SBS.AddFrontLayerImage(m_basement.m_spirit_imgs[m_basement.m_spirit_index], new Rectangle(0, 0, 1024, 1024));

                    m_SBS.RemoveFrontLayerAnimation(m_front_anim_id);
                    m_left_anim_id = m_SBS.AddLeftLayerAnimation(m_basement.m_spirits[m_basement.m_spirit_index], new Rectangle(0, 0, 1024, 1024), Animation2D.LOOP_TYPE.NO_LOOP);

                    break;

                case "Basement.SpiritView3":

                    m_SBS.RemoveLeftLayerImage(m_left_img_id);
                    m_left_img_id = m_SBS.AddLeftLayerImage(m_basement.m_spirit_imgs[m_basement.m_spirit_index], new Rectangle(0, 0, 1024, 1024));

                    m_SBS.RemoveLeftLayerAnimation(m_left_anim_id);
                    m_right_anim_id = m_SBS.AddRightLayerAnimation(m_basement.m_spirits[m_basement.m_spirit_index], new Rectangle(0, 0, 1024, 1024), Animation2D.LOOP_TYPE.NO_LOOP);

                    break; 

                 case "Basement.SpiritView4":
                    m_SBS.RemoveRightLayerImage(m_right_img_id);
                    m_right_img_id = m_SBS.AddRightLayerImage(m_basement.m_spirit_imgs[m_basement.m_spirit_index], new Rectangle(0, 0, 1024, 1024));

                    m_SBS.RemoveRightLayerAnimation(m_right_anim_id);

                    break;

                case "Basement.SpiritView0":
                    m_back_anim_id = m_SBS.AddBackLayerAnimation(m_basement.m_spirits[m_basement.m_spirit_index], new Rectangle(0, 0, 1024, 1024), Animation2D.LOOP_TYPE.NO_LOOP);
                    break;

                case "Basement.Died":
                    // Only the view currently shown starts the game-over fade.
                    if (m_room.m_current_view == this)
                        m_game.ActivateTrigger(m_game_over_trigger);
                    break;
            }

            base.HandleEvent(s_event);
        }


        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Every frame while haunted, the skybox stops advancing its animations and the north
            // direction grows by 4 per second; for example, 0.25 s of elapsed time adds 1.0.
            if (m_basement.m_haunted)
            {
                m_SBS.m_update_anims = false;
                m_SBS.m_north_dir += (float)elapsed.TotalSeconds * 4;
            }
        }
    }
}
