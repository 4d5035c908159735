/*
 * Pools the AudioStreams of one group and broadcasts group-wide commands to them. GetStream hands
 * out a queued idle stream or creates one on a shared GameObject that survives scene loads, and
 * each stream returns to the queue through its OnPlaybackComplete. Streams subscribe while
 * playing, so stop, mute, volume and playing queries reach only busy streams, and CounterCallback
 * lets every subscriber add to one shared count.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Prototype.Audio
{
    public class AudioStreamContainer
    {
        #region Public variables

        public event CounterCallback OnStopSound;
        public event CounterCallback OnSoundPlayingRequest;
        public event Action<float> OnGroupVolumeChanged;
        public event Action<bool> OnGroupMuted;

        public float Volume
        {
            get { return volume; }
            set 
            { 
                // The event fires before the field changes, so streams can still read the old
                // group volume to keep their relative volume.
                if (OnGroupVolumeChanged != null)
                {
                    OnGroupVolumeChanged(value);
                }

                volume = value;
            }
        }

        public bool Solo
        {
            get { return Common.IsSoloGroup(group); }
        }

        #endregion

        #region Constructors & Destructors

        public AudioStreamContainer(StreamGroup group)
        {
            this.group = group;
            // The initial volume comes from the fixed group defaults.
            volume = Common.GetGroupVolume(group);
            src_parent = new GameObject("[" + group + "] AudioSources");
            GameObject.DontDestroyOnLoad(src_parent);
        }

        /// <summary>
        /// The counter passes by reference through every subscriber of the multicast delegate, so
        /// each one adds to the same total.
        /// </summary>
        public delegate void CounterCallback(string snd_name, ref int counter);

        #endregion

        #region Private Methods

        public AudioStream CreateStream()
        {
            LogMessage("Creating new stream on group " + group);
            AudioStream stream = new AudioStream(src_parent.AddComponent<AudioSource>());
            // Subscribed once for the stream's whole life, so every completed playback queues it
            // again.
            stream.OnPlaybackComplete += EnqueueStream;
            return stream;
        }

        private void EnqueueStream(AudioStream stream)
        {
            container.Enqueue(stream);
        }

        public StreamGroup GetStreamType()
        {
            return group;
        }

        private AudioStream DequeueStream()
        {
            AudioStream stream = null;

            if (container.Count > 0)
            {
                stream = container.Dequeue();
            }

            return stream;
        }

        #endregion

        #region Public methods

        public int StopSound(string snd_name)
        {
            LogMessage("StopSound " + snd_name);
            int count = 0;

            // An empty name stops nothing and returns 0; only Release passes null to reach every
            // stream.
            if (!string.IsNullOrEmpty(snd_name) && OnStopSound != null)
            {
                OnStopSound(snd_name, ref count);
            }

            return count;
        }
        
        public void Mute(bool param)
        {
            // The stored flag is read by streams started later through their mute setter; playing
            // streams are told through the event.
            mute = param;
            if (OnGroupMuted != null)
            {
                OnGroupMuted(param);
            }
        }

        public bool IsMuted()
        {
            return mute;
        }

        public void Release()
        {
            int dummy = 0;
            if (OnStopSound != null)
            {
                OnStopSound(null, ref dummy);
            }
        }

        public bool IsSoundPlaying(string snd_name)
        {
            // True when at least one playing stream in this group holds a clip with exactly this
            // name.
            int count = 0;
            if (OnSoundPlayingRequest != null)
            {
                OnSoundPlayingRequest(snd_name, ref count);
            }

            return count > 0;
        }

        internal AudioStream GetStream()
        {
            // A new AudioSource is added only when no idle stream is queued.
            AudioStream stream = DequeueStream();
            if (stream == null)
            {
                stream = CreateStream();
            }

            return stream;
        }

        public void LogMessage(string msg, bool error = false)
        {
            msg = "AudioStreamContainer<" + group + ">: " + msg;
            if (error)
            {
                Debug.LogError(msg);
            }
            else if (AudioController.debug_mode)
            {
                Debug.Log(msg);
            }
        }

        #endregion

        #region PRIVATE

        private GameObject src_parent;
        private Queue<AudioStream> container = new Queue<AudioStream>();
        private StreamGroup group;
        private float volume;
        private bool mute;

        #endregion
    }
}
