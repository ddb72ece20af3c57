/*
 * A close-up view whose picture follows the room's progress: scene 0 before the puzzle is solved,
 * scene 1 once it is, and scene 2 after the lightbulb is taken. Setup rebuilds that state from
 * saved game data, and HandleEvent applies the same changes live, so both paths share
 * HandlePuzzleCompleted and HandleLightbulbRemoved. A single cursor trigger over the bulb starts
 * disabled, is switched on by completion and off by removal. Taking the bulb goes through the
 * inventory's pickup prompt before the removal handler runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.World.Cabin.Floor1.Room2
{
    class Left_zoom : View
    {
        SoundEffect m_water_sound;

        public Left_zoom(Game game,Area room)
            : base(game,room)
        {
            m_name = "Left_zoom";
            // Scene indices follow the order added here: 0 is zoom_fluid1, 1 is zoom_fluid2 and 2
            // is zoom_fluid3, which ChangeScene(1) and ChangeScene(2) rely on.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_fluid1")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_fluid2")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "zoom_fluid3")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 6.599576f;
            m_water_sound = m_room.m_CL.LoadSound("Sound/water");
        }

        public override void Clear()
        {
            m_water_sound = null;
            base.Clear();
        }

        public override void Setup()
        {
            base.Setup();

            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_camera_rotation = new Vector2(0.200491f, 5.02878f);

            // Starts disabled so the bulb cannot be clicked until the puzzle is completed; it is
            // the only trigger this class adds, and the handlers address it as m_triggers[0].
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(355, 140, 385, 165), "Lightbulb", Trigger.TRIGGER_TYPE.USE_SMALL);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            if (m_game.m_game_data.GetState("Cabin.Floor1.Room2.PuzzleCompleted") == "1")
            {
                HandlePuzzleCompleted();
            }

            // Checked after the completion flag so that a save with both flags set ends on scene 2
            // with the trigger disabled, not on scene 1.
            if (m_game.m_game_data.GetState("Cabin.Floor1.Room2.LightbulbRemoved") == "1")
            {
                HandleLightbulbRemoved();
            }

        }

        public override void Reset()
        {
            base.Reset();
        }

        private void HandlePuzzleCompleted()
        {
            ChangeScene(1);
            m_triggers[0].m_enabled = true;
        }

        private void HandleLightbulbRemoved()
        {
            // Writing the flag again is harmless when called from Setup, where it is already "1";
            // when called from the pickup event, this write is what persists the removal.
            m_game.m_game_data.SetState("Cabin.Floor1.Room2.LightbulbRemoved", "1");
            ChangeScene(2);
            m_triggers[0].m_enabled = false;

        }

        public override void HandleEvent(String s_event)
        {
            switch (s_event)
            {
                case "Cabin.Floor1.Room2.PuzzleCompleted":
                    HandlePuzzleCompleted();
                    break;

                // "Lightbulb" comes from the cursor trigger and only opens the pickup prompt; the
                // removal itself waits for the "PickupLightbulb" confirmation below.
                case "Lightbulb":
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupLightbulb":
                    HandleLightbulbRemoved();
                    m_game.PlaySound(m_water_sound, 0.1f,0,0.5f);
                    break;

            }

            // Runs for every event, including the ones handled above, so the base View sees them
            // too.
            base.HandleEvent(s_event);
        }

        public override Boolean HandleUseEvent(String s_event)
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
