using System;
using UnityEngine;
using Prototype.Audio;

namespace Prototype
{
    /// <summary>
    /// The player's music, sounds and vibration switches, kept in PlayerPrefs. Each is on until the
    /// player switches it off.
    /// </summary>
    public static class GameSettings
    {
        private const string MusicKey = "MusicEnabled";
        private const string SoundsKey = "SoundsEnabled";
        private const string VibroKey = "VibroEnabled";

        public static bool IsMusicEnabled()
        {
            return PlayerPrefs.GetInt(MusicKey, 1) == 1;
        }

        public static bool IsSoundsEnabled()
        {
            return PlayerPrefs.GetInt(SoundsKey, 1) == 1;
        }

        public static bool IsVibroEnabled()
        {
            return PlayerPrefs.GetInt(VibroKey, 1) == 1;
        }

        public static void EnableMusic(bool param)
        {
            PlayerPrefs.SetInt(MusicKey, param ? 1 : 0);
            MuteGroups(true, !param);
        }

        public static void EnableSounds(bool param)
        {
            PlayerPrefs.SetInt(SoundsKey, param ? 1 : 0);
            MuteGroups(false, !param);
        }

        public static void EnableVibro(bool param)
        {
            PlayerPrefs.SetInt(VibroKey, param ? 1 : 0);
        }

        /// <summary>
        /// Mutes what plays now in the groups that follow the music setting, or in all the others.
        /// Streams that start later read the setting themselves.
        /// </summary>
        private static void MuteGroups(bool music_like, bool mute)
        {
            foreach (StreamGroup group in Enum.GetValues(typeof(StreamGroup)))
            {
                if (Common.music_like_streams.Contains(group) == music_like)
                {
                    AudioController.GetGroup(group).Mute(mute);
                }
            }
        }
    }
}
