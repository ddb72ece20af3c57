using System.Collections.Generic;

namespace Game.Tests
{
    /// <summary>
    /// A view that writes down the events and resets that reach it.
    /// </summary>
    public class ProbeView : View
    {
        public List<string> m_log = new List<string>();

        public ProbeView(Game game, Area room) : base(game, room)
        {
            m_name = "Probe";
        }

        public override void Reset()
        {
            base.Reset();
            m_log.Add("Reset");
        }

        public override void HandleEvent(string s_event)
        {
            m_log.Add(s_event);
            base.HandleEvent(s_event);
        }
    }
}
