// Stand-in for the Master Audio plugin's DarkTonic.MasterAudio.MasterAudio and PersistentAudioSettings
// (not the real plugin): the calls the game makes. A custom event starts the sounds wired to it in the scene; nothing
// is wired and nothing plays here, so the event is accepted and ends there.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        /// <summary>
        /// Fires the named custom event at a position. No sound groups listen headless.
        /// </summary>
        public static void FireCustomEvent(string type, Vector3 originPoint, bool logDupe = true)
        {
        }
    }

    /// <summary>
    /// The player's mute choices, kept in PlayerPrefs; null until one is made.
    /// </summary>
    public static class PersistentAudioSettings
    {
        public static bool? MusicMuted
        {
            get { return Read("MusicMuted"); }
            set { Write("MusicMuted", value); }
        }

        public static bool? MixerMuted
        {
            get { return Read("MixerMuted"); }
            set { Write("MixerMuted", value); }
        }

        static bool? Read(string key)
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) != 0 : (bool?)null;
        }

        static void Write(string key, bool? value)
        {
            if (value.HasValue)
                PlayerPrefs.SetInt(key, value.Value ? 1 : 0);
            else
                PlayerPrefs.DeleteKey(key);
        }
    }
}
