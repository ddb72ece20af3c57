/*
 * Runs the real game through Driver one frame at a time, each test in its own using block so the
 * game is disposed and its save folder deleted at the end. Tests either go through the start menu
 * or use Enter to jump straight to an area and view. They then hold keys, call triggers and events
 * directly, or poll with Until, and assert on area and view names, game state, hover and animation
 * state. Being in the "Game" collection keeps any two of them from running at once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// New game into the Start area, looking round, the cursor, triggers, views and areas, and the
    /// engine rules they rest on.
    /// </summary>
    [Collection("Game")]
    public class EngineTests
    {
        /// <summary>
        /// Casts the current view to SkyboxView, so it throws if a plain View is current. Y is the
        /// yaw, as ViewTrigger names the camera rotation parts.
        /// </summary>
        static float Yaw(Game game)
        {
            return ((SkyboxView)game.m_area.m_current_view).m_SBS.m_camera.m_rotation.Y;
        }

        [Fact]
        public void NewGamePlaysTheClimbAsksAboutTheTutorialAndShowsTheStartRoom()
        {
            using (Driver d = new Driver())
            {
                d.StartMenu();
                // Press holds Enter for one frame and releases it for one, so the menu sees a
                // single press.
                d.Press(Keys.Enter);
                Assert.Equal("Start", d.m_game.m_area.m_name);
                Assert.Equal("IntroClimb", d.m_game.m_area.m_current_view.m_name);

                // The climb takes a skip once its wait and the first second of the climb are over.
                View climb = d.m_game.m_area.m_current_view;
                // m_timer is private, so Driver.Get reads it by reflection. It drops below zero
                // once the climb accepts a skip.
                Assert.True(d.Until(() => (TimeSpan)Driver.Get(climb, "m_timer") < TimeSpan.Zero, 600));
                d.Press(Keys.A);
                Assert.True(d.Until(() => d.m_game.m_state == Game.GAME_STATE.TUTORIAL, 300));
                Assert.Equal("View_1", d.m_game.m_area.m_current_view.m_name);
                // The empty string is the state while the tutorial question is still open.
                Assert.Equal("", d.m_game.m_game_data.GetState("AskTutorial"));

                // A accepts the tutorial, which is why the tutorial state below starts at
                // MOVE_CURSOR; B in the next test declines it.
                d.Press(Keys.A);
                Assert.True(d.Until(() => d.m_game.m_state == Game.GAME_STATE.SCENE, 60));
                Assert.Equal(Game.TUTORIAL_STATE.MOVE_CURSOR, d.m_game.m_tutorial_state);

                // The first hint is dismissed, then looking round moves the tutorial on.
                d.Until(() => d.m_game.m_hud.IsShowingText(), 60);
                d.Press(Keys.A);
                d.Until(() => !d.m_game.m_hud.IsShowingText(), 60);
                // Five frames of Left are enough turning to count as looking round.
                d.Press(Keys.Left, 5);
                Assert.Equal(Game.TUTORIAL_STATE.WAIT_FOR_PICKUP, d.m_game.m_tutorial_state);
            }
        }

        [Fact]
        public void DecliningTheTutorialLeavesItOff()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Start", "IntroClimb");
                // The state is set after Enter's area change, so the second ChangeArea loads
                // View_1 with it already in place.
                d.m_game.m_game_data.SetState("AskTutorial", "1");
                d.m_game.ChangeArea("Start", "View_1", false);
                Assert.True(d.Until(() => d.m_game.m_state == Game.GAME_STATE.TUTORIAL, 60));
                d.Press(Keys.B);
                Assert.True(d.Until(() => d.m_game.m_state == Game.GAME_STATE.SCENE, 60));
                Assert.Equal(Game.TUTORIAL_STATE.NONE, d.m_game.m_tutorial_state);
                // Thirty quiet frames show that no tutorial hint appears once the tutorial is
                // declined.
                d.Frames(30);
                Assert.False(d.m_game.m_hud.IsShowingText());
            }
        }

        [Fact]
        public void ArrowKeysTurnTheViewAndTheCursorChangesOverTheDoor()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Start", "View_1");
                View view = d.m_game.m_area.m_current_view;
                Assert.Null(d.m_game.m_over_trigger);

                // A quarter turn to the left faces the left door.
                d.Hold(Keys.Left);
                // Until's result is ignored; if the yaw never reaches -π/2 within 200 frames, the
                // hover asserts fail instead.
                d.Until(() => Yaw(d.m_game) <= -MathHelper.PiOver2, 200);
                d.Hold();
                // The frames after letting go give the cursor hover time to catch up with the new
                // heading.
                d.Frames(3);
                // Index 1 is the left door; the next test fires the same trigger.
                Assert.Same(view.m_triggers[1], d.m_game.m_over_trigger);
                Assert.Equal(Cursor.CURSOR_STATE.OVER, d.m_game.m_cursor.m_state);

                // The front door is shut in this state, so facing it again hovers nothing.
                d.Hold(Keys.Right);
                d.Until(() => Yaw(d.m_game) >= 0.0f, 200);
                d.Hold();
                d.Frames(3);
                Assert.Null(d.m_game.m_over_trigger);
                Assert.Equal(Cursor.CURSOR_STATE.IDLE, d.m_game.m_cursor.m_state);
            }
        }

        [Fact]
        public void TheLeftDoorFadesToTheLogoAndOnToOutside()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Start", "View_1");
                // Calling ActivateTrigger directly skips the cursor, and the state switches to
                // ACTIVE_TRIGGER in the same call.
                d.m_game.ActivateTrigger(d.m_game.m_area.m_current_view.m_triggers[1]);
                Assert.Equal(Game.GAME_STATE.ACTIVE_TRIGGER, d.m_game.m_state);
                Assert.True(d.Until(() => d.m_game.m_area.m_current_view.m_name == "Logo", 120));
                // The Logo view plays before Outside loads, hence the much larger frame budget.
                Assert.True(d.Until(() => d.m_game.m_area.m_name == "Outside", 1200));
                Assert.Equal("View_1", d.m_game.m_area.m_current_view.m_name);
            }
        }

        [Fact]
        public void OutsideFogAnimatesAndItsViewsLeadBackAndForth()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                // The loader's content is looked up by its folder path and cast back to the
                // animation it was loaded as.
                TextureAnimation fog = (TextureAnimation)d.m_game.m_area.m_CL.GetContent("World/Outside/View_1/Animations/FrontFog/");
                int frame = fog.m_current_frame;
                Assert.True(d.Until(() => fog.m_current_frame != frame, 240));

                // Facing the front, A takes the path to the well.
                d.Frames(2);
                d.Press(Keys.A);
                d.Frames(1);
                // One frame after A is enough, because an area change lands on the next frame.
                Assert.Equal("Outside.Outside_2", d.m_game.m_area.m_name);
                Assert.Equal("View_2", d.m_game.m_area.m_current_view.m_name);

                d.m_game.HandleEvent("Outside.View_2.onView_1");
                d.Frames(1);
                Assert.Equal("Outside", d.m_game.m_area.m_name);
                // Returning by event puts the camera at a yaw of π, checked to three decimal
                // places.
                Assert.Equal(MathHelper.Pi, Yaw(d.m_game), 3);
            }
        }

        [Fact]
        public void EventsReachEveryViewOfTheArea()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                // The View constructor adds the probe to the area's m_views, so it receives area
                // events without ever being shown.
                ProbeView probe = new ProbeView(d.m_game, d.m_game.m_area);
                d.m_game.HandleEvent("Probe.Event");
                Assert.Contains("Probe.Event", probe.m_log);
            }
        }

        [Fact]
        public void AViewTriggerFadesOnceSendsItsEventBeforeTheViewResetsAndEndsInScene()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                ProbeView probe = new ProbeView(d.m_game, d.m_game.m_area);
                // This trigger is not in any view's m_triggers, so it is only fired by hand.
                ViewTrigger trigger = new ViewTrigger(d.m_game, d.m_game.m_area.m_current_view, probe, ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                trigger.m_event = "Probe.onReset";

                // A repeat while it fades to black is refused.
                d.m_game.ActivateTrigger(trigger);
                // The second call returns early in Activate because the running trigger is this
                // one.
                d.m_game.ActivateTrigger(trigger);
                // At the default speed of 2, each half of the fade takes 0.5 seconds of game time,
                // and Finish then clears m_active_trigger.
                Assert.True(d.Until(() => d.m_game.m_active_trigger == null, 120));
                Assert.Same(probe, d.m_game.m_area.m_current_view);
                // Exactly one event and one reset show that the repeat did not start a second run,
                // and that SwitchView sent the event before SetCurrentView reset the view.
                Assert.Equal(new[] { "Probe.onReset", "Reset" }, probe.m_log.ToArray());
                Assert.Equal(Game.GAME_STATE.SCENE, d.m_game.m_state);

                // A disabled trigger does nothing.
                trigger.m_enabled = false;
                d.m_game.ActivateTrigger(trigger);
                // Game.ActivateTrigger is expected to refuse a trigger whose m_enabled is false.
                Assert.Null(d.m_game.m_active_trigger);
            }
        }

        [Fact]
        public void AnAreaChangeWaitsForTheNextFrameAndClearsTheOldAreaFirst()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                Area old = d.m_game.m_area;
                d.m_game.ChangeArea("Outside.Outside_2", "View_2", false);
                // ChangeArea only queues the change; the old area stays current until the next
                // frame.
                Assert.Same(old, d.m_game.m_area);
                d.Frames(1);
                Assert.Equal("Outside.Outside_2", d.m_game.m_area.m_name);
                // View.Reset writes the view's name to game data, so this shows the new view was
                // entered.
                Assert.Equal("View_2", d.m_game.m_game_data.m_view);
                // The old area's loader is dropped and its view list emptied when it is cleared.
                Assert.Null(old.m_CL);
                Assert.Empty(old.m_views);
            }
        }

        [Fact]
        public void CursorTriggersHitTheirHalfScaleCornersOrTheirMasksOpaquePixels()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                // Left, top, right and bottom in the 640x360 art: (200,100) to (400,300) on screen.
                CursorTrigger rect = new CursorTrigger(d.m_game, new Rectangle(100, 50, 200, 150), "E", Trigger.TRIGGER_TYPE.USE);
                // (200,100) is the top-left corner doubled from the art's (100,50), so it hits.
                d.m_game.m_cursor.m_pos = new Vector2(200, 100);
                Assert.True(rect.Collide());
                d.m_game.m_cursor.m_pos = new Vector2(399, 299);
                Assert.True(rect.Collide());
                // An x of 400 lies on the right edge, which is excluded; (399,299) above is the
                // last pixel that counts.
                d.m_game.m_cursor.m_pos = new Vector2(400, 200);
                Assert.False(rect.Collide());
                d.m_game.m_cursor.m_pos = new Vector2(300, 99);
                Assert.False(rect.Collide());

                CursorTrigger clear = new CursorTrigger(d.m_game, d.m_game.m_area.m_CL, "World/Cabin/Floor1/Room5/LabyrinthPuzzle/collision", "E", Trigger.TRIGGER_TYPE.USE);
                CursorTrigger opaque = new CursorTrigger(d.m_game, d.m_game.m_area.m_CL, "World/Outside/View_2/Collision/handle", "E", Trigger.TRIGGER_TYPE.USE);
                // The cursor is still at (300,99); the first mask is expected to be clear there
                // and the second opaque.
                Assert.False(clear.Collide());
                Assert.True(opaque.Collide());
            }
        }

        [Fact]
        public void AnimationsStopOrTurnAtTheirEnds()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                string folder = "World/Outside/View_1/Animations/FrontFog/";
                TextureAnimation once = new TextureAnimation(d.m_game, d.m_game.m_area.m_CL, folder, 1, false);
                TextureAnimation turn = new TextureAnimation(d.m_game, d.m_game.m_area.m_CL, folder, 1, false);
                foreach (TextureAnimation a in new[] { once, turn })
                {
                    // Nine frames of 640 by 640 at 10 a second mean that each 0.1 second update
                    // moves exactly one frame.
                    a.UseCombinedFrames(640, 640, 9);
                    a.SetFPS(10);
                }
                once.Play(Animation2D.LOOP_TYPE.NO_LOOP);
                turn.Play(Animation2D.LOOP_TYPE.PING_PONG);
                for (int i = 0; i < 11; i++)
                {
                    foreach (TextureAnimation a in new[] { once, turn })
                    {
                        a.Update(TimeSpan.FromSeconds(0.1));
                    }
                }
                // After 11 steps, NO_LOOP has stopped on its last frame, 8, counting from 0.
                Assert.Equal(Animation2D.ANIM_STATE.ANIM_STATE_STOPPED, once.m_state);
                Assert.Equal(8, once.m_current_frame);
                Assert.Equal(Animation2D.ANIM_STATE.ANIM_STATE_PLAYING, turn.m_state);
                // PING_PONG reaches frame 8 after eight steps and then turns back, so after 11
                // steps it sits between 4 and 8 and is still playing.
                Assert.True(turn.m_current_frame > 4 && turn.m_current_frame < 8);

                // 25 frames at 25 a second: still fading at half a second, done after one.
                AlphaAnimation fade = new AlphaAnimation(d.m_game, 25, true, d.m_game.m_fade_texture);
                fade.Play();
                fade.Update(TimeSpan.FromSeconds(0.5));
                Assert.Equal(Animation2D.ANIM_STATE.ANIM_STATE_PLAYING, fade.m_state);
                // The updates add up to 1.1 seconds, past the one second that 25 frames at 25 a
                // second last.
                fade.Update(TimeSpan.FromSeconds(0.6));
                Assert.Equal(Animation2D.ANIM_STATE.ANIM_STATE_STOPPED, fade.m_state);
            }
        }
    }
}
