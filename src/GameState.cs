/*
 * Pairs a saved game state key with its string value.
 */
namespace Game
{
    public struct GameState
    {
        public string m_id;
        public string m_state;

        public GameState(string id, string state)
        {
            m_id    = id;
            m_state = state;
        }
    }
}
