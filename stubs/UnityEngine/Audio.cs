// Stand-in for the Unity engine's audio: sources keep a clock over their clip and print what starts playing; no sound.
using System;
using System.IO;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        // The length comes from the wave file's header: data bytes over bytes per second.
        internal static AudioClip FromWav(string file)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                reader.ReadBytes(12);
                int byteRate = 0;
                while (true)
                {
                    string chunk = new string(reader.ReadChars(4));
                    int size = reader.ReadInt32();
                    if (chunk == "data") return new AudioClip { length = (float)size / byteRate };
                    byte[] body = reader.ReadBytes(size + size % 2);
                    if (chunk == "fmt ") byteRate = BitConverter.ToInt32(body, 8);
                }
            }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float time { get; set; }
        public bool isPlaying { get { return playing && !paused; } }

        // A paused source goes on from where it was; otherwise the clip starts from the beginning.
        public void Play()
        {
            if (clip == null) return;
            if (playing && paused)
            {
                paused = false;
                return;
            }
            playing = true;
            time = 0f;
            // Unlike Unity, where Play outputs the clip's sound, this stub only prints a line, and
            // its time moves on only when Advance is called.
            Debug.Log("AudioSource: '" + clip.name + "' plays on " + gameObject.name + (loop ? " (loop)" : "") + (mute ? " (muted)" : ""));
        }

        public void Pause() { paused = playing; }

        public void Stop()
        {
            playing = paused = false;
            time = 0f;
        }

        internal void Advance(float dt)
        {
            if (!isPlaying || (AudioListener.pause && !ignoreListenerPause)) return;
            time += dt * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }
}
