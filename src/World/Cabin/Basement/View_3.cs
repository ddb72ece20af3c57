/*
 * A fixed basement viewpoint built on a skybox: the constructor loads the six face textures and
 * registers the skybox scene, and Setup adds three triggers in a set order. Looking back zooms
 * with a fade to View_2. Clicking the door raises an event that HandleEvent answers with an
 * ENTER/CANCEL prompt, and that prompt's event fires the third trigger, a fade to View_4 with a
 * door sound. HandleEvent depends on that third trigger staying at index 2.
 */
using Microsoft.Xna.Framework;

namespace Game.World.Cabin.Basement
{

    /*   
     *      Events
     * 
     *      "Basement.View_3.onDoor"
     *      "Basement.View_3.onUseDoor"
     *      
    */
    class View_3 : BasementView
    {
        public View_3(Game game, Area room)
            : base(game, room)
        {
            m_name = "View_3";

            // Each face is loaded from the room's content path plus View_3/ and the face name, so
            // all six textures must exist under that folder.
            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_3/front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_3/back"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_3/left"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_3/right"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_3/up"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_3/down"));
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

            ViewTrigger view_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // The camera arriving in View_2 gets π radians, half a turn, on its second rotation
            // component.
            view_trigger.m_camera_rotation = new Vector2(0, (float)System.Math.PI);

            //back trigger
            SkyBoxCursorTrigger cursor_trigger = new SkyBoxCursorTrigger(
                                    m_game,
                                    m_room.m_CL,
                                    m_room.m_content_path + "Collision/view_2_back",
                                    view_trigger,
                                    Trigger.TRIGGER_TYPE.ZOOM);

            m_SBS.AddBackTrigger(cursor_trigger);
            m_triggers.Add(cursor_trigger);

            //door trigger
            cursor_trigger = new SkyBoxCursorTrigger(
                                    m_game,
                                    m_room.m_CL,
                                    m_room.m_content_path + "Collision/view_3_door",
                                    "Basement.View_3.onDoor",
                                    Trigger.TRIGGER_TYPE.USE);

            m_SBS.AddFrontTrigger(cursor_trigger);
            m_triggers.Add(cursor_trigger);

            // Not attached to any skybox face, so the cursor cannot reach it; it runs only through
            // the onUseDoor case in HandleEvent, which reads it as m_triggers[2].
            ViewTrigger doorView = new ViewTrigger(m_game, this, m_room.GetView("View_4"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            doorView.m_sound = m_game.m_door_open;
            doorView.m_sound_vol = 0.2f;
            m_triggers.Add(doorView);
        }

        public override void Reset() 
        {
            base.Reset();

            // base.Reset runs first, then the cursor and inventory are switched back on; the lock
            // screen's Reset is one place that turns them off.
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
        }

        public override void HandleEvent(string s_event) 
        {
            switch (s_event)
            {
                case "Basement.View_3.onDoor":
                    // The fourth argument is this view's onUseDoor event, which the next case
                    // handles.
                    m_game.m_hud.ShowAsk("",
                                        "ENTER",
                                        "CANCEL",
                                        "Basement.View_3.onUseDoor",
                                        "",
                                        m_use_text_fade);
                    break;

                case "Basement.View_3.onUseDoor":
                    // Index 2 is the View_4 fade added last in Setup; adding a trigger earlier in
                    // Setup would shift it.
                    m_game.ActivateTrigger(m_triggers[2]);
                    break;
            }

            // base.HandleEvent is reached for every event, handled here or not.
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event) 
        {
            return base.HandleUseEvent(s_event);
        }

    }
}
