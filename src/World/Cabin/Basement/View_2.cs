/*
 * Builds one basement panorama from six cube-face textures plus a key overlay on the front face,
 * and wires its clickable regions: a key pickup, a front zoom to View_3 and a back zoom to View_1.
 * Setup reads the saved state Cabin.Basement.View_2.Key so that a key taken earlier stays gone.
 * Clicking the key goes through the inventory's pickup prompt, and only the PickupKey03 event then
 * hides the overlay and disables the key trigger.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace Game.World.Cabin.Basement
{
    class View_2 : BasementView
    {
        public View_2(Game game, Area room) : base(game, room)
        {
            m_name = "View_2";

            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/front"));
               
            // The key overlay is the first front layer image (index 0), which HandleKeyRemoved
            // removes; the rectangle places it at 747,691 with a 32 by 10 size.
            m_SBS.AddFrontLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/front_key"), new Rectangle(747, 691, 32, 10));

            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/back"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/left"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/right"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/up"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/down"));

            m_scenes.Add(m_SBS);
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.FRONT);
        }

        public override void Clear() 
        {
            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();

            // Added first so that it is the entry HandleKeyRemoved disables through m_triggers[0];
            // its event name Key03 is the one matched in HandleEvent.
            SkyBoxCursorTrigger t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_2_key", "Key03", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_SBS.AddFrontTrigger(t);
            m_triggers.Add(t);           

            // Both zoom triggers fade to black before switching to the sibling view looked up by
            // name.
            ViewTrigger v3 = new ViewTrigger(m_game, this, m_room.GetView("View_3"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);         
            t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_2_front", v3, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddFrontTrigger(t);
            m_triggers.Add(t);


            ViewTrigger v1 = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);           
            t = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_2_back", v1, Trigger.TRIGGER_TYPE.ZOOM);
            m_SBS.AddBackTrigger(t);
            m_triggers.Add(t);
            
            // Runs after the triggers are added because HandleKeyRemoved indexes m_triggers; a
            // saved 0 means the key was already picked up, so the overlay and trigger are removed
            // again on every setup.
            if (m_game.m_game_data.GetState("Cabin.Basement.View_2.Key") == "0")
            {
                HandleKeyRemoved();
            }
        }

        public override void Reset() 
        {
            base.Reset();

            // Each reset turns cursor updating, cursor display and the inventory back on.
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
        }

        private void HandleKeyRemoved() 
        {
            // The pickup is recorded first so that later Setup calls repeat the removal; dropping
            // the overlay and disabling the trigger keeps the key from being picked up twice.
            m_game.m_game_data.SetState("Cabin.Basement.View_2.Key","0");
            m_SBS.RemoveFrontLayerImage(0);
            m_triggers[0].m_enabled = false;
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                // Clicking the key only asks the inventory to offer a pickup; the view itself
                // changes nothing until PickupKey03 arrives.
                case "Key03":
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupKey03":
                    HandleKeyRemoved();
                    break;
            }

            // Every event, handled here or not, is also passed on to the base view.
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
