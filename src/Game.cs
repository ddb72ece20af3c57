/*
 * The game: owns the screen, the shared input latches, music and sound, the settings and the game
 * data, and drives the intro, the start menu (Continue, New game, Options, Controls, Extras, Exit)
 * and play: the current area with its views and triggers, the HUD, the inventory, the cursor and
 * the in-game menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using PELSARACore;

namespace Game
{
    /// <summary>
    /// Runs a state machine on m_state: Update and Draw switch on it, and the intro, start menu,
    /// options, controls and extras each handle their own frame, while every other state counts as
    /// play and goes through UpdatePlay. Play is entered through StartGame, which swaps in fresh or
    /// loaded game data and a new inventory, and left through LeaveGame. Area changes are only
    /// queued by ChangeArea and are carried out by DoChangeArea at the start of the next play
    /// update. Buttons are read through Pressed, so a push counts once. Settings and saves are XML
    /// files under SavePath, and the play frame is drawn into m_RT before screens and menus go over
    /// it.
    /// </summary>
    public class Game : Microsoft.Xna.Framework.Game
    {
        public enum GAME_STATE
        {
            SCENE,
            ASK_TUTORIAL,
            ACTIVE_TRIGGER,
            TUTORIAL,
            INTRO,
            START_MENU,
            OPTIONS,
            CONTROLS,
            EXTRAS,
        }

        public enum TUTORIAL_STATE
        {
            NONE,
            MOVE_CURSOR,
            WAIT_FOR_PICKUP,
            WAIT_FOR_COMPASS,
            INVENTORY,
        }

        public enum START_SELECTION
        {
            CONTINUE = 0,
            NEW_GAME,
            OPTIONS,
            CONTROLS,
            EXTRAS,
            EXIT,
        }

        public static PlayerIndex PLAYER_INDEX = PlayerIndex.One;
        /// <summary>
        /// The back buffer and m_RT are made this size, and screen layouts are worked out in this
        /// 1280 by 720 space.
        /// </summary>
        public static Rectangle VIEW_RECT = new Rectangle(0, 0, 1280, 720);
        /// <summary>
        /// Inset by 5% on each side (64 of 1280, 36 of 720), leaving the middle 1152 by 648.
        /// DrawControls lays out inside it.
        /// </summary>
        public static Rectangle TS_AREA = new Rectangle(64, 36, 1152, 648);
        /// <summary>
        /// 0 in normal play; 1..8 while that ending is replayed from Extras.
        /// </summary>
        public static int SHOW_EXTRAS_ENDING = 0;
        /// <summary>
        /// Music plays at half the sound volume so it stays under the effects.
        /// </summary>
        public const float MUSIC_VOL_DEC_MULTI = 0.5f;
        /// <summary>
        /// Where saves go when set; the user's application data folder otherwise.
        /// </summary>
        public const string SAVE_DIR_VARIABLE = "GAME_SAVE_DIR";

        public GraphicsDeviceManager m_graphics;
        public SpriteBatch m_SB;
        public PELSARAContentLoader m_CL;
        public RenderTarget2D m_RT;
        public Texture2D m_fade_texture;
        public SoundEffect m_door_open;
        public Song m_music1;
        public Song m_music2;
        public Song m_music3;
        public Song m_music4;
        public Song m_music5;
        public Song m_music7;

        /// <summary>
        /// StartGame replaces this object. It holds the flags set with SetState, the current area
        /// name and what SaveGameData writes.
        /// </summary>
        public GameData m_game_data;
        public GameSettings m_game_settings;
        public HUD m_hud;
        public Cursor m_cursor;
        public Overlay m_overlay;
        public Inventory.InventoryManager m_inventory;
        public GameMenu m_game_menu;
        public OptionsMenu m_options_menu;
        public Extras m_extras;
        public Intro m_intro;

        public GAME_STATE m_state = GAME_STATE.INTRO;
        public TUTORIAL_STATE m_tutorial_state = TUTORIAL_STATE.NONE;
        /// <summary>
        /// ShowStartMenu resets this to the first shown entry each time the menu opens.
        /// </summary>
        public START_SELECTION m_start_selection = START_SELECTION.NEW_GAME;
        public Area m_area;
        /// <summary>
        /// The enabled trigger under the cursor, found in UpdatePlay; A activates it.
        /// </summary>
        public Trigger m_over_trigger;
        /// <summary>
        /// While set, the hover search and A/B/X input are off, and this trigger is updated and
        /// drawn on every play frame.
        /// </summary>
        public Trigger m_active_trigger;

        /// <summary>
        /// Whether game.xml exists. It decides whether Continue is shown and whether it leads the
        /// start menu.
        /// </summary>
        public bool m_game_data_found;
        public bool m_quick_load;
        /// <summary>
        /// Read and reset at the end of Update.
        /// </summary>
        public bool m_volume_changed;
        public bool m_show_cursor;
        public bool m_inventory_enabled;
        public bool m_input_enabled;
        public bool m_update_cursor;
        public bool m_game_menu_enabled;
        public bool m_show_game_menu;

        /// <summary>
        /// Latches for Pressed, one per input. Each stays true from the frame its input goes down
        /// until a frame that sees it up.
        /// </summary>
        public bool m_a_pressed;
        public bool m_b_pressed;
        public bool m_y_pressed;
        public bool m_start_pressed;
        public bool m_x_pressed;
        public bool m_left_pressed;
        public bool m_right_pressed;
        public bool m_up_pressed;
        public bool m_down_pressed;
        public bool m_d_left_pressed;
        public bool m_d_right_pressed;
        public bool m_d_up_pressed;
        public bool m_d_down_pressed;

        protected Texture2D m_bkg;
        protected Texture2D m_b_button;
        protected SpriteFont m_font;
        protected Texture2D[] m_start_entries;
        protected Texture2D m_controls_bkg;

        protected Random m_random = new Random();
        /// <summary>
        /// Not null while an area change is queued; DoChangeArea consumes it.
        /// </summary>
        protected string m_next_area;
        protected string m_next_view;
        protected bool m_next_door;
        /// <summary>
        /// Null keeps the view's own camera rotation after a change.
        /// </summary>
        protected Vector2? m_next_rotation;
        /// <summary>
        /// Set by onContinueGame so that the next DoChangeArea restarts the saved track.
        /// </summary>
        protected bool m_restore_music;
        /// <summary>
        /// The last step whose hint was shown. UpdateTutorial compares it with m_tutorial_state so
        /// that each hint appears once.
        /// </summary>
        protected TUTORIAL_STATE m_shown_tutorial_state = TUTORIAL_STATE.NONE;

        /// <summary>
        /// The track last started by PlayMusic; LeaveGame sets it to null.
        /// </summary>
        protected Song m_song;
        /// <summary>
        /// Multiplier from 0 to 1 on the music volume, moved by fades.
        /// </summary>
        protected float m_music_level = 1.0f;
        /// <summary>
        /// Level change per second: positive fades in, negative fades out, and zero means no fade.
        /// </summary>
        protected float m_music_fade = 0.0f;

        public Game()
        {
            m_graphics = new GraphicsDeviceManager(this);
            m_graphics.PreferredBackBufferWidth = VIEW_RECT.Width;
            m_graphics.PreferredBackBufferHeight = VIEW_RECT.Height;
            m_graphics.GraphicsProfile = GraphicsProfile.HiDef;
            Content.RootDirectory = "Content";
            Window.Title = "Game";
        }

        protected override void LoadContent()
        {
            m_SB = new SpriteBatch(GraphicsDevice);
            m_CL = new PELSARAContentLoader(Services, Content.RootDirectory);
            // PreserveContents keeps m_RT's picture when another target is set, which Draw needs
            // in order to present the same frame a second time.
            m_RT = new RenderTarget2D(GraphicsDevice, VIEW_RECT.Width, VIEW_RECT.Height, false, SurfaceFormat.Color, DepthFormat.Depth24, 0, RenderTargetUsage.PreserveContents);
            m_fade_texture = m_CL.LoadTexture("HUD/black");
            m_door_open = m_CL.LoadSound("Sound/door_open");
            m_music1 = Content.Load<Song>("Music/music1");
            m_music2 = Content.Load<Song>("Music/music2");
            m_music3 = Content.Load<Song>("Music/music3");
            m_music4 = Content.Load<Song>("Music/music4");
            m_music5 = Content.Load<Song>("Music/music5");
            m_music7 = Content.Load<Song>("Music/music7");

            // With no settings file, defaults are used.
            m_game_settings = (GameSettings)Load(typeof(GameSettings), "settings.xml");
            if (m_game_settings == null)
            {
                m_game_settings = new GameSettings();
            }
            // Only checks that the file exists; the save is read when Continue is chosen.
            m_game_data_found = File.Exists(SavePath("game.xml"));
            m_game_data = new GameData();

            m_hud = new HUD(this);
            m_cursor = new Cursor(this);
            m_overlay = new Overlay(this);
            m_game_menu = new GameMenu(this);
            m_options_menu = new OptionsMenu(this, Vector2.Zero);
            m_extras = new Extras(this, m_CL);
            m_intro = new Intro(this, m_CL);

            m_bkg = m_CL.LoadTexture("Inventory/rost");
            m_b_button = m_CL.LoadTexture("HUD/b_button");
            m_font = m_CL.LoadFont("Fonts/SpriteFont1");
            m_controls_bkg = m_CL.LoadTexture("StartMenu/controllers");
            m_start_entries = new Texture2D[] {
                m_CL.LoadTexture("StartMenu/continue"),
                m_CL.LoadTexture("StartMenu/new_game"),
                m_CL.LoadTexture("StartMenu/options"),
                m_CL.LoadTexture("StartMenu/controls"),
                m_CL.LoadTexture("StartMenu/extras"),
                m_CL.LoadTexture("StartMenu/exit") };

            // Every track played through MediaPlayer loops.
            MediaPlayer.IsRepeating = true;
            ApplyMusicVolume();

            m_state = GAME_STATE.INTRO;
            m_intro.Start();
        }

        #region Flow

        public void onIntroFinished()
        {
            m_intro.Clear();
            ShowStartMenu();
        }

        protected void ShowStartMenu()
        {
            m_state = GAME_STATE.START_MENU;
            // The selection starts on Continue when there is a save, otherwise on New game.
            m_start_selection = FirstStartSelection();
        }

        /// <summary>
        /// Continue leads the start menu while there is a save; without one it is not shown.
        /// </summary>
        protected START_SELECTION FirstStartSelection()
        {
            // Continue is the first menu entry, so without a save New game becomes first, and
            // wrapping in UpdateStartMenu never reaches Continue.
            if (m_game_data_found)
            {
                return START_SELECTION.CONTINUE;
            }
            else
            {
                return START_SELECTION.NEW_GAME;
            }
        }

        public void onNewGame()
        {
            // Ends any Extras replay so the new run plays normally.
            SHOW_EXTRAS_ENDING = 0;
            StartGame(new GameData());
            // The stick and coin behind Outside_2 start in place; View_2 reads "1" as taken.
            m_game_data.SetState("Outside.View_2_BackZoom.StickRemoved", "0");
            m_game_data.SetState("Outside.View_2_BackZoom.CoinRemoved", "0");
            m_game_menu.m_save_disabled = false;
            // Both tutorial fields are reset so no hint from an earlier run is shown.
            m_tutorial_state = TUTORIAL_STATE.NONE;
            m_shown_tutorial_state = TUTORIAL_STATE.NONE;
            // door is false, so no door sound plays on the opening area.
            ChangeArea("Start", "IntroClimb", false);
        }

        /// <summary>
        /// From the start menu: load the save and go back to where it was made. With quick_load,
        /// the same from the game over view. While an ending is chosen in Extras, play that ending
        /// instead.
        /// </summary>
        public void onContinueGame(bool quick_load = false)
        {
            // An Extras replay starts from empty data without reading the save. A quick load from
            // the game over view skips this branch.
            if (SHOW_EXTRAS_ENDING != 0 && !quick_load)
            {
                StartGame(new GameData());
                ChangeArea("White", "View_1", false);
                return;
            }

            GameData data = (GameData)Load(typeof(GameData), "game.xml");
            // With no save file, nothing happens and the start menu stays.
            if (data == null)
            {
                return;
            }
            if (!quick_load)
            {
                // A quick load keeps SHOW_EXTRAS_ENDING as it is.
                SHOW_EXTRAS_ENDING = 0;
            }
            StartGame(data);
            // Set after StartGame, which resets it to false.
            m_quick_load = quick_load;
            // The saved item ids go into the new inventory that StartGame created.
            foreach (string id in data.m_items)
            {
                m_inventory.AddItem(id);
            }
            m_restore_music = true;
            // The saved camera rotation is applied once the view is built.
            ChangeArea(data.m_area, data.m_view, false, data.m_camera_rot);
        }

        protected void StartGame(GameData data)
        {
            // The old inventory is cleared before a new one replaces it.
            if (m_inventory != null)
            {
                m_inventory.Clear();
            }
            m_game_data = data;
            m_inventory = new Inventory.InventoryManager(this);
            m_quick_load = false;
            m_show_game_menu = false;
            // The game menu is set back to its main list with Resume selected, and left closed.
            m_game_menu.m_state = GameMenu.GAMEMENU_STATE.MENU;
            m_game_menu.m_selection = GameMenu.GAMEMENU_SELECTION.RESUME;
            m_hud.m_show_compass = false;
            // SCENE sends Update to UpdatePlay. No area is loaded here; callers queue one with
            // ChangeArea.
            m_state = GAME_STATE.SCENE;
        }

        /// <summary>
        /// Leaves the running game for the start menu.
        /// </summary>
        public void onGameOver()
        {
            // LeaveGame runs first, then the start menu opens.
            LeaveGame();
            ShowStartMenu();
        }

        /// <summary>
        /// Exit from the in-game menu, or the end of an ending replayed from Extras, which goes
        /// back to Extras on that ending's cell.
        /// </summary>
        public void onExitGame()
        {
            LeaveGame();
            // At the end of a replayed ending, Extras opens again and the replay flag is cleared.
            if (SHOW_EXTRAS_ENDING != 0)
            {
                m_state = GAME_STATE.EXTRAS;
                m_extras.Reset();
                SHOW_EXTRAS_ENDING = 0;
            }
            else
            {
                ShowStartMenu();
            }
        }

        protected void LeaveGame()
        {
            // The area is cleared, and the queued change and triggers are dropped, so a later
            // UpdatePlay has nothing to run.
            if (m_area != null)
            {
                m_area.Clear();
            }
            m_area = null;
            m_next_area = null;
            m_active_trigger = null;
            m_over_trigger = null;
            m_show_game_menu = false;
            m_hud.m_show_compass = false;
            m_hud.m_state = HUD.HUD_STATE.NONE;
            m_cursor.onOut();
            // Rumble and music are stopped. m_song is nulled so that the next PlayMusic starts its
            // track afresh.
            GamePad.SetVibration(PLAYER_INDEX, 0.0f, 0.0f);
            MediaPlayer.Stop();
            m_song = null;
        }

        /// <summary>
        /// The area goes with the game: its skybox render targets are static and would otherwise
        /// outlive this game's graphics device.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_area != null)
            {
                m_area.Clear();
                m_area = null;
            }
            base.Dispose(disposing);
        }

        public void onOptionsClosed()
        {
            // Options opened from the start menu run in the OPTIONS state. Otherwise they were
            // opened inside the in-game menu, which returns to its main list.
            if (m_state == GAME_STATE.OPTIONS)
            {
                m_state = GAME_STATE.START_MENU;
            }
            else
            {
                m_game_menu.m_state = GameMenu.GAMEMENU_STATE.MENU;
            }
        }

        public void onExtrasClosed()
        {
            m_state = GAME_STATE.START_MENU;
        }

        #endregion

        #region Areas, events and triggers

        public void ChangeArea(string area, string view, bool door = true)
        {
            // Only queues the change; it runs at the start of the next play update. Queuing again
            // before then replaces the earlier request. This overload clears any rotation, so the
            // view keeps its own.
            m_next_area = area;
            m_next_view = view;
            m_next_door = door;
            m_next_rotation = null;
        }

        public void ChangeArea(string area, string view, bool door, Vector2 rotation)
        {
            ChangeArea(area, view, door);
            // Set after the call above, which cleared it.
            m_next_rotation = rotation;
        }

        protected Area CreateArea(string name)
        {
            // Each name maps to one area class.
            switch (name)
            {
                case "Start": return new World.Start.Start();
                case "Outside": return new World.Outside.Outside();
                case "Outside.Outside_2": return new World.Outside.Outside_2();
                case "River": return new World.River.River();
                case "White": return new World.White.White();
                case "Cabin.Basement": return new World.Cabin.Basement.Basement();
                case "Cabin.Floor1.Room1": return new World.Cabin.Floor1.Room1.Room1();
                case "Cabin.Floor1.Room2": return new World.Cabin.Floor1.Room2.Room2();
                case "Cabin.Floor1.Room3": return new World.Cabin.Floor1.Room3.Room3();
                case "Cabin.Floor1.Room4": return new World.Cabin.Floor1.Room4.Room4();
                case "Cabin.Floor1.Room5": return new World.Cabin.Floor1.Room5.Room5();
                case "Cabin.Floor1.Room6": return new World.Cabin.Floor1.Room6.Room6();
                case "Cabin.Floor2.Room7": return new World.Cabin.Floor2.Room7.Room7();
                case "Cabin.Floor2.Room8": return new World.Cabin.Floor2.Room8.Room8();
                case "Cabin.Floor2.Room9": return new World.Cabin.Floor2.Room9.Room9();
                case "Cabin.Floor2.Artroom": return new World.Cabin.Floor2.Artroom.Artroom();
                case "Cabin.Floor2.Babyroom": return new World.Cabin.Floor2.Babyroom.Babyroom();
                case "Cabin.Floor2.Hallway": return new World.Cabin.Floor2.Hallway.Hallway();
            }
            // An unknown name throws, so a misspelled name given to ChangeArea fails at the next
            // play update.
            throw new ArgumentException("Unknown area " + name);
        }

        /// <summary>
        /// Runs the change asked for by ChangeArea at the start of a frame, outside the old
        /// area's code: the old area is cleared before the new one builds its views.
        /// </summary>
        protected void DoChangeArea()
        {
            string name = m_next_area;
            // Cleared first so this change runs once. A change queued by the new area during Load
            // or Init then runs on the following frame.
            m_next_area = null;
            if (m_next_door)
            {
                PlaySound(m_door_open);
            }

            // The old area is cleared before the new one loads.
            if (m_area != null)
            {
                m_area.Clear();
            }
            // The active trigger and the hovered trigger belong to the old area and are dropped.
            m_active_trigger = null;
            onCursorOut();

            m_area = CreateArea(name);
            m_area.Load(this);
            // The area name is kept in the game data for saves.
            m_game_data.m_area = name;
            // A change started by a running trigger ends the trigger state.
            if (m_state == GAME_STATE.ACTIVE_TRIGGER)
            {
                m_state = GAME_STATE.SCENE;
            }
            View view = m_area.GetView(m_next_view);
            m_area.SetCurrentView(view);
            // Init runs after the view is made current, and the saved rotation is applied after
            // Init.
            m_area.Init();
            if (m_next_rotation != null)
            {
                view.SetCameraRotation(m_next_rotation.Value);
            }

            if (m_restore_music)
            {
                m_restore_music = false;
                // GetSong returns null for a missing or bad index, which leaves the music silent.
                Song song = GetSong(m_game_data.GetState("Music"));
                if (song != null)
                {
                    PlayMusic(song);
                    // PlayMusic sets the level to 1; FadeInMusic then sees full level and restarts
                    // from 0, so the track rises over 2 seconds.
                    FadeInMusic();
                }
            }
        }

        public void HandleEvent(string s_event)
        {
            // Game-wide effects come first, then the event goes on to the current area.
            switch (s_event)
            {
                // Each unlock sets one flag in the settings, which are saved further down.
                case "UnlockEnding1": m_game_settings.m_extras_ending_1_unlocked = true; break;
                case "UnlockEnding2": m_game_settings.m_extras_ending_2_unlocked = true; break;
                case "UnlockEnding3": m_game_settings.m_extras_ending_3_unlocked = true; break;
                case "UnlockEnding4": m_game_settings.m_extras_ending_4_unlocked = true; break;
                case "UnlockEnding5": m_game_settings.m_extras_ending_5_unlocked = true; break;
                case "UnlockEnding6": m_game_settings.m_extras_ending_6_unlocked = true; break;
                case "UnlockEnding7": m_game_settings.m_extras_ending_7_unlocked = true; break;
                case "UnlockEnding8": m_game_settings.m_extras_ending_8_unlocked = true; break;
                // Answers to the tutorial question from UpdatePlay. Both return play to SCENE and
                // turn on cursor updates and the inventory, and they are not passed on to the
                // area.
                case "Game.onTutorialYes":
                case "Game.onTutorialNo":
                    if (s_event == "Game.onTutorialYes")
                    {
                        m_tutorial_state = TUTORIAL_STATE.MOVE_CURSOR;
                        m_game_data.SetState("Game.Tutorial", "1");
                    }
                    else
                    {
                        m_tutorial_state = TUTORIAL_STATE.NONE;
                        m_game_data.SetState("Game.Tutorial", "");
                    }
                    m_state = GAME_STATE.SCENE;
                    m_update_cursor = true;
                    m_inventory_enabled = true;
                    return;
            }
            // With the tutorial taken, the compass, once found, gets its own hint.
            if (s_event == "PickupCompass" && m_tutorial_state == TUTORIAL_STATE.NONE && m_game_data.GetState("Game.Tutorial") == "1")
            {
                m_tutorial_state = TUTORIAL_STATE.WAIT_FOR_COMPASS;
            }
            // The unlocks are kept where the full version keeps its settings.
            if (s_event.StartsWith("UnlockEnding") && !Guide.IsTrialMode)
            {
                SaveSettings();
            }

            // Between games there is no area, so only the game-wide part runs.
            if (m_area != null)
            {
                m_area.HandleEvent(s_event);
            }
        }

        public void ActivateTrigger(Trigger trigger)
        {
            // A null or disabled trigger is ignored, so callers can pass m_over_trigger or a
            // view's back trigger without checking them first.
            if (trigger != null && trigger.m_enabled)
            {
                trigger.Activate();
            }
        }

        public void onCursorOut()
        {
            // Clears the hover on both sides, so the next hover sets it again.
            m_over_trigger = null;
            m_cursor.onOut();
        }

        public int GetRandom(int min, int max)
        {
            // Both bounds are inclusive: GetRandom(1, 3) gives 1, 2 or 3.
            return m_random.Next(min, max + 1);
        }

        #endregion

        #region Sound and music

        public void PlaySound(SoundEffect sound, float volume = 1.0f, float pitch = 0.0f, float pan = 0.0f)
        {
            // A null sound is ignored.
            if (sound == null)
            {
                return;
            }
            // The volume is scaled by the setting times 0.1 and clamped to the range 0 to 1:
            // volume 1 with a setting of 7 plays at 0.7, and a result above 1 plays at 1.
            sound.Play(MathHelper.Clamp(volume * m_game_settings.m_sound_volume * 0.1f, 0.0f, 1.0f), pitch, pan);
        }

        /// <summary>
        /// Starts a looping track at the set volume. The track already playing is not restarted,
        /// only brought back up if it was faded out. The track is kept in the game data so a load
        /// can restart it.
        /// </summary>
        public void PlayMusic(Song song)
        {
            // Any fade is cancelled and the level is set to full.
            m_music_fade = 0.0f;
            m_music_level = 1.0f;
            ApplyMusicVolume();
            // Another track, or nothing playing, starts the song; the same track that is already
            // playing continues.
            if (song != m_song || MediaPlayer.State != MediaState.Playing)
            {
                m_song = song;
                MediaPlayer.Play(song);
            }
            // Stores the song's index in Songs, so m_music7 is stored as 5. A song that is not in
            // the list stores -1, which GetSong turns back into null.
            m_game_data.SetState("Music", Array.IndexOf(Songs(), song).ToString());
        }

        public void FadeInMusic()
        {
            // From full level, the fade restarts at 0. If a fade-out is partway through, for
            // example at 0.4, the fade-in climbs from there.
            if (m_music_level >= 1.0f)
            {
                m_music_level = 0.0f;
            }
            // At 0.5 per second, a full fade takes 2 seconds.
            m_music_fade = 0.5f;
        }

        public void FadeOutMusic()
        {
            // The level falls to 0 and stops there; the track keeps playing, silent.
            m_music_fade = -0.5f;
        }

        protected Song[] Songs()
        {
            // This order fixes the indices stored in saves, so reordering changes what an old save
            // restores.
            return new Song[] { m_music1, m_music2, m_music3, m_music4, m_music5, m_music7 };
        }

        protected Song GetSong(string index)
        {
            // "2" gives m_music3; "", "-1" or "9" gives null.
            int i;
            Song[] songs = Songs();
            if (int.TryParse(index, out i) && i >= 0 && i < songs.Length)
            {
                return songs[i];
            }
            return null;
        }

        protected void ApplyMusicVolume()
        {
            // level × setting × 0.1 × 0.5: at full level with a setting of 10, the music plays at
            // 0.5.
            MediaPlayer.Volume = m_music_level * m_game_settings.m_sound_volume * 0.1f * MUSIC_VOL_DEC_MULTI;
        }

        protected void UpdateMusic(TimeSpan elapsed)
        {
            if (m_music_fade == 0.0f)
            {
                return;
            }
            // At 60 fps with a fade of -0.5, the level drops by about 0.0083 a frame.
            m_music_level += m_music_fade * (float)elapsed.TotalSeconds;
            // When a bound is reached, the level is clamped and the fade ends.
            if (m_music_level <= 0.0f || m_music_level >= 1.0f)
            {
                m_music_level = MathHelper.Clamp(m_music_level, 0.0f, 1.0f);
                m_music_fade = 0.0f;
            }
            ApplyMusicVolume();
        }

        #endregion

        #region Saving

        protected static string SavePath(string file)
        {
            // A non-empty GAME_SAVE_DIR wins; otherwise the files go in a "Game" folder under the
            // user's application data.
            string dir = Environment.GetEnvironmentVariable(SAVE_DIR_VARIABLE);
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Game");
            }
            return Path.Combine(dir, file);
        }

        protected static object Load(Type type, string file)
        {
            string path = SavePath(file);
            // A missing file gives null, which callers treat as "use defaults" or "no save".
            if (!File.Exists(path))
            {
                return null;
            }
            // Content that does not deserialize throws from XmlSerializer and is not caught here.
            using (FileStream stream = File.OpenRead(path))
                return new XmlSerializer(type).Deserialize(stream);
        }

        protected static void Save(object data, string file)
        {
            string path = SavePath(file);
            // Creates the folder on first save; File.Create overwrites an existing file.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
                new XmlSerializer(data.GetType()).Serialize(stream, data);
        }

        public void SaveSettings()
        {
            Save(m_game_settings, "settings.xml");
        }

        public void SaveGameData()
        {
            // The inventory's item ids are copied in before writing, so the file holds the carried
            // items.
            m_game_data.m_items = m_inventory.GetItemIds();
            Save(m_game_data, "game.xml");
            // From now on the start menu shows Continue.
            m_game_data_found = true;
        }

        #endregion

        #region Update

        /// <summary>
        /// True on the frame a button goes down; the latch holds it until it is let go.
        /// </summary>
        public bool Pressed(bool down, ref bool latch)
        {
            // A button held over frames 1 to 3 gives true, false, false, and a frame with it up
            // resets the latch. The latch only sees a release when Pressed is called, so a button
            // checked on only some frames can miss its release.
            if (!down)
            {
                latch = false;
                return false;
            }
            if (latch)
            {
                return false;
            }
            latch = true;
            return true;
        }

        protected override void Update(GameTime gameTime)
        {
            TimeSpan elapsed = gameTime.ElapsedGameTime;
            KeyboardState KS = Keyboard.GetState();
            GamePadState GS = GamePad.GetState(PLAYER_INDEX);

            // Music fades run in every state.
            UpdateMusic(elapsed);

            switch (m_state)
            {
                case GAME_STATE.INTRO:
                    m_intro.Update(elapsed);
                    break;
                case GAME_STATE.START_MENU:
                    UpdateStartMenu(KS, GS);
                    break;
                case GAME_STATE.OPTIONS:
                    m_options_menu.Update(elapsed);
                    break;
                case GAME_STATE.CONTROLS:
                    // The controls screen only closes with B.
                    if (Pressed(GS.Buttons.B == ButtonState.Pressed || KS.IsKeyDown(Keys.B), ref m_b_pressed))
                    {
                        m_state = GAME_STATE.START_MENU;
                    }
                    break;
                case GAME_STATE.EXTRAS:
                    m_extras.Update(elapsed);
                    break;
                // SCENE, ASK_TUTORIAL, ACTIVE_TRIGGER and TUTORIAL all count as play.
                default:
                    UpdatePlay(elapsed, KS, GS);
                    break;
            }

            // A volume change made in the options reaches the looping sounds of the area.
            if (m_volume_changed)
            {
                m_volume_changed = false;
                if (m_area != null)
                {
                    HandleEvent("VolumeChanged");
                }
            }

            base.Update(gameTime);
        }

        protected void UpdateStartMenu(KeyboardState KS, GamePadState GS)
        {
            START_SELECTION first = FirstStartSelection();
            // The stick counts once it is past 0.2 either way.
            if (Pressed(GS.DPad.Down == ButtonState.Pressed || GS.ThumbSticks.Left.Y < -0.2f || KS.IsKeyDown(Keys.Down), ref m_down_pressed))
            {
                // Down from Exit wraps to the first entry.
                if (m_start_selection == START_SELECTION.EXIT)
                {
                    m_start_selection = first;
                }
                else
                {
                    m_start_selection = m_start_selection + 1;
                }
            }
            if (Pressed(GS.DPad.Up == ButtonState.Pressed || GS.ThumbSticks.Left.Y > 0.2f || KS.IsKeyDown(Keys.Up), ref m_up_pressed))
            {
                // Up from the first entry wraps to Exit; without a save that is Up from New game,
                // so Continue is never selected.
                if (m_start_selection == first)
                {
                    m_start_selection = START_SELECTION.EXIT;
                }
                else
                {
                    m_start_selection = m_start_selection - 1;
                }
            }

            if (Pressed(GS.Buttons.A == ButtonState.Pressed || KS.IsKeyDown(Keys.Enter) || KS.IsKeyDown(Keys.A), ref m_a_pressed))
            {
                switch (m_start_selection)
                {
                    // If the save cannot be found, nothing happens and the start menu stays.
                    case START_SELECTION.CONTINUE: onContinueGame(); break;
                    case START_SELECTION.NEW_GAME: onNewGame(); break;
                    case START_SELECTION.OPTIONS: m_state = GAME_STATE.OPTIONS; break;
                    case START_SELECTION.CONTROLS: m_state = GAME_STATE.CONTROLS; break;
                    case START_SELECTION.EXTRAS:
                        m_extras.Reset();
                        m_state = GAME_STATE.EXTRAS;
                        break;
                    // Exit ends the game loop.
                    case START_SELECTION.EXIT: Exit(); break;
                }
            }
        }

        protected void UpdatePlay(TimeSpan elapsed, KeyboardState KS, GamePadState GS)
        {
            // A queued change runs before anything else reads m_area.
            if (m_next_area != null)
            {
                DoChangeArea();
            }
            if (m_area == null)
            {
                return;
            }

            // While the in-game menu is open, only the menu updates, so the area, HUD, triggers
            // and cursor stand still.
            if (m_show_game_menu)
            {
                m_game_menu.Update(elapsed);
                return;
            }

            bool inventory_idle = m_inventory.m_state == Inventory.INVENTORY_STATE.IDLE;
            // Pressed comes first in the condition, so its latch follows the button even when the
            // menu cannot open.
            if (Pressed(GS.Buttons.Start == ButtonState.Pressed || KS.IsKeyDown(Keys.Escape), ref m_start_pressed) &&
                m_game_menu_enabled && inventory_idle && !m_hud.IsShowingText())
            {
                GamePad.SetVibration(PLAYER_INDEX, 0.0f, 0.0f);
                m_show_game_menu = true;
                m_game_menu.m_state = GameMenu.GAMEMENU_STATE.MENU;
                m_game_menu.m_selection = GameMenu.GAMEMENU_SELECTION.RESUME;
                // Rumble is stopped, and the area gets a Game.Pause event.
                HandleEvent("Game.Pause");
                m_inventory.onGameMenu();
                return;
            }

            // An answer or a pickup may leave the game.
            m_hud.Update(elapsed);
            m_inventory.Update(elapsed);
            if (m_area == null)
            {
                return;
            }

            // Asked once no trigger is running and no text is shown. The game-data flag is
            // cleared, and TUTORIAL holds play until an answer arrives through HandleEvent.
            if (m_state == GAME_STATE.ASK_TUTORIAL && m_active_trigger == null && !m_hud.IsShowingText())
            {
                m_game_data.SetState("AskTutorial", "");
                m_state = GAME_STATE.TUTORIAL;
                m_hud.ShowAsk("Do you want to play the tutorial?", "YES", "NO", "Game.onTutorialYes", "Game.onTutorialNo", true);
            }

            View view = m_area.m_current_view;
            if (m_update_cursor && view != null)
            {
                // With the navigator on, the cursor stays centred.
                m_cursor.Update(elapsed, view.m_enable_navigator);
                Trigger over = null;
                // While a trigger runs there is no hover search, so any hover is cleared below.
                if (m_active_trigger == null)
                {
                    foreach (Trigger trigger in view.m_triggers)
                    {
                        // With overlapping triggers, the last one in the view's list wins.
                        if (trigger.m_enabled && trigger.Collide())
                        {
                            over = trigger;
                        }
                    }
                }
                // onCursorOut and onOver run only when the hovered trigger changes, not on every
                // frame.
                if (over == null)
                {
                    if (m_over_trigger != null)
                    {
                        onCursorOut();
                    }
                }
                else if (over != m_over_trigger)
                {
                    m_over_trigger = over;
                    m_cursor.onOver(over);
                }
            }

            // The area's update may leave the game, hence the check that follows.
            m_area.Update(elapsed);
            if (m_area == null)
            {
                return;
            }
            if (m_active_trigger != null)
            {
                m_active_trigger.Update(elapsed);
            }

            // Presses a view has taken for itself this frame are already latched.
            bool ready = m_state == GAME_STATE.SCENE && m_active_trigger == null && m_input_enabled &&
                m_inventory.m_state == Inventory.INVENTORY_STATE.IDLE && !m_hud.IsShowingText();
            // As with Start, Pressed is evaluated before ready, so the latch stays in step.
            if (Pressed(GS.Buttons.A == ButtonState.Pressed || KS.IsKeyDown(Keys.A) || KS.IsKeyDown(Keys.Enter), ref m_a_pressed) && ready)
            {
                ActivateTrigger(m_over_trigger);
            }
            // Back needs the HUD to be showing its back or cancel prompt.
            if (Pressed(GS.Buttons.B == ButtonState.Pressed || KS.IsKeyDown(Keys.B), ref m_b_pressed) && ready &&
                m_area.m_current_view != null && (m_hud.m_state == HUD.HUD_STATE.BACK || m_hud.m_state == HUD.HUD_STATE.CANCEL))
            {
                ActivateTrigger(m_area.m_current_view.m_back_trigger);
            }
            // The compass toggles only while the Compass item is carried; the first toggle ends
            // the WAIT_FOR_COMPASS step.
            if (Pressed(GS.Buttons.X == ButtonState.Pressed || KS.IsKeyDown(Keys.C), ref m_x_pressed) && ready && m_inventory.FindItem("Compass"))
            {
                m_hud.m_show_compass = !m_hud.m_show_compass;
                if (m_tutorial_state == TUTORIAL_STATE.WAIT_FOR_COMPASS)
                {
                    m_tutorial_state = TUTORIAL_STATE.NONE;
                }
            }

            UpdateTutorial(KS, GS);
        }

        /// <summary>
        /// The tutorial: each step's hint is shown once, when the step is reached. Looking around
        /// moves on to finding an item; the inventory takes it on from the pickup.
        /// </summary>
        protected void UpdateTutorial(KeyboardState KS, GamePadState GS)
        {
            // Hints wait while a trigger, a text or any non-SCENE state holds the screen.
            if (m_state != GAME_STATE.SCENE || m_active_trigger != null || m_hud.IsShowingText())
            {
                return;
            }

            // A new step shows its hint once and ends the frame, so the step check waits for the
            // next frame. NONE shows nothing but is still recorded.
            if (m_tutorial_state != m_shown_tutorial_state)
            {
                m_shown_tutorial_state = m_tutorial_state;
                switch (m_tutorial_state)
                {
                    case TUTORIAL_STATE.MOVE_CURSOR:
                        m_hud.ShowText("Look around with the left stick or the arrow keys.", true);
                        break;
                    case TUTORIAL_STATE.WAIT_FOR_PICKUP:
                        m_hud.ShowText("Point at something and press A to use it. Find something to pick up.", true);
                        break;
                    case TUTORIAL_STATE.INVENTORY:
                        m_hud.ShowText("Press Y or I to open the inventory.", true);
                        break;
                    case TUTORIAL_STATE.WAIT_FOR_COMPASS:
                        m_hud.ShowText("Press X or C to show the compass.", true);
                        break;
                }
                return;
            }

            // Any stick or arrow input moves on from the first step.
            if (m_tutorial_state == TUTORIAL_STATE.MOVE_CURSOR &&
                (GS.ThumbSticks.Left != Vector2.Zero || KS.IsKeyDown(Keys.Left) || KS.IsKeyDown(Keys.Right) || KS.IsKeyDown(Keys.Up) || KS.IsKeyDown(Keys.Down)))
            {
                m_tutorial_state = TUTORIAL_STATE.WAIT_FOR_PICKUP;
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// The world, with the HUD, inventory and cursor, is drawn into m_RT and shown on the
        /// back buffer; screens and menus are drawn on the back buffer over it, so a menu that
        /// presents a frame by hand (the saving notice) shows it. A menu that draws into m_RT
        /// itself (the controls) has that shown instead. The overlay comes last.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // The play states are the ones Update sends to UpdatePlay.
            bool play = m_state != GAME_STATE.INTRO && m_state != GAME_STATE.START_MENU && m_state != GAME_STATE.OPTIONS &&
                m_state != GAME_STATE.CONTROLS && m_state != GAME_STATE.EXTRAS;
            if (play)
            {
                DrawPlay();
            }

            GraphicsDevice.SetRenderTarget(null);
            GraphicsDevice.Clear(Color.Black);
            if (play)
            {
                // The play frame goes on the back buffer before any screen or menu is drawn over
                // it.
                DrawTarget();
            }

            switch (m_state)
            {
                case GAME_STATE.INTRO:
                    m_intro.Draw(m_SB);
                    break;
                case GAME_STATE.START_MENU:
                    DrawStartMenu();
                    break;
                case GAME_STATE.OPTIONS:
                    DrawBackground();
                    m_options_menu.Draw(m_SB);
                    break;
                case GAME_STATE.CONTROLS:
                    DrawControls();
                    break;
                case GAME_STATE.EXTRAS:
                    m_extras.Draw(m_SB);
                    break;
                default:
                    if (m_show_game_menu)
                    {
                        m_game_menu.Draw(m_SB);
                    }
                    break;
            }

            // A target still set after the menus is unset, and m_RT is shown again; otherwise the
            // overlay would draw into that target too.
            if (GraphicsDevice.GetRenderTargets().Length > 0)
            {
                GraphicsDevice.SetRenderTarget(null);
                DrawTarget();
            }
            // The overlay goes over everything else.
            m_overlay.Draw(m_SB);

            base.Draw(gameTime);
        }

        protected void DrawTarget()
        {
            // Opaque, since m_RT covers the whole screen and replaces what lies under it.
            m_SB.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
            m_SB.Draw(m_RT, VIEW_RECT, Color.White);
            m_SB.End();
        }

        protected void DrawPlay()
        {
            GraphicsDevice.SetRenderTarget(m_RT);
            // Cleared to black each frame; with no area it stays black.
            GraphicsDevice.Clear(Color.Black);
            if (m_area == null)
            {
                return;
            }
            m_area.Draw(m_SB);
            // Set again because the area's drawing may end on another target, and the HUD,
            // inventory and cursor must land in m_RT.
            GraphicsDevice.SetRenderTarget(m_RT);
            if (m_active_trigger != null)
            {
                m_active_trigger.Draw(m_SB);
            }
            m_hud.Draw(m_SB);
            m_inventory.Draw(m_SB);
            // The cursor is hidden while the HUD shows text.
            if (m_show_cursor && !m_hud.IsShowingText())
            {
                m_cursor.Draw(m_SB);
            }
        }

        /// <summary>
        /// The menu backdrop of GameMenu: the background at 25% under the fade at 75%.
        /// </summary>
        protected void DrawBackground()
        {
            m_SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            m_SB.Draw(m_bkg, VIEW_RECT, Color.White * 0.25f);
            m_SB.Draw(m_fade_texture, VIEW_RECT, Color.White * 0.75f);
            m_SB.End();
        }

        protected void DrawStartMenu()
        {
            DrawBackground();
            m_SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // Entries are stacked downward from y = 300, each directly under the previous one.
            Vector2 position = new Vector2(0, 300);
            for (START_SELECTION s = START_SELECTION.CONTINUE; s <= START_SELECTION.EXIT; s++)
            {
                // Without a save, Continue is skipped and the other entries move up.
                if (s == START_SELECTION.CONTINUE && !m_game_data_found)
                {
                    continue;
                }
                // The texture array is in the same order as the enum values.
                Texture2D entry = m_start_entries[(int)s];
                // Centred: a 400-pixel-wide entry is drawn at x = 440.
                position.X = (VIEW_RECT.Width - entry.Width) / 2;
                // The selected entry is tinted red, as in the game menu.
                Color color;
                if (s == m_start_selection)
                {
                    color = new Color(255, 30, 30, 255);
                }
                else
                {
                    color = Color.White;
                }
                m_SB.Draw(entry, position, color);
                position.Y += entry.Height;
            }
            m_SB.End();
        }

        protected void DrawControls()
        {
            m_SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // Extends 20 pixels past TS_AREA on every side, giving (44, 16, 1192, 688).
            m_SB.Draw(m_controls_bkg, new Rectangle(TS_AREA.X - 20, TS_AREA.Y - 20, TS_AREA.Width + 40, TS_AREA.Height + 40), Color.White);
            string s = "BACK";
            Vector2 dim = m_font.MeasureString(s);
            // The label's bottom-right corner sits on TS_AREA's bottom-right corner.
            Vector2 pos = new Vector2(TS_AREA.Right - dim.X, TS_AREA.Bottom - dim.Y);
            // A black copy 1 pixel right and 2 down serves as a shadow.
            m_SB.DrawString(m_font, s, pos + new Vector2(1, 2), Color.Black);
            m_SB.DrawString(m_font, s, pos, Color.White);
            // The B button is drawn 10 pixels to the left of the label, top-aligned with it.
            m_SB.Draw(m_b_button, new Vector2(pos.X - m_b_button.Width - 10, pos.Y), Color.White);
            m_SB.End();
        }

        #endregion
    }
}
