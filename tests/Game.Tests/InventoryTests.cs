/*
 * Exercises the inventory end to end through a Driver that enters a view, presses keys and waits
 * on conditions with Until. Each test builds its own Driver in a using block, so it is disposed
 * when the test ends. The "Game" collection attribute makes xUnit run these tests one after
 * another with other tests in that collection, never in parallel. Tests that depend on a tutorial
 * step set it first with Tutorial. Results are read straight from game fields, the game data store
 * and a ProbeView's event log.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Picking up, examining, combining, using and reading items through the inventory.
    /// </summary>
    [Collection("Game")]
    public class InventoryTests
    {
        /// <summary>
        /// Reads the game's inventory manager afresh on each call, so asserts always see the
        /// current instance.
        /// </summary>
        static Inventory.InventoryManager Inv(Driver d)
        {
            return d.m_game.m_inventory;
        }

        /// <summary>
        /// Puts the tutorial at a step and dismisses the step's hint.
        /// </summary>
        static void Tutorial(Driver d, Game.TUTORIAL_STATE state)
        {
            d.m_game.m_tutorial_state = state;
            // Waits until the HUD shows text, with 10 as the limit passed to Until, before
            // pressing A, so the dismissing press reaches the hint.
            d.Until(() => d.m_game.m_hud.IsShowingText(), 10);
            d.Press(Keys.A);
        }

        [Fact]
        public void APickupSendsItsEventOnlyWhenAcceptedAndClosingIsAlwaysSent()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                // The probe on the current area records event names in m_log, where both the
                // item's pickup event and the game's closing event are checked.
                ProbeView probe = new ProbeView(d.m_game, d.m_game.m_area);
                Tutorial(d, Game.TUTORIAL_STATE.WAIT_FOR_PICKUP);

                Inv(d).AskPickup("Stick");
                // B declines the offer: the stick is not added and its event is not logged, but
                // onCloseInventory still is, and the tutorial stays at WAIT_FOR_PICKUP.
                d.Press(Keys.B);
                Assert.False(Inv(d).FindItem("Stick"));
                Assert.DoesNotContain("PickupStick", probe.m_log);
                Assert.Contains("Game.onCloseInventory", probe.m_log);
                Assert.Equal(Game.TUTORIAL_STATE.WAIT_FOR_PICKUP, d.m_game.m_tutorial_state);

                Inv(d).AskPickup("Stick");
                // A accepts, which logs PickupStick and moves the tutorial on from WAIT_FOR_PICKUP
                // to INVENTORY.
                d.Press(Keys.A);
                Assert.True(Inv(d).FindItem("Stick"));
                Assert.Contains("PickupStick", probe.m_log);
                Assert.Equal(Game.TUTORIAL_STATE.INVENTORY, d.m_game.m_tutorial_state);

                Inv(d).RemoveItem("Stick");
                Assert.False(Inv(d).FindItem("Stick"));
            }
        }

        [Fact]
        public void TheInventoryOpensExaminesAndClosesFromTheKeyboard()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                Tutorial(d, Game.TUTORIAL_STATE.INVENTORY);
                Inv(d).AddItem("Plank");
                d.Press(Keys.I);
                Assert.Equal(Inventory.INVENTORY_STATE.OPEN, Inv(d).m_state);
                // Opening the inventory turns game input off; closing it turns input back on.
                Assert.False(d.m_game.m_input_enabled);

                // Down then A examines the Plank; each later B steps back one state, from EXAMINE
                // to OPEN and then to IDLE.
                d.Press(Keys.Down);
                d.Press(Keys.A);
                Assert.Equal(Inventory.INVENTORY_STATE.EXAMINE, Inv(d).m_state);
                d.Press(Keys.Left, 10);
                d.Press(Keys.B);
                Assert.Equal(Inventory.INVENTORY_STATE.OPEN, Inv(d).m_state);
                d.Press(Keys.B);
                Assert.Equal(Inventory.INVENTORY_STATE.IDLE, Inv(d).m_state);
                Assert.True(d.m_game.m_input_enabled);
                // Closing the inventory ends the INVENTORY tutorial step, leaving NONE.
                Assert.Equal(Game.TUTORIAL_STATE.NONE, d.m_game.m_tutorial_state);
                // B closed the inventory only: the view stays.
                Assert.Equal("View_1", d.m_game.m_area.m_current_view.m_name);

                // Switched off by the view, it stays shut.
                d.m_game.m_inventory_enabled = false;
                d.Press(Keys.I);
                Assert.Equal(Inventory.INVENTORY_STATE.IDLE, Inv(d).m_state);
            }
        }

        [Fact]
        public void TheCompassOnceFoundIsShownWithItsKey()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                // Before the compass is held, C leaves it hidden.
                d.Press(Keys.C);
                Assert.False(d.m_game.m_hud.m_show_compass);

                // With Game.Tutorial set to "1", picking up the compass is expected to reach
                // WAIT_FOR_COMPASS; the hint is dismissed with A, and the test waits up to 60 for
                // the text to clear before C toggles the compass.
                d.m_game.m_game_data.SetState("Game.Tutorial", "1");
                Inv(d).AskPickup("Compass");
                d.Press(Keys.A);
                Assert.Equal(Game.TUTORIAL_STATE.WAIT_FOR_COMPASS, d.m_game.m_tutorial_state);
                d.Until(() => d.m_game.m_hud.IsShowingText(), 10);
                d.Press(Keys.A);
                d.Until(() => !d.m_game.m_hud.IsShowingText(), 60);
                d.Press(Keys.C);
                Assert.True(d.m_game.m_hud.m_show_compass);
                Assert.Equal(Game.TUTORIAL_STATE.NONE, d.m_game.m_tutorial_state);
                d.Press(Keys.C);
                Assert.False(d.m_game.m_hud.m_show_compass);
            }
        }

        [Fact]
        public void ADiaryPageIsKeptInTheDiaryAndRead()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                Inv(d).AskPickup("DiaryPage01");
                d.Press(Keys.A);
                // Picking up a page records "1" under its name in game data and puts a Diary in
                // the inventory, while the page stays reachable by name through GetItem.
                Assert.Equal("1", d.m_game.m_game_data.GetState("DiaryPage01"));
                Assert.True(Inv(d).FindItem("Diary"));
                Assert.NotNull(Inv(d).GetItem("DiaryPage01"));

                d.Press(Keys.I);
                // Down then A examines the selected entry, which is expected to set ReadDiaryPage1
                // in game data.
                d.Press(Keys.Down);
                d.Press(Keys.A);
                Assert.Equal(Inventory.INVENTORY_STATE.EXAMINE, Inv(d).m_state);
                Assert.Equal("1", d.m_game.m_game_data.GetState("ReadDiaryPage1"));
            }
        }

        [Fact]
        public void TheFourthHandcuffsUnlockTheirExtras()
        {
            using (Driver d = new Driver())
            {
                d.Enter("Outside", "View_1");
                // Each pass picks up another pair. The stored count reaches "4", extras2 stays
                // locked through the first three passes, and after the fourth it is unlocked and
                // HUD text appears within the limit of 60.
                for (int i = 0; i < 4; i++)
                {
                    Assert.False(d.m_game.m_game_settings.m_extras2_unlocked);
                    Inv(d).AskPickup("Handcuffs");
                    d.Press(Keys.A);
                }
                Assert.Equal("4", d.m_game.m_game_data.GetState("Handcuffs"));
                Assert.True(d.m_game.m_game_settings.m_extras2_unlocked);
                Assert.True(d.Until(() => d.m_game.m_hud.IsShowingText(), 60));
            }
        }
    }
}
