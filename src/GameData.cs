/*
 * The state of one game: every saved key and value, the area, view and camera rotation to resume
 * at and the items carried. An unset key reads as "".
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Game
{
    public class GameData
    {
        public List<GameState> m_states = new List<GameState>();
        public string m_area = "";
        public string m_view = "";
        public Vector2 m_camera_rot;
        public List<string> m_items = new List<string>();

        public string GetState(string id)
        {
            foreach (GameState state in m_states)
            {
                if (state.m_id == id)
                {
                    return state.m_state;
                }
            }
            return "";
        }

        public void SetState(string id, string value)
        {
            for (int i = 0; i < m_states.Count; i++)
            {
                if (m_states[i].m_id == id)
                {
                    m_states[i] = new GameState(id, value);
                    return;
                }
            }
            m_states.Add(new GameState(id, value));
        }
    }
}
