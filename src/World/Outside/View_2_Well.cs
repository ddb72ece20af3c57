/*
 * Shows a zoomed view of the well that changes once a bucket with a handle is used on it. Before
 * that, clicking anywhere only shows a message. Afterwards, the handle lowers the bucket through
 * View_2_UseWell, and once that view reports back the bucket can be examined. Examining gives a
 * key, then a coin, then reports it empty. Triggers are reached by index, and progress is stored
 * under Outside.View_2_Well and Outside.View_2 keys.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using PELSARACore;
using SGSXML;


namespace Game.World.Outside
{
    class View_2_Well : View
    {
        public View_2_Well(Game game, Area room)
            : base(game, room)
        {
            m_name = "View_2_Well";

            // Scene 0 is the plain well, and scene 1 is the version shown once the bucket is
            // attached.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/brunn_zoom")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "View_2/brunn_zoom2")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
            m_compass_dir = 3.443173f;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            // back trigger
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            // Going back fades out to View_2 and raises Outside.View_2.Enter.
            m_back_trigger.m_event = "Outside.View_2.Enter";
            m_back_trigger.m_camera_rotation = new Vector2(0.129268f, 0.30158f);

            // Trigger 0 covers the whole view rectangle, so any click before the bucket is
            // attached gives the whisper message.
            CursorTrigger c = new CursorTrigger(m_game, Game.VIEW_RECT, "View_2_Well.onWell", Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(c);

            // Trigger 1 is the handle, enabled when the bucket is attached and again after each
            // item is taken or the bucket is found empty.
            c = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/handle", "View_2_Well.onUseWell", Trigger.TRIGGER_TYPE.USE_SMALL);
            c.m_enabled = false;
            m_triggers.Add(c);

            // Trigger 2 is the transition to View_2_UseWell.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("View_2_UseWell"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_triggers.Add(vt);

            // Trigger 3 is the bucket, enabled after View_2_UseWell reports onFinished.
            c = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "View_2/Collision/bucket", "View_2_Well.onBucket", Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            c.m_enabled = false;
            m_triggers.Add(c);

            // Replays the attached bucket on setup, after all four triggers exist.
            if (m_game.m_game_data.GetState("Outside.View_2_Well.Bucket") == "1")
            {
                HandleBucket();
            }
        }
        
        public override void Reset()
        {
            base.Reset();
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = true;
        }

        /// <summary>
        /// Marks the bucket as attached, switches to scene 1 and swaps the whole-view trigger for
        /// the handle trigger.
        /// </summary>
        private void HandleBucket()
        {
            m_game.m_game_data.SetState("Outside.View_2_Well.Bucket", "1");
            ChangeScene(1);
            m_triggers[0].m_enabled = false;
            m_triggers[1].m_enabled = true;
        }

        public override void HandleEvent(String s_event)
        {
            switch (s_event)
            {
                case "View_2_Well.onWell":
                    m_game.m_hud.ShowText("I hear whispers ...", m_use_text_fade);
                    break;
                case "View_2_Well.onUseWell":
                    m_game.m_hud.ShowAsk("", "USE", "CANCEL", "View_2_Well.DoUseWell", "", m_use_text_fade);
                    break;
                case "View_2_Well.DoUseWell":
                    m_game.ActivateTrigger(m_triggers[2]);
                    break;
                case "View_2_Well.onBucket":
                    m_game.m_hud.ShowAsk("", "EXAMINE", "CANCEL", "View_2_Well.ExamineBucket", "", m_use_text_fade);
                    break;
                case "View_2_UseWell.onFinished":
                    m_triggers[1].m_enabled = false;
                    m_triggers[3].m_enabled = true;
                    break;
                case "View_2_Well.ExamineBucket":
                    // Contents come out one per examine in a fixed order. Key01 is offered until
                    // Outside.View_2.Key is "1", then the coin until Outside.View_2.Coin1 is "1",
                    // then the empty message. Each pickup switches back to the handle trigger, so
                    // the bucket must be lowered again before the next item.
                    if (m_game.m_game_data.GetState("Outside.View_2.Key") != "1")
                    {
                        m_game.m_inventory.AskPickup(Inventory.Items.Key01.ID);
                    }
                    else
                    {
                        if (m_game.m_game_data.GetState("Outside.View_2.Coin1") != "1")
                        {
                            m_game.m_inventory.AskPickup("Coin");
                        }
                        else
                        {
                            m_game.m_hud.ShowText("It's empty.", m_use_text_fade);
                            // With the bucket empty, the handle becomes usable again and the
                            // bucket trigger is turned off.
                            m_triggers[1].m_enabled = true;
                            m_triggers[3].m_enabled = false;
                        }
                    }
                    break;
                case "PickupKey01":
                    m_game.m_game_data.SetState("Outside.View_2.Key", "1");
                    m_triggers[1].m_enabled = true;
                    m_triggers[3].m_enabled = false;
                    break;
                case "PickupCoin":
                    // Acts only when this view is the room's current view, so a PickupCoin raised
                    // while another view is showing leaves this coin state alone.
                    if (m_room.m_current_view == this)
                    {
                        m_game.m_game_data.SetState("Outside.View_2.Coin1", "1");
                        m_triggers[1].m_enabled = true;
                        m_triggers[3].m_enabled = false;
                    }
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Bucket":
                    m_game.m_hud.ShowText("The handle is missing ...", m_use_text_fade);
                    return true;
                case "BucketWithHandle":
                    // Consumes the item, tells the game and attaches the bucket, then calls
                    // FadeFromScene(0) so the change is shown from the plain well scene.
                    m_game.m_inventory.RemoveItem(s_event);
                    m_game.HandleEvent("Outside.View_2_Well.Bucket");
                    HandleBucket();
                    FadeFromScene(0);
                    return true;
            }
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
