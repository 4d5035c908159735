/*
 * Defines the audio groups and their fixed rules: MUSIC follows the music setting and is solo, so
 * starting a sound there first stops the rest of its group, while FX and VOICE follow the sounds
 * setting. Default group volumes are 0.8 for FX and MUSIC and 1 for VOICE.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Prototype.Audio
{
    public enum StreamGroup
    {
        FX,
        VOICE,
        MUSIC
    }

    public class Common : MonoBehaviour
    {
        public static readonly List<StreamGroup> music_like_streams
                   = new List<StreamGroup>() { StreamGroup.MUSIC };

        public static bool IsGroupSettingsMuted(StreamGroup group)
        {
            if (Common.music_like_streams.Contains(group))
            {
                return !GameSettings.IsMusicEnabled();
            }

            return !GameSettings.IsSoundsEnabled();
        }

        public static float GetGroupVolume(StreamGroup group)
        {
            switch (group)
            {
                case StreamGroup.FX:
                    return 0.8f;
                case StreamGroup.VOICE:
                    return 1f;
                case StreamGroup.MUSIC:
                    return 0.8f;
                default:
                    return 1f;
            }
        }

        public static bool IsSoloGroup(StreamGroup group)
        {
            return group == StreamGroup.MUSIC;
        }
    }
}
