/*
 * Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE's Guide, store and sign-in),
 * which MonoGame does not serve. The store answers unpaid: IsTrialMode is true, so the trial
 * limits of the game stay in force; only a test may set SimulateTrialMode to false. There is no
 * marketplace, message boxes are written to the console and answered at once with the focused
 * button, and the one signed-in gamer is the local OS user on PlayerIndex.One.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public static class Guide
    {
        public static bool SimulateTrialMode = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new InvalidOperationException("The marketplace is not available.");
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + text + " [" + string.Join(" | ", buttons) + "]");
            MessageBoxResult result = new MessageBoxResult(state, focusButton);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((MessageBoxResult)result).m_button;
        }

        private class MessageBoxResult : IAsyncResult
        {
            public int? m_button;
            private object m_state;

            public MessageBoxResult(object state, int? button)
            {
                m_state = state;
                m_button = button;
            }

            public object AsyncState { get { return m_state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class Gamer
    {
        public string Gamertag;

        public static List<SignedInGamer> SignedInGamers = new List<SignedInGamer> { new SignedInGamer(Environment.UserName, PlayerIndex.One) };
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex;

        public SignedInGamer(string gamertag, PlayerIndex index)
        {
            Gamertag = gamertag;
            PlayerIndex = index;
        }
    }
}
