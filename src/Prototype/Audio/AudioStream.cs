/*
 * Wraps one AudioSource as a reusable stream that plays a clip, stops itself after the clip's
 * length and reports completion. Play subscribes the stream to its container's group events (stop
 * by name, volume, mute, playing queries), and Stop removes those subscriptions, clears the
 * container and raises OnPlaybackComplete, through which the container pools the stream again. A
 * delayed call, the stop monitor, ends non-looping playback; a locker tween replaces it, and while
 * locked Stop completes the tween instead of stopping, leaving the tween's completion to unlock
 * and stop.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Audio;
using DG.Tweening;

namespace Prototype.Audio
{
    public class AudioStream
    {
        #region Public variables

        public bool ignoreListenerPause
        {
            get { return src.ignoreListenerPause; }
        }

        public event Action<AudioStream> OnPlaybackComplete;
        public event Action<AudioStream, bool> OnPause;

        public AudioMixerGroup outputMixerGroup
        {
            get { return src.outputAudioMixerGroup; }
            set { src.outputAudioMixerGroup = value; }
        }

        public float timeLeft
        {
            get 
            {
                // 0 when idle and -1 while looping; otherwise clip length minus play position, in
                // clip seconds without regard to pitch.
                if (!is_busy)
                {
                    return 0f;
                }

                if (src.loop)
                {
                    return -1f;
                }

                return src.clip.length - src.time;
            }
        }

        /// <summary>
        /// The value you set is relative to the group volume. With group 0.8, setting 0.5 stores
        /// 0.4 on the source, and the getter returns 0.5 again. While the group volume is 0 the
        /// source is silent, and the getter returns the relative volume kept from before.
        /// </summary>
        public float volume
        {
            get
            {
                if (container == null)
                {
                    return src.volume;
                }
                else if (container.Volume == 0f)
                {
                    return relative_volume;
                }
                else
                {
                    return src.volume / container.Volume;
                }
            }

            set
            {
                if (container == null)
                {
                    src.volume = value;
                }
                else
                {
                    relative_volume = value;
                    src.volume = container.Volume * value;
                }
            }
        }

        public float pitch
        {
            get { return src.pitch; }
            set { src.pitch = value; }
        }

        public bool loop
        {
            get { return src.loop; }
            set
            {
                // Ignored while locked. Turning looping on cancels the stop monitor, and turning
                // it off restarts it for the remaining time.
                if (!IsLocked())
                {
                    src.loop = value;
                    if (src.loop)
                    {
                        KillSoundStopMonitor();
                    }
                    else
                    {
                        ResumeSoundStopMonitor();
                    }
                }
            }
        }

        public bool mute
        {
            get { return src.mute; }
            set
            {
                // With a container, a muted group keeps the source muted whatever value is set.
                if (container != null)
                {
                    src.mute = container.IsMuted() || value;
                }
                else
                {
                    src.mute = value;
                }
            }
        }

        #endregion

        #region Constructors & Destructors

        public AudioStream(AudioSource src)
        {
            // A stream cannot exist without its source; playOnAwake is turned off so that only
            // Play starts the source.
            if (src == null)
            {
                throw new Exception("AudioStream is created with null AudioSource");
            }

            this.src = src;
            this.src.playOnAwake = false;
        }

        #endregion

        #region Private Methods

        private void Subscribe(AudioStreamContainer container)
        {
            // These handlers let the container stop, rescale, mute and count this stream while it
            // plays.
            if (container != null)
            {
                LogMessage("Subscribe stream " + GetName() + " [" + GetClipName() + "]");
                container.OnStopSound += StopByName;
                container.OnGroupVolumeChanged += OnGroupVolumeChanged;
                container.OnGroupMuted += OnGroupMuted;
                container.OnSoundPlayingRequest += IsPlaying;
            }
            else
            {
                LogMessage("Container was not set for stream " + GetName() + " [" + GetClipName() + "]", true);
            }
        }

        private void Unsubscribe(AudioStreamContainer container)
        {
            if (container != null)
            {
                LogMessage("Unsubscribe stream " + GetName() + " [" + GetClipName() + "]");
                container.OnStopSound -= StopByName;
                container.OnGroupVolumeChanged -= OnGroupVolumeChanged;
                container.OnGroupMuted -= OnGroupMuted;
                container.OnSoundPlayingRequest -= IsPlaying;
            }
            else
            {
                LogMessage("Container was not set for stream " + GetName() + " [" + GetClipName() + "]", true);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Each call replaces the completion callback and the stop monitor of the clip before. The
        /// stop monitor is started only when not looping and not locked, for the clip's length at
        /// the stream's pitch.
        /// </summary>
        public void Play(AudioClip clip, System.Action on_stop_callback, bool ignore_pause)
        {
            if (clip != null && src != null)
            {
                LogMessage("Playing " + clip.name);
                // A stream already playing is subscribed to its container already.
                bool subscribed = is_busy;
                is_busy = true;
                this.custom_complete_callback = on_stop_callback;
                this.src.ignoreListenerPause = ignore_pause;
                this.src.clip = clip;
                this.src.Play();

                KillSoundStopMonitor();
                if (!src.loop && !IsLocked())
                {
                    // Pitch scales the real duration: a 3 s clip at pitch 1.5 is stopped after 2
                    // s, and Abs makes a negative pitch count by its size.
                    this.StartSoundStopMonitor(clip.length / Mathf.Abs(src.pitch));
                }

                if (!subscribed)
                {
                    Subscribe(container);
                }
            }
            else
            {
                LogMessage("Play is called on null AudioSource", true);
            }
        }

        /// <summary>
        /// Must be called before Play for the stream to subscribe; Stop resets it to null.
        /// </summary>
        public void SetContainer(AudioStreamContainer container)
        {
            this.container = container;
        }

        private void OnGroupVolumeChanged(float newGroupVolume)
        {
            // The container raises this before storing the new volume, so the getter still divides
            // by the old group volume: with group 0.8 and source 0.4 the relative volume is 0.5,
            // and a new group volume of 0.5 puts 0.25 on the source.
            relative_volume = this.volume;
            src.volume = relative_volume * newGroupVolume;
        }

        private void OnGroupMuted(bool mute)
        {
            // The group state replaces the source's mute, including a mute set on the stream
            // itself.
            src.mute = mute;
            Debug.Log(src.name + " => " + mute);
        }

        private void KillSoundStopMonitor()
        {
            if (sound_stop_monitor != null)
            {
                DelayedCallHandler.StopDelayedCall(sound_stop_monitor);
                sound_stop_monitor = null;
            }
        }

        private void ResumeSoundStopMonitor()
        {
            // Nothing restarts while paused, looping, locked or without a clip. Remaining time is
            // scaled by pitch: a 4 s clip at position 1 s and pitch 2 gets 1.5 s.
            if (src.clip != null && !src.loop && !IsLocked() && !IsPaused())
            {
                float snd_length = (src.clip.length - src.time) / Mathf.Abs(src.pitch);
                this.StartSoundStopMonitor(snd_length);
            }
        }

        private void StartSoundStopMonitor(float snd_length)
        {
            // At most one monitor exists; a call while one is pending keeps the old one, so
            // callers kill it first.
            if (sound_stop_monitor == null)
            {
                sound_stop_monitor = DelayedCallHandler.Invoke(this, Stop, snd_length, ignoreListenerPause, true);
            }
        }

        /// <summary>
        /// The argument is a rate in volume units per second: from volume 1, a value of 2 fades out
        /// in 0.5 s; 0 or less stops at once. A stream that ignores the pause fades on unscaled
        /// time.
        /// </summary>
        private IEnumerator FadeStopAction(float duration, float target)
        {
            // Stop runs whether the fade reached 0 or the rate was 0 or less.
            while (src.volume != target && duration > 0f)
            {
                float delta = ignoreListenerPause ? Time.unscaledDeltaTime : Time.deltaTime;
                src.volume = Mathf.MoveTowards(src.volume, target, duration * delta);
                yield return null;
            }

            Stop();
        }

        public void Stop(float fade_duration)
        {
            // The coroutine is kept so that a direct Stop cancels a fade still running.
            fadeCoroutine = CoroutineHandler.Start(FadeStopAction(fade_duration, 0f));
        }

        public void Stop()
        {
            if (src != null)
            {
                CoroutineHandler.Stop(fadeCoroutine);

                // A locked stream only completes its locker; the completion AudioHandler gives
                // that sequence clears the lock and calls Stop again to do the real stop. A stream
                // neither locked nor busy is left as it is.
                if (IsLocked())
                {
                    LogMessage("Unlocking stream");
                    locker.Complete();
                }
                else if (is_busy)
                {
                    Unsubscribe(container);
                    SetContainer(null);

                    KillSoundStopMonitor();
                    LogMessage("Stop for sound '" + GetClipName() + "' is called");
                    src.Stop();
                    src.clip = null;
                    // Unpausing happens while is_busy is still true, because Pause refuses a
                    // stream that is not busy.
                    if (is_paused)
                    {
                        LogMessage("Unpausing stream");
                        Pause(false);
                    }
                    // is_busy is cleared before the completion events, so the container queues an
                    // idle stream; the custom callback is cleared after it runs, so it fires once.
                    is_busy = false;

                    if (OnPlaybackComplete != null)
                    {
                        OnPlaybackComplete(this);
                    }

                    if (custom_complete_callback != null)
                    {
                        custom_complete_callback();
                        custom_complete_callback = null;
                    }
                }
            }
            else
            {
                LogMessage("Stop is called on null AudioSource", true);
            }
        }

        private void StopByName(string snd_name, ref int counter)
        {
            // A null or empty name matches every stream, which is how Release stops a whole group;
            // names compare case-insensitively, and each stop adds one to the shared counter.
            if (string.IsNullOrEmpty(snd_name) || GetClipName().Equals(snd_name, StringComparison.OrdinalIgnoreCase))
            {
                Stop();
                counter++;
            }
        }

        public bool IsPlaying(string snd_name)
        {
            // Exact, case-sensitive match with the current clip name; an idle stream has no clip
            // and reports an empty name.
            return GetClipName().Equals(snd_name);
        }

        private void IsPlaying(string snd_name, ref int counter)
        {
            // Adds this stream to the container's playing count when its clip matches.
            if (IsPlaying(snd_name))
            {
                counter++;
            }
        }

        public bool Pause(bool pause)
        {
            // Returns true only when the stream is busy and the source call succeeded. Pausing
            // also pauses the locker tween and cancels the stop monitor; resuming restarts both,
            // the monitor for the remaining time.
            bool result = false;

            if (src != null)
            {
                if (is_busy)
                {
                    is_paused = pause;
                    result = Pause(src, is_paused);
                    if (IsLocked())
                    {
                        Pause(locker, is_paused);
                    }

                    if (is_paused)
                    {
                        KillSoundStopMonitor();
                    }
                    else
                    {
                        ResumeSoundStopMonitor();
                    }

                    if (OnPause != null)
                    {
                        OnPause(this, pause);
                    }
                }
                else
                {
                    LogMessage("Pause is called on non-playing AudioStream", true);
                }
            }
            else
            {
                LogMessage("Pause is called on null AudioSource", true);
            }

            return result;
        }

        public bool IsPaused()
        {
            return is_paused;
        }

        public bool IsPlaying()
        {
            return is_busy;
        }

        public bool IsLocked()
        {
            return locker != null;
        }

        public void SetLocker(Tween locker)
        {
            this.locker = locker;

            // A lock cancels the stop monitor; clearing the lock does not restart it.
            if (IsLocked())
            {
                KillSoundStopMonitor();
            }
        }

        public Tween GetLocker()
        {
            return locker;
        }

        public AudioClip GetClip()
        {
            AudioClip clip = null;

            if (src != null)
            {
                clip = src.clip;
            }

            return clip;
        }

        public string GetClipName()
        {
            string name = String.Empty;

            AudioClip clip = GetClip();
            if (clip != null)
            {
                name = clip.name;
            }

            return name;
        }

        public string GetName()
        {
            return src != null ? src.gameObject.name : "AudioStream is broken: src is missing";
        }

        static void LogMessage(string msg, bool error = false)
        {
            msg = "AudioStream: " + msg;
            // Errors always log; other messages only when AudioController.debug_mode is on.
            if (error)
            {
                Debug.LogErrorFormat(msg);
            }
            else if (AudioController.debug_mode)
            {
                Debug.Log(msg);
            }
        }

        static bool Pause(AudioSource src, bool param)
        {
            if (src == null)
            {
                return false;
            }

            if (param)
            {
                src.Pause();
            }
            else
            {
                src.Play();
            }

            return true;
        }

        static void Pause(Tween tween, bool param)
        {
            if (param)
            {
                tween.Pause();
            }
            else
            {
                tween.Play();
            }
        }

        #endregion
        
        #region PRIVATE

        private AudioSource src;
        private AudioStreamContainer container;
        private bool is_paused;
        private bool is_busy;
        private System.Action custom_complete_callback;
        private Tween locker;

        /// <summary>
        /// Pending delayed call that stops the stream at the end of the clip; null when none is
        /// pending.
        /// </summary>
        private Coroutine sound_stop_monitor;
        private Coroutine fadeCoroutine;
        /// <summary>
        /// Volume relative to the group, kept so it survives a group volume of 0; starts at 1.
        /// </summary>
        private float relative_volume = 1f;

        #endregion
    }
}
