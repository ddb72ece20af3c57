/*
 * The player's settings: brightness and sound volume on a 0-10 scale and the unlocked extras and
 * endings. Written by Game.SaveSettings (never in the trial) and read at start.
 */
namespace Game
{
    public class GameSettings
    {
        public int m_brightness = 5;
        public int m_sound_volume = 10;

        public bool m_extras1_unlocked;
        public bool m_extras2_unlocked;
        public bool m_extras3_unlocked;
        public bool m_extras4_unlocked;
        public bool m_extras5_unlocked;
        public bool m_extras6_unlocked;
        public bool m_extras7_unlocked;
        public bool m_extras8_unlocked;

        public bool m_extras_ending_1_unlocked;
        public bool m_extras_ending_2_unlocked;
        public bool m_extras_ending_3_unlocked;
        public bool m_extras_ending_4_unlocked;
        public bool m_extras_ending_5_unlocked;
        public bool m_extras_ending_6_unlocked;
        public bool m_extras_ending_7_unlocked;
        public bool m_extras_ending_8_unlocked;
    }
}
