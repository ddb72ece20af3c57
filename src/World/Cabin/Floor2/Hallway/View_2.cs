/*
 * A hallway skybox view with a collectible note, a hole that leads into a balance sequence, an
 * open left door and a right door that needs a key. Setup adds its triggers in a fixed order that
 * later code indexes directly: 0 is the note, 1 the hole, 2 the left door, 3 the right door and 4
 * the view trigger into BalanceSequence. Clicks arrive as event strings in HandleEvent, and key
 * use arrives in HandleUseEvent. Door and note progress persist through game-data state keys,
 * which Setup and HandleEvent read back.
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

namespace Game.World.Cabin.Floor2.Hallway
{
    class View_2 : SkyboxView
    {
        SoundEffect m_lock_sound;

        /// <summary>
        /// Handle returned by AddBackLayerImage for the note overlay; it stays -1 until the
        /// constructor fills it, and is later passed to RemoveBackLayerImage.
        /// </summary>
        private int m_note_id=-1;

        public View_2(Game game,Area room)
            :base(game,room, 1280)
        {
            m_name = "View_2";

            m_SBS.SetFrontTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/front"));
            m_SBS.SetBackTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/back"));
            // The note is a separate layer over the back face at 1072,1152, sized 208x128, so it
            // can be removed without touching the back texture.
            m_note_id=m_SBS.AddBackLayerImage(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/back_note"), new Rectangle(1072, 1152, 208, 128));
            m_SBS.SetLeftTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/left"));
            m_SBS.SetRightTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/right"));
            m_SBS.SetUpTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/up"));
            m_SBS.SetDownTexture(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/down"));
            m_scenes.Add(m_SBS);
            m_SBS.SetNorthDir(SkyBoxScene.SKYBOX_SIDE.RIGHT);

            m_lock_sound = m_room.m_CL.LoadSound("Sound/door_lock_opens");
        }

        public override void Clear()
        {
            m_lock_sound = null;
            base.Clear();
        }

        public override void Setup()
        {
            // Each skybox trigger is registered both with its face, which hit-tests against the
            // collision image, and in m_triggers, which the handlers index by position.
            SkyBoxCursorTrigger trigger=new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path+"View_2/Collision/back_note", "DiaryPage07", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_SBS.AddBackTrigger(trigger);
            m_triggers.Add(trigger);

            trigger=new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path+"View_2/Collision/back_hole", "Floor2.Hallway.View_2.AskBalance", Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddBackTrigger(trigger);
            m_triggers.Add(trigger);

            trigger=new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path+"View_2/Collision/left", "Floor2.Hallway.View_2.onLeftDoor", Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddLeftTrigger(trigger);
            m_triggers.Add(trigger);

            trigger=new SkyBoxCursorTrigger(m_game, m_room.m_CL, m_room.m_content_path+"View_2/Collision/right", "Floor2.Hallway.View_2.onRightDoor", Trigger.TRIGGER_TYPE.USE);
            m_SBS.AddRightTrigger(trigger);
            m_triggers.Add(trigger);

            // Not attached to any face, so it is reached only through ActivateTrigger in the
            // onBalance case.
            ViewTrigger viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("BalanceSequence"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            viewtrigger.m_event="Hallway.View_2.onBalance";
            viewtrigger.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(viewtrigger);

            // A state of "0" means the note was already picked up; any other value, including an
            // unset key, leaves it visible.
            if (m_game.m_game_data.GetState("Cabin.Floor2.Hallway.View_2.Note")=="0")
            {
                HandleNoteRemoved();
            }
        }

        public override void Reset()
        {
            base.Reset();
            // Turns the cursor, its updates and the inventory back on at every reset, so the view
            // does not depend on what the previous view left switched off.
            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
        }

        private void HandleNoteRemoved()
        {
            m_game.m_game_data.SetState("Cabin.Floor2.Hallway.View_2.Note","0");
            m_SBS.RemoveBackLayerImage(m_note_id);
            m_triggers[0].m_enabled = false;
        }

        public override void HandleEvent(String s_event)
        {
            switch (s_event)
            {
                case "Floor2.Hallway.View_2.AskBalance":
                    // Opens a BALANCE/CANCEL prompt and passes the onBalance case below as its
                    // event, so the sequence starts only through that prompt.
                    m_game.m_hud.ShowAsk("","BALANCE","CANCEL","Floor2.Hallway.View_2.onBalance", "",m_use_text_fade);
                    break;

                case "Floor2.Hallway.View_2.onBalance":
                    m_game.ActivateTrigger(m_triggers[4]);
                    break;

                case "Floor2.Hallway.View_2.onLeftDoor":
                    m_game.ChangeArea("Cabin.Floor2.Babyroom", "View_1");
                    break;

                case "Floor2.Hallway.View_2.onRightDoor":
                                        
                    // Any value other than "1", including an unset key, counts as locked; the
                    // break keeps the player in this view.
                    if (m_game.m_game_data.GetState("Cabin.Floor2.Hallway.View_2.RightDoorUnlocked")!="1")
                    {
                        m_game.m_hud.ShowText("It's locked.", false);
                        break;
                    }
                    m_game.FadeOutMusic();
                    m_game.ChangeArea("Cabin.Floor2.Artroom", "View_1");
                    break;

                case "DiaryPage07":
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                // pickup ok
                case "PickupDiaryPage07":
                    // Updates this view first, then passes the note event on to the game's own
                    // handler.
                    HandleNoteRemoved();
                    m_game.HandleEvent("Cabin.Floor2.Hallway.View_2.Note");
                    break;

                

            }

            base.HandleEvent(s_event);
        }

        public override Boolean HandleUseEvent(String s_event)
        {

            switch (s_event)
            {
                case "Key02":

                    // Key02 only counts when used over the right door trigger at index 3; anywhere
                    // else it falls through to the base handler.
                    if (m_game.m_over_trigger==m_triggers[3])
                    {
                        m_game.m_game_data.SetState("Cabin.Floor2.Hallway.View_2.RightDoorUnlocked","1");
                        m_game.PlaySound(m_lock_sound);
                        m_game.m_inventory.RemoveItem(s_event);
                        m_game.onCursorOut();
                        // Returning true marks the use as handled and skips the base handler; the
                        // key has been removed from the inventory, so it cannot be used again.
                        return true;
                    }
                    break;
            }

            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);


            // Cleared every frame after base.Update, so no controller rumble continues while this
            // view is active.
            GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }

    }
}
