using System.Collections.Generic;
using Prototype.Audio;

namespace Prototype
{
    /// <summary>
    /// Plays sounds by name. Each stream group has one container, made the first time it is asked
    /// for.
    /// </summary>
    public static class AudioController
    {
        public static bool debug_mode = false;

        private static Dictionary<StreamGroup, AudioStreamContainer> groups = new Dictionary<StreamGroup, AudioStreamContainer>();

        public static AudioStreamContainer GetGroup(StreamGroup group)
        {
            AudioStreamContainer container;
            if (!groups.TryGetValue(group, out container))
            {
                container = new AudioStreamContainer(group);
                groups.Add(group, container);
            }

            return container;
        }

        /// <summary>
        /// The handler is not started: set it up, then call Start.
        /// </summary>
        public static AudioHandler Play(string snd_name)
        {
            return new AudioHandler(snd_name);
        }

        public static void PlaySound(string snd_name, StreamGroup group = StreamGroup.FX, float volume = 1f)
        {
            Play(snd_name).SetGroup(group).SetVolume(volume).Start();
        }

        /// <summary>
        /// MUSIC is a solo group, so the new track stops the one playing.
        /// </summary>
        public static void PlayMusic(string snd_name)
        {
            Play(snd_name).SetGroup(StreamGroup.MUSIC).SetLoop(true).Start();
        }

        public static bool IsSoundPlaying(string snd_name)
        {
            foreach (AudioStreamContainer container in groups.Values)
            {
                if (container.IsSoundPlaying(snd_name))
                {
                    return true;
                }
            }

            return false;
        }

        public static void StopSound(string snd_name)
        {
            foreach (AudioStreamContainer container in groups.Values)
            {
                container.StopSound(snd_name);
            }
        }
    }
}
