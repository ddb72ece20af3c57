/*
 * Basement view built as a skybox scene. All four walls use the same front image, the ceiling and
 * floor are black, and a doll picture is layered over the front wall. Setup adds door collision
 * triggers on the four walls, each playing the door sound at volume 0.2. The front door leads to
 * View_9, and the back, left and right doors all lead to View_4. Reset turns the cursor and
 * inventory back on but leaves input as it is.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Game.World.Cabin.Basement
{
    class View_8 : BasementView
    {
        public View_8(Game game, Area room)
            : base(game, room)
        {

            m_name = "View_8";

            // Every wall reuses View_4/front, so the view looks the same in each direction.
            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/front"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture("HUD/black"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture("HUD/black"));

            // The doll image sits on the front face inside a 102 by 115 rectangle whose corner is
            // at (590, 582).
            m_SBS.AddFrontLayerImage(
                m_room.m_CL.LoadTexture(m_room.m_content_path + "View_4/doll"),
                new Rectangle(590, 582, 102, 115)
                );

            // The skybox scene becomes the view's only scene before its north side is set.
            m_scenes.Add(m_SBS);

            // The front face counts as north for the compass.
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.FRONT);

        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();

            ViewTrigger t = new ViewTrigger(m_game, this, m_room.GetView("View_9"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            t.m_sound = m_game.m_door_open;
            t.m_sound_vol = 0.2f;
            // Each door uses the same collision mask and a USE trigger. Each trigger goes both to
            // its skybox face, for hit testing, and to m_triggers.
            SkyBoxCursorTrigger cursor = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", t, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddFrontTrigger(cursor);
            m_triggers.Add(cursor);

            // This single View_4 trigger is shared by the back, left and right doors, so its sound
            // settings apply to all three.
            t = new ViewTrigger(m_game, this, m_room.GetView("View_4"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            t.m_sound = m_game.m_door_open;
            t.m_sound_vol = 0.2f;
            cursor = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", t, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(cursor);
            m_triggers.Add(cursor);

            cursor = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", t, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddLeftTrigger(cursor);
            m_triggers.Add(cursor);

            cursor = new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/view_4_door", t, Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddRightTrigger(cursor);
            m_triggers.Add(cursor);
        }

        public override void Reset()
        {
            base.Reset();

            // This restores cursor and inventory after views that hide them; m_input_enabled is
            // not changed here.
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }
    }
}
