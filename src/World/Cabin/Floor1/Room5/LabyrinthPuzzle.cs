/*
 * Runs a flashlight maze: the player steers a light with the cursor from a fixed start, leaving a
 * dark red trail, and touching a wall fails the attempt. Draw uses three passes: a light-mask
 * sprite sets the stencil to 1 around the cursor, the lit background and trail are drawn only
 * there, and a glow sprite goes on top. Reaching the coin or ring spot writes a game-state flag,
 * raises an event and fades to Left_zoom. A wall hit vibrates the pad for half a second and fades
 * back to View_1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Cabin.Floor1.Room5
{
    class LabyrinthPuzzle : View
    {
        enum STATE
        {
            WAIT_START,
            PLAYING,
            FAILED,
            COMPLETED
        };

        /// <summary>
        /// True while the item can still be dropped. Setup clears each flag whose saved state is
        /// already non-empty, so each drop happens only once per save.
        /// </summary>
        bool m_drop_coin = true, m_drop_ring = true;

        SoundEffect m_drop_sound, m_failed_sound;
        Texture2D m_failed_effect;
       
        STATE m_state;

        Texture2D m_bkg_light, m_light_mask, m_light_effect;

        /// <summary>
        /// Trail texture at half the view resolution; m_path_pixels is its copy in memory, changed
        /// each frame and uploaded whole.
        /// </summary>
        Texture2D m_path;
        Color[] m_path_pixels;

        Texture2D m_collision;
        /// <summary>
        /// Wall mask read once into memory, where a pixel with non-zero alpha is a wall. Lookups
        /// use m_path.Width, so this texture has to be the same size as the path texture.
        /// </summary>
        Color[] m_collision_pixels;

        AlphaTestEffect m_effect;
        BlendState m_BS_mask;
        DepthStencilState m_DS_render_mask, m_DS_use_mask;

        float m_failed_timer;

        /// <summary>
        /// Light position in screen pixels, kept between frames; the onReset event sets it to the
        /// start at (600, 340).
        /// </summary>
        Vector2 m_pos;

        public LabyrinthPuzzle(Game game, Area room)
            : base(game, room)
        {
            // General Stuff
            m_name = "LabyrinthPuzzle";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "LabyrinthPuzzle/Bkg_dark")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.CANCEL;
            m_compass_dir = -MathHelper.PiOver2;

            // Load Textures & Sound Effects
            m_drop_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/drop");
            m_failed_sound = m_room.m_CL.LoadSound("Sound/scare");
            m_failed_effect = m_room.m_CL.LoadTexture(m_room.m_content_path + "LabyrinthPuzzle/filter1");
            m_bkg_light = m_room.m_CL.LoadTexture(m_room.m_content_path + "LabyrinthPuzzle/Bkg_light");
            m_light_mask = m_room.m_CL.LoadTexture(m_room.m_content_path + "LabyrinthPuzzle/light_mask");
            m_light_effect = m_room.m_CL.LoadTexture(m_room.m_content_path + "LabyrinthPuzzle/light_effect");
            m_path = new Texture2D(m_game.GraphicsDevice, Game.VIEW_RECT.Width / 2, Game.VIEW_RECT.Height / 2);
            m_path_pixels = new Color[m_path.Width * m_path.Height];
            // Whatever the new texture holds is replaced: every pixel is made transparent and the
            // whole array is written back.
            m_path.GetData<Color>(m_path_pixels);

            int xy;
            for (xy = 0; xy < m_path_pixels.Length; xy++)
                m_path_pixels[xy] = Color.Transparent;

            m_path.SetData<Color>(m_path_pixels);

            m_collision = m_room.m_CL.LoadTexture(m_room.m_content_path + "LabyrinthPuzzle/collision");
            m_collision_pixels = new Color[m_collision.Width * m_collision.Height];
            m_collision.GetData<Color>(m_collision_pixels);

            // With a custom effect, SpriteBatch takes its projection from that effect, so it is
            // given this pixel-space projection: x runs from 0 to the width, y from 0 to the
            // height pointing down, and everything is shifted half a pixel so texels line up with
            // screen pixels.
            Matrix orthographicProjection = Matrix.CreateOrthographicOffCenter(0, m_game.GraphicsDevice.Viewport.Width,
                                                  m_game.GraphicsDevice.Viewport.Height, 0, 0, 1);

            Matrix halfPixelOffset = Matrix.CreateTranslation(-0.5f, -0.5f, 0);
            m_effect = new AlphaTestEffect(m_game.GraphicsDevice);
            m_effect.World = Matrix.Identity;
            m_effect.View = Matrix.Identity;
            m_effect.Projection = halfPixelOffset * orthographicProjection;
            m_effect.VertexColorEnabled = true;
            // The alpha test discards mask pixels whose alpha is 0, so only the visible part of
            // the light mask marks the stencil.
            m_effect.AlphaFunction = CompareFunction.Greater;
            m_effect.ReferenceAlpha = 0;

            // Mask pass: every pixel that gets drawn sets the stencil to 1.
            m_DS_render_mask = new DepthStencilState();
            m_DS_render_mask.StencilEnable = true;
            m_DS_render_mask.StencilFunction = CompareFunction.Always;
            m_DS_render_mask.StencilPass = StencilOperation.Replace;
            m_DS_render_mask.ReferenceStencil = 1;

            m_BS_mask = new BlendState();
            // No colour channels are written, so the mask pass changes only the stencil.
            m_BS_mask.ColorWriteChannels = ColorWriteChannels.None;

            // Lit pass: pixels are drawn only where the stencil equals 1, which is inside the
            // light.
            m_DS_use_mask = new DepthStencilState();
            m_DS_use_mask.StencilEnable = true;
            m_DS_use_mask.StencilFunction = CompareFunction.Equal;
            m_DS_use_mask.StencilPass = StencilOperation.Keep;
            m_DS_use_mask.ReferenceStencil = 1;
        }

        public override void Clear()
        {
            m_failed_effect = null;
            m_drop_sound = null;
            m_failed_sound = null;

            // The path texture, collision texture, effect and render states are disposed; the
            // other textures and the sounds are only set to null.
            Array.Clear(m_path_pixels, 0, m_path_pixels.Length);
            m_path_pixels = null;
            if (m_path != null)
            {
                m_path.Dispose();
                m_path = null;
            }

            Array.Clear(m_collision_pixels, 0, m_collision_pixels.Length);
            m_collision_pixels = null;
            if (m_collision != null)
            {
                m_collision.Dispose();
                m_collision = null;
            }

            if (m_effect != null)
            {
                m_effect.Dispose();
                m_effect = null;
            }

            if (m_BS_mask != null)
            {
                m_BS_mask.Dispose();
                m_BS_mask = null;
            }

            if (m_DS_render_mask != null)
            {
                m_DS_render_mask.Dispose();
                m_DS_render_mask = null;
            }

            if (m_DS_use_mask != null)
            {
                m_DS_use_mask.Dispose();
                m_DS_use_mask = null;
            }

            m_bkg_light = null;
            m_light_mask = null;
            m_light_effect = null;
            
            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_fade_to_black_speed = 1.0f;

            ViewTrigger T = new ViewTrigger(m_game, this, m_room.GetView("Left_zoom"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            T.m_fade_to_black_speed = 1.0f;
            m_triggers.Add(T);

            if (m_game.m_game_data.GetState("Cabin.Floor1.Room5.Left_zoom.Coin") != "")
                m_drop_coin = false;

            if (m_game.m_game_data.GetState("Cabin.Floor1.Room5.Left_zoom.Ring") != "")
                m_drop_ring = false;
        }

        public override void Reset()
        {
            base.Reset();

            m_game.m_update_cursor = true;
            m_game.m_show_cursor = true;
            m_game.m_inventory_enabled = false;
            m_game.m_cursor.m_visible = false;
            m_game.m_cursor.m_custom_speed = 1.0f;
            m_game.m_cursor.m_force_speed = true;
            m_game.m_cursor.m_use_crosshair = false;
            // Entering the view starts play at once from m_pos, with a hidden cursor moving at a
            // fixed speed of 1.0; Front_zoom.Reset restores the normal cursor settings.
            m_game.m_cursor.m_pos = m_pos;
            m_state = STATE.PLAYING;
        }

        public override void HandleEvent(string s_event)
        {
            int xy;

            switch (s_event)
            {
                case "Room5.LabyrinthPuzzle.onReset":
                    m_pos.X = 600;
                    m_pos.Y = 340;
                    // WAIT_START keeps the cursor pinned to the start spot, and Reset is what
                    // switches to PLAYING. The trail is cleared so each attempt starts fresh.
                    m_state = STATE.WAIT_START;
                    for (xy = 0; xy < m_path_pixels.Length; xy++)
                        m_path_pixels[xy] = Color.Transparent;

                    m_path.SetData<Color>(m_path_pixels);
                    break;
            }
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Pixel lookups throw when the computed index falls outside the arrays; the catch
            // prints the message, and the rest of that frame's update is skipped.
            try
            {
                switch (m_state)
                {
                    case STATE.WAIT_START:
                        m_game.m_cursor.m_pos = m_pos;

                        break;

                    case STATE.PLAYING:
                        m_pos = m_game.m_cursor.m_pos;

                        // Cursor pixels map onto the half-size trail grid: cursor (600, 340)
                        // becomes cell (300, 170), which is array index 300 + 170 × m_path.Width.
                        Point P = new Point((int)m_game.m_cursor.m_pos.X / 2, (int)m_game.m_cursor.m_pos.Y / 2);                      
                        m_path_pixels[P.X + P.Y * m_path.Width] = new Color(96, 0, 0, 255);
                        // The GPU texture has to be updated for Draw to show the new trail pixel.
                        m_path.SetData<Color>(m_path_pixels);
                      
                        // This check runs after the trail pixel is painted, so the spot where the
                        // light hit still shows in red. Cursor updates stop so the light stays
                        // where it hit.
                        if (m_collision_pixels[P.X + P.Y * m_path.Width].A != 0)
                        {
                            m_game.PlaySound(m_failed_sound);
                            m_state = STATE.FAILED;
                            m_game.m_update_cursor = false;
                            m_failed_timer = 0.5f;
                        }

                        // Coin spot: cells 195–205 by 165–175, which is roughly cursor 390–410 by
                        // 330–350. Switching back to WAIT_START stops the trail before the fade to
                        // Left_zoom.
                        if (m_drop_coin && P.X >= 195 && P.X <= 205 && P.Y >= 165 && P.Y <= 175)
                        {
                            m_drop_coin = false;

                            m_game.m_game_data.SetState("Cabin.Floor1.Room5.Left_zoom.Coin", "1");

                            m_game.HandleEvent("Room5.DropCoin");
                            m_state = STATE.WAIT_START;
                            m_game.PlaySound(m_drop_sound, 0.5f, -1, 0.5f);
                            m_game.ActivateTrigger(m_triggers[0]);
                        }

                        // Ring spot: cells 75–85 by 285–295. This case also sets a second state
                        // flag under Cabin.Floor2.Hallway and freezes the cursor, and like the
                        // coin case it leaves the state at WAIT_START.
                        if (m_drop_ring && P.X >= 75 && P.X <= 85 && P.Y >= 285 && P.Y <= 295)
                        {
                            m_drop_ring = false;

                            m_game.m_game_data.SetState("Cabin.Floor1.Room5.Left_zoom.Ring", "1");
                            m_game.m_game_data.SetState("Cabin.Floor2.Hallway.ShowLisey", "1");

                            m_state = STATE.COMPLETED;
                            m_game.m_update_cursor = false;

                            m_game.HandleEvent("Room5.DropRing");
                            m_state = STATE.WAIT_START;
                            m_game.PlaySound(m_drop_sound, 0.5f, -1, 0.0f);

                            m_game.ActivateTrigger(m_triggers[0]);
                        }
                        break;

                    case STATE.FAILED:
                        // The pad vibrates at full strength for half a second, then vibration
                        // stops and the back trigger fades to View_1.
                        m_failed_timer -= (float)elapsed.TotalSeconds;
                        if (m_failed_timer <= 0)
                        {
                            GamePad.SetVibration(Game.PLAYER_INDEX, 0, 0);
                            m_game.ActivateTrigger(m_back_trigger);
                        }
                        else
                            GamePad.SetVibration(Game.PLAYER_INDEX, 1, 1);

                        break;

                    case STATE.COMPLETED:

                        break;
                }
            }
            catch (Exception E)
            {
                Console.WriteLine("LabyrinthPuzzle.Update: " + E.Message);
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            SB.Begin(SpriteSortMode.Deferred, m_BS_mask, SamplerState.LinearWrap, m_DS_render_mask, RasterizerState.CullNone, m_effect);
            
            // The mask is centred on the cursor by using its half-size origin.
            SB.Draw(m_light_mask, m_game.m_cursor.m_pos, null, Color.White, 0, new Vector2(m_light_mask.Width / 2, m_light_mask.Height / 2),1, SpriteEffects.None, 0);
               
            SB.End();

            // Drawing with the stencil limits it: the lit background at 85% and the trail at 75%
            // appear only under the light.
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearWrap, m_DS_use_mask, RasterizerState.CullNone);

            SB.Draw(m_bkg_light, Game.VIEW_RECT, null, Color.White * 0.85f);
            SB.Draw(m_path, Game.VIEW_RECT, Color.White *0.75f);

            SB.End();

            SB.Begin();
            // The glow uses the default states, so the stencil doesn't limit it; it is centred on
            // the cursor.
            SB.Draw(m_light_effect, m_game.m_cursor.m_pos, null, Color.Gray * 1, 0, new Vector2(m_light_effect.Width / 2, m_light_effect.Height / 2), 1, SpriteEffects.None, 0);

            SB.End();

            // While failed, a filter overlay at 10% opacity covers the view until the fade.
            if (m_state == STATE.FAILED)
            {
                SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                SB.Draw(m_failed_effect, Game.VIEW_RECT, Color.White * 0.1f);

                SB.End();
            }
        }
    }
}
