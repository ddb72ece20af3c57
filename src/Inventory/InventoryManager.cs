/*
 * The player's inventory. It offers items for pickup (the item is shown and the player answers
 * PICK UP or CANCEL), keeps what was taken, and has its own screen, opened with Y (or I): left and
 * right choose an item, up and down choose USE, EXAMINE or COMBINE, A (or Enter) does it, B closes.
 * USE closes the screen and the item follows the cursor until A uses it on the current view or B
 * cancels. Diary pages are not items of their own: a taken page sets its "DiaryPageNN" state and
 * the Diary item reads them. Coins and handcuffs are one item each, counted in the game data.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.Inventory
{
    /// <summary>
    /// Only one state is active at a time; Update reads the buttons for that state alone and Draw
    /// draws only for it, with COMBINE sharing OPEN's screen.
    /// </summary>
    public enum INVENTORY_STATE
    {
        IDLE = 0,
        ASK_PICKUP,
        OPEN,
        EXAMINE,
        COMBINE,
        USE,
    }

    /// <summary>
    /// One manager serves the game, and its Update and Draw run each frame. Update reads and sets
    /// the Game's shared button latches, and the rest of the game hears from it through
    /// HandleEvent, with "Pickup" plus the id and with "Game.onCloseInventory".
    /// </summary>
    public class InventoryManager
    {
        /// <summary>
        /// The order matters: the values index the action names in DrawScreen, and up and down step
        /// through them with wrap-around.
        /// </summary>
        public enum INVENTORY_SELECTION
        {
            USE = 0,
            EXAMINE,
            COMBINE,
        }

        /// <summary>
        /// Totals shown in the count names; Take unlocks the extras when a count reaches them.
        /// </summary>
        public const int COINS = 10;
        public const int HANDCUFFS = 4;

        public INVENTORY_STATE m_state = INVENTORY_STATE.IDLE;
        public INVENTORY_SELECTION m_selection = INVENTORY_SELECTION.USE;
        public Texture2D m_LS;
        public Texture2D m_a_button;
        public Texture2D m_x_button;
        public Texture2D m_y_button;
        protected Texture2D m_b_button;
        protected Texture2D m_fade;
        protected Texture2D m_bkg;
        protected Game m_game;
        /// <summary>
        /// Items are created through CreateItem with this manager, so Clear can unload all their
        /// content with one Unload.
        /// </summary>
        protected ContentManager m_CM;

        protected List<Item> m_items = new List<Item>();
        /// <summary>
        /// Diary pages taken, for the Diary to show; made on demand from the "DiaryPageNN" states.
        /// </summary>
        protected List<Item> m_pages = new List<Item>();
        /// <summary>
        /// Items made only to lend their examine model (GunLoaded shows the Gun's).
        /// </summary>
        protected Dictionary<string, Item> m_model_items = new Dictionary<string, Item>();

        /// <summary>
        /// Index into m_items; RemoveItem and Open keep it inside the list, and it is 0 when the
        /// list is empty.
        /// </summary>
        protected int m_current = 0;
        /// <summary>
        /// Index of the first item of a pair being combined, or -1 otherwise; DrawScreen marks it
        /// red.
        /// </summary>
        protected int m_combine_first = -1;
        /// <summary>
        /// Owned here until the pickup is answered: if taken it joins the lists, if declined it is
        /// cleared.
        /// </summary>
        protected Item m_ask_item;
        protected Item m_examine_item;
        protected Item m_use_item;
        /// <summary>
        /// Made on first use at the view's size and disposed in Clear.
        /// </summary>
        protected RenderTarget2D m_examine_RT;
        protected float m_rot_x = 0.0f;
        protected float m_rot_y = 0.0f;
        /// <summary>
        /// Fades the inventory in at 4 a second. Open and AskPickup set it to 0, but moving between
        /// the screen and examine doesn't.
        /// </summary>
        protected float m_alpha = 0.0f;
        protected string m_message = "";
        /// <summary>
        /// An unlock message waiting for the HUD to be free; a later unlock replaces one not yet
        /// shown.
        /// </summary>
        protected string m_pending_text = null;
        /// <summary>
        /// Set only by Open, so a pickup question alone doesn't count as opening the inventory for
        /// the tutorial.
        /// </summary>
        protected bool m_opened = false;
        protected bool m_paused = false;

        /// <summary>
        /// Guards against saving twice: a second save would store the already-disabled flags, and
        /// RestoreFlags would then leave the view without input.
        /// </summary>
        protected bool m_flags_saved = false;
        protected bool m_saved_input_enabled;
        protected bool m_saved_update_cursor;
        protected bool m_saved_show_cursor;

        public InventoryManager(Game game)
        {
            m_game = game;
            // A separate ContentManager on the game's services and root directory, so unloading it
            // leaves the game's own content loaded.
            m_CM = new ContentManager(m_game.Services, m_game.Content.RootDirectory);
            m_LS = m_game.m_CL.LoadTexture("HUD/LS");
            m_a_button = m_game.m_CL.LoadTexture("HUD/a_button");
            m_b_button = m_game.m_CL.LoadTexture("HUD/b_button");
            m_x_button = m_game.m_CL.LoadTexture("HUD/x_button");
            m_y_button = m_game.m_CL.LoadTexture("HUD/y_button");
            m_bkg = m_game.m_CL.LoadTexture("Inventory/rost");
            m_fade = m_game.m_fade_texture;
        }

        /// <summary>
        /// Drops every item and the content they were loaded with. Called when the game ends.
        /// </summary>
        public void Clear()
        {
            foreach (Item item in m_items)
            {
                item.Clear();
            }
            foreach (Item item in m_pages)
            {
                item.Clear();
            }
            foreach (Item item in m_model_items.Values)
            {
                item.Clear();
            }
            // The question's item is in no list, so it is cleared on its own.
            if (m_ask_item != null)
            {
                m_ask_item.Clear();
            }
            m_items.Clear();
            m_pages.Clear();
            m_model_items.Clear();
            m_ask_item = null;
            m_examine_item = null;
            m_use_item = null;
            m_state = INVENTORY_STATE.IDLE;
            m_flags_saved = false;

            if (m_examine_RT != null)
            {
                m_examine_RT.Dispose();
                m_examine_RT = null;
            }
            // Unloaded last, after every item that used this content has been cleared.
            m_CM.Unload();
        }

        #region Items

        /// <summary>
        /// Makes the item with the given id, or null for an id no item class has.
        /// </summary>
        protected Item CreateItem(string id)
        {
            // Each id is matched against an item class's ID constant; an item class missing here
            // can't be picked up, loaded, made by combining or lend its model.
            switch (id)
            {
                case Items.Bucket.ID: return new Items.Bucket(m_game, m_CM);
                case Items.BucketHandle.ID: return new Items.BucketHandle(m_game, m_CM);
                case Items.BucketWithHandle.ID: return new Items.BucketWithHandle(m_game, m_CM);
                case Items.Bullet.ID: return new Items.Bullet(m_game, m_CM);
                case Items.Coin.ID: return new Items.Coin(m_game, m_CM);
                case Items.Compass.ID: return new Items.Compass(m_game, m_CM);
                case Items.Cross.ID: return new Items.Cross(m_game, m_CM);
                case Items.Diary.ID: return new Items.Diary(m_game, m_CM);
                case Items.DiaryPage01.ID: return new Items.DiaryPage01(m_game, m_CM);
                case Items.DiaryPage02.ID: return new Items.DiaryPage02(m_game, m_CM);
                case Items.DiaryPage03.ID: return new Items.DiaryPage03(m_game, m_CM);
                case Items.DiaryPage04.ID: return new Items.DiaryPage04(m_game, m_CM);
                case Items.DiaryPage05.ID: return new Items.DiaryPage05(m_game, m_CM);
                case Items.DiaryPage06.ID: return new Items.DiaryPage06(m_game, m_CM);
                case Items.DiaryPage07.ID: return new Items.DiaryPage07(m_game, m_CM);
                case Items.DiaryPage08.ID: return new Items.DiaryPage08(m_game, m_CM);
                case Items.DiaryPage09.ID: return new Items.DiaryPage09(m_game, m_CM);
                case Items.DiaryPage10.ID: return new Items.DiaryPage10(m_game, m_CM);
                case Items.Flashlight.ID: return new Items.Flashlight(m_game, m_CM);
                case Items.Gun.ID: return new Items.Gun(m_game, m_CM);
                case Items.GunLoaded.ID: return new Items.GunLoaded(m_game, m_CM);
                case Items.Handcuffs.ID: return new Items.Handcuffs(m_game, m_CM);
                case Items.Key01.ID: return new Items.Key01(m_game, m_CM);
                case Items.Key02.ID: return new Items.Key02(m_game, m_CM);
                case Items.Key03.ID: return new Items.Key03(m_game, m_CM);
                case Items.Lightbulb.ID: return new Items.Lightbulb(m_game, m_CM);
                case Items.Lockpick.ID: return new Items.Lockpick(m_game, m_CM);
                case Items.Lockpick1.ID: return new Items.Lockpick1(m_game, m_CM);
                case Items.Lockpick2.ID: return new Items.Lockpick2(m_game, m_CM);
                case Items.Napp.ID: return new Items.Napp(m_game, m_CM);
                case Items.Pipe.ID: return new Items.Pipe(m_game, m_CM);
                case Items.Plank.ID: return new Items.Plank(m_game, m_CM);
                case Items.Plate.ID: return new Items.Plate(m_game, m_CM);
                case Items.Ring.ID: return new Items.Ring(m_game, m_CM);
                case Items.Screwdriver.ID: return new Items.Screwdriver(m_game, m_CM);
                case Items.Stick.ID: return new Items.Stick(m_game, m_CM);
                case Items.ToyDog.ID: return new Items.ToyDog(m_game, m_CM);
                case Items.ToyMonkey.ID: return new Items.ToyMonkey(m_game, m_CM);
                case Items.ToyRaccoon.ID: return new Items.ToyRaccoon(m_game, m_CM);
            }

            Console.WriteLine("Inventory: no item " + id);
            return null;
        }

        protected bool IsDiaryPage(string id)
        {
            // A prefix test, so any id beginning with "DiaryPage" takes the page path, known or
            // not.
            return id.StartsWith("DiaryPage");
        }

        protected Item GetListItem(string item_id)
        {
            // The first match wins; AddItem and Take keep ids unique in the list.
            foreach (Item item in m_items)
            {
                if (item.m_id == item_id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The item carried with this id. A diary page is found among the pages taken, so the
        /// Diary can show it.
        /// </summary>
        public Item GetItem(string item_id)
        {
            Item item = GetListItem(item_id);
            if (item != null)
            {
                return item;
            }

            if (IsDiaryPage(item_id))
            {
                item = GetPage(item_id);
                if (item != null)
                {
                    return item;
                }
                // A page not yet made is created and kept here whether or not its state says it
                // was taken; FindItem is what checks that.
                item = CreateItem(item_id);
                if (item != null)
                {
                    m_pages.Add(item);
                }
            }
            return item;
        }

        protected Item GetPage(string item_id)
        {
            foreach (Item page in m_pages)
            {
                if (page.m_id == item_id)
                {
                    return page;
                }
            }
            return null;
        }

        public bool FindItem(string item_id)
        {
            if (IsDiaryPage(item_id))
            {
                // Pages are known by their saved state being "1", so they count as found right
                // after a load, before any page Item exists.
                return m_game.m_game_data.GetState(item_id) == "1";
            }
            return GetListItem(item_id) != null;
        }

        public void RemoveItem(string item_id)
        {
            Item item = GetListItem(item_id);
            if (item == null)
            {
                return;
            }

            int index = m_items.IndexOf(item);
            m_items.Remove(item);
            item.Clear();
            // Keeps the cursor on the same item or the one before it. With [A, B, C] and the
            // cursor on C (2), removing A moves it to 1, still on C; removing C itself gives 1,
            // because 2 is then past the end; removing the only item leaves 0.
            if (m_current > index || m_current >= m_items.Count)
            {
                m_current = Math.Max(0, m_current - 1);
            }
        }

        public List<string> GetItemIds()
        {
            // In list order, with the Diary but not its pages.
            List<string> ids = new List<string>();
            foreach (Item item in m_items)
            {
                ids.Add(item.m_id);
            }
            return ids;
        }

        /// <summary>
        /// Adds a carried item back when a game is loaded: no question, no event, no counting (the
        /// counts are already in the loaded game data).
        /// </summary>
        public void AddItem(string item_id)
        {
            // A repeated id is ignored, so loading the same list twice adds nothing.
            if (GetListItem(item_id) != null)
            {
                return;
            }

            Item item = CreateItem(item_id);
            if (item == null)
            {
                return;
            }

            item.Reset();
            // A page is not listed and its state is left as loaded; the Diary is created too if it
            // isn't carried yet.
            if (IsDiaryPage(item_id))
            {
                if (GetPage(item_id) == null)
                {
                    m_pages.Add(item);
                }
                if (GetListItem(Items.Diary.ID) == null)
                {
                    m_items.Add(CreateItem(Items.Diary.ID));
                }
                return;
            }

            SetCountName(item);
            m_items.Add(item);
        }

        protected int GetCount(string key)
        {
            // An unset key reads "" and counts as 0; any other value is parsed as a whole number.
            string s = m_game.m_game_data.GetState(key);
            if (s == "")
            {
                return 0;
            }
            else
            {
                return Int32.Parse(s);
            }
        }

        /// <summary>
        /// Coins and handcuffs show how many are carried, as Bed_zoom does: "Handcuffs (3/4)".
        /// </summary>
        protected void SetCountName(Item item)
        {
            // At a count of 0 the item keeps its own name.
            if (item.m_id == Items.Handcuffs.ID && GetCount(Items.Handcuffs.ID) > 0)
            {
                item.m_name = "Handcuffs (" + GetCount(Items.Handcuffs.ID) + "/" + HANDCUFFS + ")";
            }
            else if (item.m_id == Items.Coin.ID && GetCount(Items.Coin.ID) > 0)
            {
                item.m_name = "Coins (" + GetCount(Items.Coin.ID) + "/" + COINS + ")";
            }
        }

        /// <summary>
        /// Puts a taken item into the inventory and keeps the game data's counts.
        /// </summary>
        protected void Take(Item item)
        {
            string id = item.m_id;

            // The state is set first, so FindItem sees the page at once; the cursor then goes to
            // the Diary that shows it.
            if (IsDiaryPage(id))
            {
                m_game.m_game_data.SetState(id, "1");
                if (GetPage(id) == null)
                {
                    m_pages.Add(item);
                }
                else
                {
                    // A second instance of a page already kept is never listed, so its content is
                    // cleared here.
                    item.Clear();
                }

                Item diary = GetListItem(Items.Diary.ID);
                if (diary == null)
                {
                    diary = CreateItem(Items.Diary.ID);
                    m_items.Add(diary);
                }
                m_current = m_items.IndexOf(diary);
                return;
            }

            if (id == Items.Handcuffs.ID)
            {
                m_game.m_game_data.SetState(Items.Handcuffs.ID, (GetCount(Items.Handcuffs.ID) + 1).ToString());
                // The carried count goes down as handcuffs are used; this one counts every pickup.
                int taken = GetCount("HandcuffsCollected") + 1;
                m_game.m_game_data.SetState("HandcuffsCollected", taken.ToString());
                // The threshold is reached on the fourth pickup (4 of HANDCUFFS 4); the settings
                // flag keeps it from unlocking twice.
                if (taken >= HANDCUFFS && !m_game.m_game_settings.m_extras2_unlocked)
                {
                    m_game.m_game_settings.m_extras2_unlocked = true;
                    m_pending_text = "Extras Unlocked: Handcuffs Collector";
                }
            }
            else if (id == Items.Coin.ID)
            {
                // The tenth coin makes the count 10, which reaches COINS and unlocks the extra
                // once.
                int coins = GetCount(Items.Coin.ID) + 1;
                m_game.m_game_data.SetState(Items.Coin.ID, coins.ToString());
                if (coins >= COINS && !m_game.m_game_settings.m_extras1_unlocked)
                {
                    m_game.m_game_settings.m_extras1_unlocked = true;
                    m_pending_text = "Extras Unlocked: Coin Collector";
                }
            }

            // A second coin or pair of handcuffs adds only to the count: the new instance is
            // cleared and the carried one renamed. The cursor moves to whichever one is listed.
            Item carried = GetListItem(id);
            if (carried == null)
            {
                m_items.Add(item);
                carried = item;
            }
            else
            {
                item.Clear();
            }

            SetCountName(carried);
            m_current = m_items.IndexOf(carried);
        }

        #endregion

        #region Pickup, use and combine

        /// <summary>
        /// Shows the item and asks whether to take it. A yes adds it and sends "Pickup" + id.
        /// </summary>
        public void AskPickup(string item_id)
        {
            // A second request while one is being asked is dropped before anything is created.
            if (m_state == INVENTORY_STATE.ASK_PICKUP)
            {
                return;
            }

            // An unknown id asks nothing and leaves the flags alone.
            Item item = CreateItem(item_id);
            if (item == null)
            {
                return;
            }

            // The view's flags are saved before the state changes, and only if they aren't already
            // saved.
            SaveFlags();
            m_ask_item = item;
            m_state = INVENTORY_STATE.ASK_PICKUP;
            // The question fades in from nothing with the model unturned, and the item's onExamine
            // is called just as it is for EXAMINE.
            m_alpha = 0.0f;
            m_rot_x = 0.0f;
            m_rot_y = 0.0f;
            m_ask_item.onExamine();
        }

        protected void AcceptPickup()
        {
            Item item = m_ask_item;
            // The field is cleared before Take, so the item now held in the lists is no longer
            // also the question's.
            m_ask_item = null;
            string id = item.m_id;

            Take(item);
            // Leave comes before the event so the handler finds the view's flags restored and the
            // state IDLE; it can then ask for another pickup, which saves the flags anew.
            Leave();

            // A pickup during the tutorial's wait moves the tutorial on to its inventory step.
            if (m_game.m_tutorial_state == Game.TUTORIAL_STATE.WAIT_FOR_PICKUP)
            {
                m_game.m_tutorial_state = Game.TUTORIAL_STATE.INVENTORY;
            }

            m_game.HandleEvent("Pickup" + id);
            // Called after the event, so a text the event shows comes first; if it does, the
            // unlock waits and the IDLE branch of Update tries again each frame.
            ShowPendingText();

            // The pickup may have asked for another; the inventory closes after the last.
            if (m_state == INVENTORY_STATE.IDLE)
            {
                onClosed();
            }
        }

        protected void DeclinePickup()
        {
            // The declined item was never listed, so its content is cleared here.
            m_ask_item.Clear();
            m_ask_item = null;
            Leave();
            onClosed();
        }

        /// <summary>
        /// Uses the held item on the current view. The view removes it itself when it is used up;
        /// an item no view wants gets a short answer.
        /// </summary>
        protected void UseItem()
        {
            Item item = m_use_item;
            // Leave comes first, so the view handles the use with its input flags back and the
            // inventory IDLE.
            Leave();

            if (!m_game.m_area.HandleUseEvent(item.m_id))
            {
                m_game.m_hud.ShowText("That doesn't work.", false);
            }

            // As in AcceptPickup, onClosed waits if the use started a pickup question.
            if (m_state == INVENTORY_STATE.IDLE)
            {
                onClosed();
            }
        }

        /// <summary>
        /// Either item's lists may hold the pair, so the order the two were chosen in doesn't
        /// matter.
        /// </summary>
        protected void CombineItems()
        {
            Item first = m_items[m_combine_first];
            Item second = m_items[m_current];
            string result = null;

            // m_combine_id and m_combine_result_id run in parallel. If the first item's ids are
            // [X, Y] and the second item is Y, the result is the first item's
            // m_combine_result_id[1]. The first item's list is tried before the second's.
            int i = first.m_combine_id.IndexOf(second.m_id);
            if (i >= 0)
            {
                result = first.m_combine_result_id[i];
            }
            else
            {
                i = second.m_combine_id.IndexOf(first.m_id);
                if (i >= 0)
                {
                    result = second.m_combine_result_id[i];
                }
            }

            Item item;
            if (result == null)
            {
                item = null;
            }
            else
            {
                item = CreateItem(result);
            }
            // When there is no such pair or the result id is unknown, both items stay and the
            // cursor goes back to the first one chosen.
            if (item == null)
            {
                m_current = m_combine_first;
                m_combine_first = -1;
                m_message = "That doesn't work.";
                m_state = INVENTORY_STATE.OPEN;
                return;
            }

            // The result takes the earlier of the two slots. With the first at 4 and the second at
            // 1, both are removed, the list closes up and the new item goes in at 1; after two
            // removals that index is never past the end.
            int index = Math.Min(m_combine_first, m_current);
            m_items.Remove(first);
            m_items.Remove(second);
            first.Clear();
            second.Clear();
            m_items.Insert(index, item);
            m_current = index;
            m_combine_first = -1;
            m_message = "";
            // The action goes back to USE for the new item.
            m_selection = INVENTORY_SELECTION.USE;
            m_state = INVENTORY_STATE.OPEN;
        }

        #endregion

        #region Opening and closing

        /// <summary>
        /// While the inventory is on screen the view takes no input and the cursor is hidden; the
        /// flags are put back as they were when it leaves.
        /// </summary>
        protected void SaveFlags()
        {
            // A second call keeps the values saved by the first.
            if (m_flags_saved)
            {
                return;
            }
            m_flags_saved = true;
            m_saved_input_enabled = m_game.m_input_enabled;
            m_saved_update_cursor = m_game.m_update_cursor;
            m_saved_show_cursor = m_game.m_show_cursor;
            m_game.m_input_enabled = false;
            m_game.m_update_cursor = false;
            m_game.m_show_cursor = false;
        }

        protected void RestoreFlags()
        {
            // Without a save there is nothing to put back, so the flags aren't touched.
            if (!m_flags_saved)
            {
                return;
            }
            m_flags_saved = false;
            m_game.m_input_enabled = m_saved_input_enabled;
            m_game.m_update_cursor = m_saved_update_cursor;
            m_game.m_show_cursor = m_saved_show_cursor;
        }

        protected bool CanOpen()
        {
            // m_input_enabled is false while the inventory holds the flags, and a HUD text also
            // blocks opening, so a text's answer isn't taken by the inventory.
            return m_game.m_inventory_enabled &&
                m_game.m_state == Game.GAME_STATE.SCENE &&
                m_game.m_active_trigger == null &&
                m_game.m_input_enabled &&
                !m_game.m_hud.IsShowingText();
        }

        protected void Open()
        {
            // Coming from USE the flags were already restored, so they are saved again here.
            SaveFlags();
            m_state = INVENTORY_STATE.OPEN;
            m_opened = true;
            m_alpha = 0.0f;
            m_message = "";
            m_selection = INVENTORY_SELECTION.USE;
            // Puts the cursor on the last item if items were removed while the screen was closed.
            if (m_current >= m_items.Count)
            {
                m_current = Math.Max(0, m_items.Count - 1);
            }
        }

        /// <summary>
        /// Back to IDLE with the view's flags restored; onClosed follows once nothing else is asked.
        /// </summary>
        protected void Leave()
        {
            // No onClosed here: callers send it only when the inventory really ends.
            m_state = INVENTORY_STATE.IDLE;
            m_examine_item = null;
            m_use_item = null;
            m_combine_first = -1;
            RestoreFlags();
        }

        protected void onClosed()
        {
            // The tutorial's inventory step ends once the player has opened and closed it.
            if (m_opened && m_game.m_tutorial_state == Game.TUTORIAL_STATE.INVENTORY)
            {
                m_game.m_tutorial_state = Game.TUTORIAL_STATE.NONE;
            }
            m_opened = false;

            // Sent on every close, including a declined pickup and a use that leaves the
            // inventory.
            m_game.HandleEvent("Game.onCloseInventory");
        }

        protected void Close()
        {
            Leave();
            onClosed();
        }

        /// <summary>
        /// An unlock found during a pickup is shown once the HUD has no other text up.
        /// </summary>
        protected void ShowPendingText()
        {
            // Waits while the HUD shows another text, such as one the pickup event put up.
            if (m_pending_text != null && !m_game.m_hud.IsShowingText())
            {
                m_game.m_hud.ShowText(m_pending_text, true);
                m_pending_text = null;
            }
        }

        public void onGameMenu()
        {
            // While paused, Update does nothing but Draw still draws.
            m_paused = true;
        }

        public void onGameMenuClosed()
        {
            m_paused = false;
        }

        #endregion

        #region Update

        public void Update(TimeSpan elapsed)
        {
            if (m_paused)
            {
                return;
            }

            KeyboardState KS = Keyboard.GetState();
            GamePadState GS = GamePad.GetState(Game.PLAYER_INDEX);

            // At 4 a second the fade is full after a quarter second; it runs in every state but
            // IDLE.
            if (m_state != INVENTORY_STATE.IDLE && m_alpha < 1.0f)
            {
                m_alpha = Math.Min(1.0f, m_alpha + (float)elapsed.TotalSeconds * 4.0f);
            }

            bool a_down = GS.Buttons.A == ButtonState.Pressed || KS.IsKeyDown(Keys.Enter) || KS.IsKeyDown(Keys.A);
            bool b_down = GS.Buttons.B == ButtonState.Pressed || KS.IsKeyDown(Keys.B);
            bool y_down = GS.Buttons.Y == ButtonState.Pressed || KS.IsKeyDown(Keys.I);

            // Every button goes through Game.Pressed with the Game's latch for that button, the
            // same latches HUD.Update sets by hand.
            switch (m_state)
            {
                case INVENTORY_STATE.IDLE:
                    {
                        // Retried here each frame until the HUD is free.
                        ShowPendingText();
                        // The Y latch is shared with views that read other buttons through it, so
                        // it is left alone while the inventory is switched off.
                        if (m_game.m_inventory_enabled && m_game.Pressed(y_down, ref m_game.m_y_pressed) && CanOpen())
                        {
                            Open();
                        }
                        break;
                    }
                case INVENTORY_STATE.ASK_PICKUP:
                    {
                        m_ask_item.Update(elapsed);
                        TurnModel(elapsed, KS, GS);
                        // A is tested first, so pressing A and B in the same frame takes the item.
                        if (m_game.Pressed(a_down, ref m_game.m_a_pressed))
                        {
                            AcceptPickup();
                        }
                        else if (m_game.Pressed(b_down, ref m_game.m_b_pressed))
                        {
                            DeclinePickup();
                        }
                        break;
                    }
                case INVENTORY_STATE.OPEN:
                    UpdateOpen(KS, GS, a_down, b_down, y_down);
                    break;
                case INVENTORY_STATE.COMBINE:
                    UpdateCombine(KS, GS, a_down, b_down, y_down);
                    break;
                case INVENTORY_STATE.EXAMINE:
                    {
                        m_examine_item.Update(elapsed);
                        TurnModel(elapsed, KS, GS);
                        // B goes back to the screen, while Y leaves the inventory altogether.
                        if (m_game.Pressed(b_down, ref m_game.m_b_pressed))
                        {
                            m_state = INVENTORY_STATE.OPEN;
                        }
                        else if (m_game.Pressed(y_down, ref m_game.m_y_pressed))
                        {
                            Close();
                        }
                        break;
                    }
                case INVENTORY_STATE.USE:
                    {
                        // B here drops the held item and closes; Y goes back to the screen
                        // instead.
                        if (m_game.Pressed(a_down, ref m_game.m_a_pressed))
                        {
                            UseItem();
                        }
                        else if (m_game.Pressed(b_down, ref m_game.m_b_pressed))
                        {
                            Close();
                        }
                        else if (m_game.Pressed(y_down, ref m_game.m_y_pressed))
                        {
                            m_use_item = null;
                            Open();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// The item one step to the left (-1) or right (1), round from one end to the other.
        /// </summary>
        protected int Step(int index, int direction)
        {
            // Adding the count first keeps the result from going negative: at 0 of 5, going left
            // gives (0 - 1 + 5) % 5 = 4. The list must not be empty.
            return (index + direction + m_items.Count) % m_items.Count;
        }

        protected bool LeftDown(KeyboardState KS, GamePadState GS)
        {
            // The stick counts as pressed only past 0.2, so a stick near rest does nothing.
            return GS.DPad.Left == ButtonState.Pressed || GS.ThumbSticks.Left.X < -0.2f || KS.IsKeyDown(Keys.Left);
        }

        protected bool RightDown(KeyboardState KS, GamePadState GS)
        {
            return GS.DPad.Right == ButtonState.Pressed || GS.ThumbSticks.Left.X > 0.2f || KS.IsKeyDown(Keys.Right);
        }

        protected void UpdateOpen(KeyboardState KS, GamePadState GS, bool a_down, bool b_down, bool y_down)
        {
            // Both latches are read before either acts, so each is updated this frame even when
            // the other closes the screen.
            bool b_pressed = m_game.Pressed(b_down, ref m_game.m_b_pressed);
            bool y_pressed = m_game.Pressed(y_down, ref m_game.m_y_pressed);
            if (b_pressed || y_pressed)
            {
                Close();
                return;
            }

            // With nothing to choose, only closing works.
            if (m_items.Count == 0)
            {
                return;
            }

            if (m_game.Pressed(LeftDown(KS, GS), ref m_game.m_left_pressed))
            {
                m_current = Step(m_current, -1);
                m_message = "";
            }
            if (m_game.Pressed(RightDown(KS, GS), ref m_game.m_right_pressed))
            {
                m_current = Step(m_current, 1);
                m_message = "";
            }
            // Down steps USE, EXAMINE, COMBINE and back to USE; up goes the other way.
            if (m_game.Pressed(GS.DPad.Down == ButtonState.Pressed || GS.ThumbSticks.Left.Y < -0.2f || KS.IsKeyDown(Keys.Down), ref m_game.m_down_pressed))
            {
                if (m_selection == INVENTORY_SELECTION.COMBINE)
                {
                    m_selection = INVENTORY_SELECTION.USE;
                }
                else
                {
                    m_selection = m_selection + 1;
                }
            }
            if (m_game.Pressed(GS.DPad.Up == ButtonState.Pressed || GS.ThumbSticks.Left.Y > 0.2f || KS.IsKeyDown(Keys.Up), ref m_game.m_up_pressed))
            {
                if (m_selection == INVENTORY_SELECTION.USE)
                {
                    m_selection = INVENTORY_SELECTION.COMBINE;
                }
                else
                {
                    m_selection = m_selection - 1;
                }
            }

            if (!m_game.Pressed(a_down, ref m_game.m_a_pressed))
            {
                return;
            }

            m_message = "";
            switch (m_selection)
            {
                case INVENTORY_SELECTION.USE:
                    {
                        // The screen closes and the view gets its input back, so the cursor can
                        // take the item to where it is used.
                        m_use_item = m_items[m_current];
                        RestoreFlags();
                        m_state = INVENTORY_STATE.USE;
                        break;
                    }
                case INVENTORY_SELECTION.EXAMINE:
                    {
                        // The rotation starts at 0, but m_alpha isn't reset, so the item shows
                        // without a fade.
                        m_examine_item = m_items[m_current];
                        m_rot_x = 0.0f;
                        m_rot_y = 0.0f;
                        m_state = INVENTORY_STATE.EXAMINE;
                        m_examine_item.onExamine();
                        break;
                    }
                case INVENTORY_SELECTION.COMBINE:
                    {
                        // Needs a second item; the message stays until the cursor moves or A is
                        // pressed again.
                        if (m_items.Count < 2)
                        {
                            m_message = "There is nothing to combine it with.";
                            break;
                        }
                        m_combine_first = m_current;
                        // The second choice starts on the next item, wrapping round: with two
                        // items and the cursor on 1, it starts on 0.
                        m_current = Step(m_current, 1);
                        m_state = INVENTORY_STATE.COMBINE;
                        break;
                    }
            }
        }

        protected void UpdateCombine(KeyboardState KS, GamePadState GS, bool a_down, bool b_down, bool y_down)
        {
            if (m_game.Pressed(b_down, ref m_game.m_b_pressed))
            {
                // B returns to the screen with the cursor on the first item.
                m_current = m_combine_first;
                m_combine_first = -1;
                m_state = INVENTORY_STATE.OPEN;
                return;
            }
            if (m_game.Pressed(y_down, ref m_game.m_y_pressed))
            {
                Close();
                return;
            }

            // The first item is skipped while choosing the second.
            if (m_game.Pressed(LeftDown(KS, GS), ref m_game.m_left_pressed))
            {
                m_current = Step(m_current, -1);
                // With at least two items, as UpdateOpen requires before entering COMBINE, one
                // more step always leaves the first item.
                while (m_current == m_combine_first)
                {
                    m_current = Step(m_current, -1);
                }
            }
            if (m_game.Pressed(RightDown(KS, GS), ref m_game.m_right_pressed))
            {
                m_current = Step(m_current, 1);
                while (m_current == m_combine_first)
                {
                    m_current = Step(m_current, 1);
                }
            }

            if (m_game.Pressed(a_down, ref m_game.m_a_pressed))
            {
                // CombineItems returns to OPEN whether or not the pair works.
                CombineItems();
            }
        }

        /// <summary>
        /// The left stick or the arrow keys turn the examined model; left alone it turns slowly.
        /// </summary>
        protected void TurnModel(TimeSpan elapsed, KeyboardState KS, GamePadState GS)
        {
            float dt = (float)elapsed.TotalSeconds;
            Vector2 stick = GS.ThumbSticks.Left;
            // A held key overrides the stick on its axis with full deflection.
            if (KS.IsKeyDown(Keys.Left))
            {
                stick.X = -1.0f;
            }
            if (KS.IsKeyDown(Keys.Right))
            {
                stick.X = 1.0f;
            }
            if (KS.IsKeyDown(Keys.Up))
            {
                stick.Y = 1.0f;
            }
            if (KS.IsKeyDown(Keys.Down))
            {
                stick.Y = -1.0f;
            }

            if (stick == Vector2.Zero)
            {
                // An idle spin of half a radian a second about the vertical axis.
                m_rot_y += dt * 0.5f;
            }
            else
            {
                // Full deflection turns 2 radians a second; pushing up lowers m_rot_x, which is
                // kept within 1.2 radians either way.
                m_rot_y += stick.X * dt * 2.0f;
                m_rot_x = MathHelper.Clamp(m_rot_x - stick.Y * dt * 2.0f, -1.2f, 1.2f);
            }
        }

        #endregion

        #region Draw

        protected Model GetExamineModel(Item item)
        {
            if (item.m_examine_model != null)
            {
                return item.m_examine_model;
            }
            if (string.IsNullOrEmpty(item.m_examine_model_from_item))
            {
                return null;
            }

            // A carried source is used as it is. Otherwise an item made only for its model is
            // cached, including a null from CreateItem, so a failed id isn't tried again each
            // frame.
            Item source = GetListItem(item.m_examine_model_from_item);
            if (source == null && !m_model_items.TryGetValue(item.m_examine_model_from_item, out source))
            {
                source = CreateItem(item.m_examine_model_from_item);
                m_model_items[item.m_examine_model_from_item] = source;
            }
            if (source == null)
            {
                return null;
            }
            else
            {
                return source.m_examine_model;
            }
        }

        /// <summary>
        /// Renders the model, centred and turned, into the examine target over a transparent
        /// background, then lets the item draw that target onto the game's.
        /// </summary>
        protected void DrawModel(SpriteBatch SB, Item item, Model model, Color color)
        {
            GraphicsDevice GD = m_game.GraphicsDevice;
            if (m_examine_RT == null)
            {
                // Depth24 is there because the model is drawn with depth testing.
                m_examine_RT = new RenderTarget2D(GD, Game.VIEW_RECT.Width, Game.VIEW_RECT.Height, false, SurfaceFormat.Color, DepthFormat.Depth24);
            }

            GD.SetRenderTarget(m_examine_RT);
            // Cleared to transparent so only the model's pixels cover the picture when the item
            // draws the target.
            GD.Clear(Color.Transparent);
            // SpriteBatch leaves its own blend, depth and rasterizer states set, so 3D states are
            // set before the model is drawn; CullNone draws faces from both sides.
            GD.BlendState = BlendState.Opaque;
            GD.DepthStencilState = DepthStencilState.Default;
            GD.RasterizerState = RasterizerState.CullNone;
            GD.SamplerStates[0] = SamplerState.LinearWrap;

            Matrix[] bones = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(bones);

            // The meshes' bounding spheres, each moved by its bone, are merged so the whole model
            // is framed.
            BoundingSphere sphere = new BoundingSphere();
            bool first = true;
            foreach (ModelMesh mesh in model.Meshes)
            {
                BoundingSphere s = mesh.BoundingSphere.Transform(bones[mesh.ParentBone.Index]);
                if (first)
                {
                    sphere = s;
                }
                else
                {
                    sphere = BoundingSphere.CreateMerged(sphere, s);
                }
                first = false;
            }
            // A model with no meshes, or a point-sized one, gets radius 1 so the distances below
            // aren't zero.
            if (sphere.Radius <= 0.0f)
            {
                sphere.Radius = 1.0f;
            }

            // At 4.5 radii with a 45 degree view the model spans a little over half the height.
            float distance = sphere.Radius * 4.5f;
            // The model is moved so the sphere's centre is at the origin, then turned about Y and
            // X, so it turns in place rather than about the model's own origin.
            Matrix world = Matrix.CreateTranslation(-sphere.Center) * Matrix.CreateRotationY(m_rot_y) * Matrix.CreateRotationX(m_rot_x);
            Matrix view = Matrix.CreateLookAt(new Vector3(0, 0, distance), Vector3.Zero, Vector3.Up);
            // Near and far at 0.05 and 4 times the distance keep the whole sphere between them:
            // radius 2 gives a distance of 9, near 0.45 and far 36.
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, GD.Viewport.AspectRatio, distance * 0.05f, distance * 4.0f);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // The foreach casts each effect to BasicEffect, so models must use that effect.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = bones[mesh.ParentBone.Index] * world;
                    effect.View = view;
                    effect.Projection = projection;
                }
                mesh.Draw();
            }

            // The game's own target is set again before the item draws the examine target onto it.
            GD.SetRenderTarget(m_game.m_RT);
            item.DrawExamineModel(SB, m_examine_RT, color);
        }

        protected void DrawString(SpriteBatch SB, SpriteFont font, string text, Vector2 pos, Color color)
        {
            SB.DrawString(font, text, new Vector2(pos.X + 1, pos.Y + 2), Color.Black * (color.A / 255.0f));
            SB.DrawString(font, text, pos, color);
        }

        protected float DrawCentred(SpriteBatch SB, SpriteFont font, string text, float y, Color color)
        {
            Vector2 dim = font.MeasureString(text);
            // x is truncated to a whole pixel; the height is returned so callers can stack lines
            // with y +=.
            DrawString(SB, font, text, new Vector2((int)((Game.VIEW_RECT.Width - dim.X) / 2), y), color);
            return dim.Y;
        }

        /// <summary>
        /// Draws the texture as large as fits in the box, keeping its proportions.
        /// </summary>
        protected void DrawFit(SpriteBatch SB, Texture2D texture, Rectangle box, Color color)
        {
            if (texture == null)
            {
                return;
            }
            // Scales up as well as down: a 200 by 100 texture in a 220-pixel box gets scale 1.1,
            // becoming 220 by 110, placed 55 pixels from the top.
            float scale = Math.Min((float)box.Width / texture.Width, (float)box.Height / texture.Height);
            int w = (int)(texture.Width * scale);
            int h = (int)(texture.Height * scale);
            SB.Draw(texture, new Rectangle(box.X + (box.Width - w) / 2, box.Y + (box.Height - h) / 2, w, h), color);
        }

        /// <summary>
        /// The row of button hints at the bottom of the safe area, centred: A and its label, then B
        /// and its label (either may be left out with null).
        /// </summary>
        protected void DrawButtons(SpriteBatch SB, string a_label, string b_label, Color color)
        {
            DrawButtons(SB, a_label, b_label, color, false);
        }

        /// <summary>
        /// As above, or right-aligned to the safe area's corner where the row's middle is taken
        /// (the Diary's page numbers).
        /// </summary>
        protected void DrawButtons(SpriteBatch SB, string a_label, string b_label, Color color, bool right)
        {
            // Unlike the HUD's helpers, these draw into the caller's open batch.
            SpriteFont font = m_game.m_hud.m_font;
            Vector2 a_dim;
            if (a_label == null)
            {
                a_dim = Vector2.Zero;
            }
            else
            {
                a_dim = font.MeasureString(a_label);
            }
            Vector2 b_dim;
            if (b_label == null)
            {
                b_dim = Vector2.Zero;
            }
            else
            {
                b_dim = font.MeasureString(b_label);
            }
            float width = 0.0f;
            if (a_label != null)
            {
                width += m_a_button.Width + 10 + a_dim.X;
            }
            if (a_label != null && b_label != null)
            {
                width += 40;
            }
            if (b_label != null)
            {
                width += m_b_button.Width + 10 + b_dim.X;
            }

            // The row is as tall as the tallest of the A icon and the two labels, and each part is
            // centred in it vertically.
            float height = Math.Max(m_a_button.Height, Math.Max(a_dim.Y, b_dim.Y));
            // With only a B label 50 wide and a 40-pixel icon, the width is 40 + 10 + 50 = 100,
            // centred in the view.
            Vector2 pos = new Vector2((int)((Game.VIEW_RECT.Width - width) / 2), Game.TS_AREA.Bottom - height);
            if (right)
            {
                pos.X = Game.TS_AREA.Right - width;
            }

            if (a_label != null)
            {
                SB.Draw(m_a_button, new Vector2(pos.X, pos.Y + (height - m_a_button.Height) / 2), color);
                pos.X += m_a_button.Width + 10;
                DrawString(SB, font, a_label, new Vector2(pos.X, pos.Y + (height - a_dim.Y) / 2), color);
                pos.X += a_dim.X + 40;
            }
            if (b_label != null)
            {
                SB.Draw(m_b_button, new Vector2(pos.X, pos.Y + (height - m_b_button.Height) / 2), color);
                pos.X += m_b_button.Width + 10;
                DrawString(SB, font, b_label, new Vector2(pos.X, pos.Y + (height - b_dim.Y) / 2), color);
            }
        }

        protected void DrawBackground(SpriteBatch SB)
        {
            // At full fade the background texture shows at a quarter and the black at three
            // quarters over the view.
            SB.Draw(m_bkg, Game.VIEW_RECT, Color.White * (0.25f * m_alpha));
            SB.Draw(m_fade, Game.VIEW_RECT, Color.White * (0.75f * m_alpha));
        }

        public void Draw(SpriteBatch SB)
        {
            // OPEN and COMBINE both draw the screen.
            switch (m_state)
            {
                case INVENTORY_STATE.IDLE:
                    return;
                case INVENTORY_STATE.USE:
                    DrawUse(SB);
                    return;
                case INVENTORY_STATE.ASK_PICKUP:
                    DrawItem(SB, m_ask_item, "PICK UP", "CANCEL");
                    return;
                case INVENTORY_STATE.EXAMINE:
                    DrawItem(SB, m_examine_item, null, "BACK");
                    return;
                default:
                    DrawScreen(SB);
                    return;
            }
        }

        /// <summary>
        /// One item on its own, for the pickup question and for examining: the model or the
        /// item's examine image, the name and description above, the buttons below.
        /// </summary>
        protected void DrawItem(SpriteBatch SB, Item item, string a_label, string b_label)
        {
            Color color = Color.White * m_alpha;

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            DrawBackground(SB);
            // The background batch is ended before DrawModel changes render targets, because the
            // deferred batch draws only at End.
            SB.End();

            Model model = GetExamineModel(item);
            if (model != null)
            {
                DrawModel(SB, item, model, color);
            }
            // Drawn whether or not there is a model.
            item.DrawExamineImage(SB, color);

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            float y = Game.TS_AREA.Top;
            y += DrawCentred(SB, m_game.m_hud.m_font2, item.m_name, y, color);
            if (item.m_desc != item.m_name)
            {
                DrawCentred(SB, m_game.m_hud.m_font, item.m_desc, y, color);
            }

            if (model != null)
            {
                string s = "TURN";
                Vector2 dim = m_game.m_hud.m_font.MeasureString(s);
                Vector2 pos = new Vector2(Game.TS_AREA.Left, Game.TS_AREA.Bottom - m_LS.Height);
                SB.Draw(m_LS, pos, color);
                DrawString(SB, m_game.m_hud.m_font, s, new Vector2(pos.X + m_LS.Width + 10, pos.Y + (m_LS.Height - dim.Y) / 2), color);
            }

            // When examining from the screen, the row goes to the right.
            DrawButtons(SB, a_label, b_label, color, m_state == INVENTORY_STATE.EXAMINE);
            SB.End();
        }

        /// <summary>
        /// The inventory screen: the chosen item large with its name and description, the row of
        /// all items, and the actions (or, while combining, what is combined with what).
        /// </summary>
        protected void DrawScreen(SpriteBatch SB)
        {
            Color color = Color.White * m_alpha;
            // Red, for the chosen action and for the first item of a pair.
            Color selected = new Color(255, 30, 30, 255) * m_alpha;
            SpriteFont font = m_game.m_hud.m_font;
            SpriteFont font2 = m_game.m_hud.m_font2;

            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            DrawBackground(SB);

            if (m_items.Count == 0)
            {
                DrawCentred(SB, font2, "The inventory is empty.", (Game.VIEW_RECT.Height - font2.LineSpacing) / 2, color);
                DrawButtons(SB, null, "CLOSE", color);
                SB.End();
                return;
            }

            Item item = m_items[m_current];
            // The chosen item's large icon, fitted into a 220-pixel square centred at the top.
            DrawFit(SB, item.m_icon_large, new Rectangle((Game.VIEW_RECT.Width - 220) / 2, 80, 220, 220), color);
            float y = 310;
            y += DrawCentred(SB, font2, item.m_name, y, color);
            if (item.m_desc != item.m_name)
            {
                DrawCentred(SB, font, item.m_desc, y, color);
            }

            // At most nine slots show; the row scrolls to keep the chosen item in view.
            const int SLOT = 80;
            const int GAP = 16;
            const int VISIBLE = 9;
            int count = Math.Min(VISIBLE, m_items.Count);
            // The window is centred on the cursor where it can be: with 15 items and the cursor on
            // 12, start is clamp(8, 0, 6) = 6 and slots 6 to 14 show; with the cursor on 2 it
            // starts at 0.
            int start = MathHelper.Clamp(m_current - VISIBLE / 2, 0, m_items.Count - count);
            // Nine slots make 9 * 96 - 16 = 848 pixels, centred.
            int x = (Game.VIEW_RECT.Width - (count * (SLOT + GAP) - GAP)) / 2;
            const int ROW_Y = 420;
            for (int i = start; i < start + count; i++)
            {
                Rectangle slot = new Rectangle(x, ROW_Y, SLOT, SLOT);
                SB.Draw(m_fade, slot, Color.White * (0.5f * m_alpha));
                Color c = color * 0.4f;
                // The pair's first item is red, the cursor's item full white and the rest at 40
                // percent.
                if (i == m_combine_first)
                {
                    c = selected;
                }
                else if (i == m_current)
                {
                    c = color;
                }
                DrawFit(SB, m_items[i].m_icon_medium, slot, c);
                x += SLOT + GAP;
            }

            y = ROW_Y + SLOT + 10;
            if (m_message != "")
            {
                DrawCentred(SB, font, m_message, y, Color.Yellow * m_alpha);
            }
            // The message's line is kept even when empty, so the actions don't move.
            y += font.LineSpacing + 6;

            if (m_state == INVENTORY_STATE.COMBINE)
            {
                DrawCentred(SB, font2, "Combine " + m_items[m_combine_first].m_name + " with " + item.m_name, y, color);
                DrawButtons(SB, "COMBINE", "BACK", color);
            }
            else
            {
                string[] actions = { "USE", "EXAMINE", "COMBINE" };
                for (int i = 0; i < actions.Length; i++)
                {
                    Color action_color;
                    // The enum's value is the action's index.
                    if ((int)m_selection == i)
                    {
                        action_color = selected;
                    }
                    else
                    {
                        action_color = color;
                    }
                    y += DrawCentred(SB, font2, actions[i], y, action_color);
                }
                DrawButtons(SB, "SELECT", "CLOSE", color);
            }

            SB.End();
        }

        /// <summary>
        /// The held item follows the cursor, a little below and right of it so both show.
        /// </summary>
        protected void DrawUse(SpriteBatch SB)
        {
            Vector2 pos = m_game.m_cursor.m_pos;
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // A 64-pixel box at an 8-pixel offset, drawn at full opacity because the screen's fade
            // isn't used here.
            DrawFit(SB, m_use_item.m_icon_medium, new Rectangle((int)pos.X + 8, (int)pos.Y + 8, 64, 64), Color.White);
            // The label is the item's name in capitals.
            DrawButtons(SB, "USE " + m_use_item.m_name.ToUpper(), "CANCEL", Color.White);
            SB.End();
        }

        #endregion
    }
}
