using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One Game at a time: every test that starts the game is in this collection.
    /// </summary>
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection { }

    /// <summary>
    /// Starts the real Game as Program.cs does and runs it one frame at a time. Keys are pressed
    /// through MonoGame's own keyboard list, which RunOneFrame does not refill from SDL. Saves go
    /// to a folder of the test's own.
    /// </summary>
    public sealed class Driver : IDisposable
    {
        static readonly FieldInfo s_keys = typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static);

        public readonly Game m_game;
        public readonly string m_save_dir;

        public Driver()
        {
            m_save_dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(Game.SAVE_DIR_VARIABLE, m_save_dir);
            Hold();
            m_game = new Game();
            m_game.RunOneFrame();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                m_game.RunOneFrame();
            }
        }

        public void Hold(params Keys[] keys)
        {
            s_keys.SetValue(null, new List<Keys>(keys));
        }

        /// <summary>
        /// Holds the key for the given frames, then lets go for one frame.
        /// </summary>
        public void Press(Keys key, int frames = 1)
        {
            Hold(key);
            Frames(frames);
            Hold();
            Frames(1);
        }

        /// <summary>
        /// Runs frames until the condition holds; false if it never did.
        /// </summary>
        public bool Until(Func<bool> condition, int max_frames = 600)
        {
            for (int i = 0; i < max_frames; i++)
            {
                if (condition())
                {
                    return true;
                }
                m_game.RunOneFrame();
            }
            return condition();
        }

        /// <summary>
        /// Skips the intro the way it ends itself.
        /// </summary>
        public void StartMenu()
        {
            m_game.onIntroFinished();
            Frames(1);
        }

        /// <summary>
        /// A new game from the start menu, moved on to the given area and view, with game data
        /// states (key, value, ...) set before the area loads, as a load would have them.
        /// </summary>
        public void Enter(string area, string view, params string[] states)
        {
            StartMenu();
            m_game.onNewGame();
            for (int i = 0; i + 1 < states.Length; i += 2)
            {
                m_game.m_game_data.SetState(states[i], states[i + 1]);
            }
            m_game.ChangeArea(area, view, false);
            Frames(2);
        }

        /// <summary>
        /// The private state of a view where nothing public shows it.
        /// </summary>
        public static object Get(object o, string field)
        {
            return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static void Set(object o, string field, object value)
        {
            o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
        }

        public void Dispose()
        {
            Hold();
            m_game.Dispose();
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = true;
            if (Directory.Exists(m_save_dir))
            {
                Directory.Delete(m_save_dir, true);
            }
        }
    }
}
