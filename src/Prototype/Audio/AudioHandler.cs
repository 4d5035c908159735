/*
 * Builds and starts one playback request: the constructors resolve clips, the Set methods store
 * options while the request has not started, and Start takes a stream from the group's container
 * through AudioController, applies the options and plays. A single clip plays directly on the
 * stream, while several clips play from a DOTween sequence that locks the stream and schedules
 * each clip after its interval. Whether playback started is encoded as audio_length above -1, so
 * later setters either reach the live stream or are refused with a warning. When playback
 * completes, CloseAccess drops the stream reference, after which stream-bound getters and setters
 * do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;

namespace Prototype.Audio
{
    public class AudioHandler
    {
        #region Public variables

        /// <summary>
        /// Planned duration computed by Start, or 0 with a warning before start; for a blocked
        /// duplicate it is that clip's length.
        /// </summary>
        public float length
        {
            get
            {
                if (CheckAllowGetAfter("Length"))
                {
                    return audio_length;
                }

                return 0f;
            }
        }

        /// <summary>
        /// For one clip this is the stream's remaining time (-1 while looping, 0 once the stream is
        /// released); for a queue it is the whole planned length, not what remains.
        /// </summary>
        public float timeLeft
        {
            get
            {
                if (CheckAllowGetAfter("TimeLeft"))
                {
                    if (audio_clips != null && audio_clips.Length == 1)
                    {
                        if (CheckAccessToResultStream("TimeLeft"))
                        {
                            return result_stream.timeLeft;
                        }
                    }
                    else
                    {
                        return audio_length;
                    }
                }

                return 0f;
            }
        }

        #endregion

        #region Private variables

        private StreamGroup stream_group;
        private bool loop;
        private bool ignore_pause;
        private bool duplicates_allowed = true;
        private float volume_override = 1f;
        private float pitch = 1f;
        private AudioMixerGroup mixer_group;
        /// <summary>
        /// Pause in seconds before clip i, matched by index; missing entries count as 0.
        /// </summary>
        private float[] intervals;
        /// <summary>
        /// -1 means not started; Start or StartPhrase sets it to 0 or more, and isSoundStart reads
        /// it as the started flag.
        /// </summary>
        private float audio_length = -1f;
        /// <summary>
        /// Tween that locks the stream; Start builds one for a queue, and SetLocker can supply one
        /// for a single clip.
        /// </summary>
        private Tween locker;
        private Action complete_action;
        /// <summary>
        /// Stream in use; SetSource or SetStream may preset it, and CloseAccess resets it to null
        /// when playback completes.
        /// </summary>
        private AudioStream result_stream;
        private AudioClip[] audio_clips;

        #endregion

        #region Public methods

        public AudioHandler(AudioClip clip)
        {
            if (clip)
            {
                audio_clips = new AudioClip[1] {clip};
            }
            else
            {
                LogError("ArgumentNull - AudioClip can not be empty!");
            }
        }

        /// <summary>
        /// A name that LocalizationManager does not resolve leaves the handler without clips, so
        /// Start returns without playing or logging.
        /// </summary>
        public AudioHandler(string snd_name)
        {
            AudioClip clip = LocalizationManager.GetSound(snd_name);
            if (clip)
            {
                audio_clips = new AudioClip[1] {clip};
            }
        }

        public AudioHandler(AudioClip[] clips)
        {
            if (clips == null || clips.Length == 0)
            {
                LogError("ArgumentNull - AudioClips can not be empty!");
            }
            else
            {
                audio_clips = clips;
            }
        }

        /// <summary>
        /// Entries beginning with || are pauses: their numbers add up and become the interval
        /// before the next resolved clip. For {"a", "||0.5", "||0.25", "b"}, with both names
        /// resolved, this gives clips [a, b] and intervals [0, 0.75]. Pauses after the last clip,
        /// unparsable numbers and unresolved names are dropped.
        /// </summary>
        public AudioHandler(string[] snd_names)
        {
            if (snd_names == null || snd_names.Length == 0)
            {
                LogError("ArgumentNull - Audio clip names can not be empty!");
                return;
            }

            List<AudioClip> clips = new List<AudioClip>();
            List<float> intervals = new List<float>();
            float interval = 0;

            for (int i = 0; i < snd_names.Length; i++)
            {
                if (snd_names[i].Substring(0, 2).Equals("||"))
                {
                    float value;
                    if (float.TryParse(snd_names[i].Substring(2), out value))
                    {
                        interval += value;
                    }
                }
                else
                {
                    AudioClip clip = LocalizationManager.GetSound(snd_names[i]);
                    if (clip)
                    {
                        // An interval is added only together with a clip, so the two arrays stay
                        // index-aligned.
                        intervals.Add(interval);
                        interval = 0;
                        clips.Add(clip);
                    }
                }
            }

            if (clips.Count == 0)
            {
                LogError("No sound was found for a queue! Args: " + snd_names.ToString());
                return;
            }

            this.intervals = intervals.ToArray();
            audio_clips = clips.ToArray();
        }

        /// <summary>
        /// If started, the finalizer drops the stream reference; otherwise it logs that Start was
        /// never called, unless no clips resolved.
        /// </summary>
        ~AudioHandler()
        {
            if (isSoundStart)
            {
                CloseAccess();
            }
            else if (audio_clips != null && audio_clips.Length > 0)
            {
                LogError("Sound won't be played because you did not call Start()");
            }
        }

        public AudioHandler Start()
        {
            if (isSoundStart)
            {
                LogError("Sound [" + GetFirstClipName() + "] playback has been already started");
                return this;
            }

            float length = 0f;
            var container = AudioController.GetGroup(stream_group);

            if (audio_clips == null || audio_clips.Length == 0)
            {
                return this;
            }

            // With duplicates refused and a clip of the same name already playing in the group,
            // nothing plays, but audio_length is set so the handler counts as started and waits
            // last for that clip's length.
            if (!duplicates_allowed && container.IsSoundPlaying(audio_clips[0].name))
            {
                audio_length = audio_clips[0].length;
                return this;
            }

            // A solo group stops every stream in it first, since Release passes a null name that
            // every stream matches.
            if (container.Solo)
            {
                container.Release();
            }

            // CloseAccess joins the completion callbacks so the stream reference is cleared once
            // playback ends.
            complete_action += CloseAccess;
            if (audio_clips.Length < 2)
            {
                SetStream(container);
                result_stream.Play(audio_clips[0], complete_action, ignore_pause);
                length = audio_clips[0].length;
            }
            else
            {
                // The queue runs on scaled time unless it ignores the pause. locker is assigned
                // before SetStream so the stream gets locked: its own stop monitor is killed and
                // Stop completes this sequence.
                Sequence locker = DOTween.Sequence().SetUpdate(ignore_pause);
                this.locker = locker;

                SetStream(container);
                AudioStream _stream = result_stream;

                if (loop)
                {
                    locker.SetLoops(-1);
                }

                // The callbacks are captured now. The sequence's completion clears the lock before
                // calling Stop, because Stop on a locked stream only completes the locker and
                // would come back here instead of stopping.
                Action on_complete = complete_action;
                locker.OnComplete(() =>
                {
                    _stream.SetLocker(null);
                    _stream.Stop();
                    if (on_complete != null)
                    {
                        on_complete();
                    }
                });

                // Each clip is scheduled at the running offset plus its interval, then the offset
                // grows by the clip length plus one frame. Clips of 2 s and 3 s with intervals [0,
                // 0.5] play at 0 and at 2.5 + dt, and length ends at 5.5 + 2dt. A null clip is
                // skipped, but its interval still counts.
                int clip_count = audio_clips.Length;
                for (int i = 0; i < clip_count; i++)
                {
                    float interval = 0;
                    if (intervals != null && intervals.Length > i)
                    {
                        interval = intervals[i];
                    }

                    length += interval;

                    AudioClip clip = audio_clips[i];
                    if (clip == null)
                    {
                        LogError("Sound " + i + " is null");
                        continue;
                    }
                    else
                    {
                        // Clips in a queue get no completion callback and, the stream being
                        // locked, no stop monitor; the sequence alone decides when playback ends.
                        locker.InsertCallback(length, () => _stream.Play(clip, null, ignore_pause));
                    }

                    length += clip.length + Time.deltaTime;
                }

                // The trailing interval keeps the sequence, and so its OnComplete, running until
                // the last clip has played.
                AudioClip last_clip = audio_clips[clip_count - 1];
                if (last_clip != null)
                {
                    locker.AppendInterval(last_clip.length);
                }
            }

            // One more frame is added; in the example above audio_length becomes 5.5 + 3dt.
            audio_length = Mathf.Clamp(length + Time.deltaTime, 0f, float.MaxValue);
            return this;
        }

        public WaitForEndAudio StartPhrase(Action<bool> animation_action)
        {
            if (isSoundStart)
            {
                LogError("Sound [" + GetFirstClipName() + "] playback has been already started");
                return new WaitForEndAudio(timeLeft, ignore_pause);
            }

            // Muted voice means nothing plays: audio_length 0 marks the handler as started and
            // makes the returned wait end at once.
            if (Common.IsGroupSettingsMuted(StreamGroup.VOICE))
            {
                audio_length = 0f;
            }
            else
            {
                SetGroup(StreamGroup.VOICE);

                // The animation is switched on now and off by the completion callback once the
                // stream finishes.
                if (animation_action != null)
                {
                    animation_action(true);
                    OnComplete(() => animation_action(false));
                }

                Start();
                // Nothing plays for a name that does not resolve or a blocked duplicate, so no
                // completion switches the animation off.
                if (animation_action != null && result_stream == null)
                {
                    animation_action(false);
                }
            }

            // For a blocked duplicate this wait covers the length of the clip already playing.
            return new WaitForEndAudio(audio_length, ignore_pause);
        }

        public WaitForEndAudio Wait()
        {
            float length;
            // Starts playback when needed and returns a wait for its length, or for the time left
            // when already started; with a looping single clip timeLeft is -1, so the wait ends at
            // once.
            if (isSoundStart)
            {
                length = timeLeft;
            }
            else
            {
                Start();
                length = audio_length;
            }

            return new WaitForEndAudio(length, ignore_pause);
        }

        public bool isSoundStart
        {
            get { return audio_length > -1f; }
        }

        public AudioHandler SetGroup(StreamGroup group = StreamGroup.FX)
        {
            if (CheckAllowSetBefore("Group"))
            {
                stream_group = group;
            }

            return this;
        }

        public AudioHandler SetVolume(float volume = 1f)
        {
            // Before start the value is kept for SetStream; after start it goes to the live
            // stream, where it is relative to the group volume.
            if (isSoundStart)
            {
                if (CheckAccessToResultStream("Volume"))
                {
                    result_stream.volume = volume;
                }
            }
            else
            {
                volume_override = volume;
            }

            return this;
        }

        public AudioHandler SetLoop(bool loop = false)
        {
            // After start, looping is changed on the stream, which ignores it while locked, so a
            // queue's looping can only be chosen before Start.
            if (isSoundStart)
            {
                if (CheckAccessToResultStream("Loop"))
                {
                    result_stream.loop = loop;
                }
            }
            else
            {
                this.loop = loop;
            }

            return this;
        }

        public AudioHandler SetPitch(float pitch = 1f)
        {
            if (isSoundStart)
            {
                if (CheckAccessToResultStream("Pitch"))
                {
                    result_stream.pitch = pitch;
                }
            }
            else
            {
                this.pitch = pitch;
            }

            return this;
        }

        public AudioHandler SetLocker(Tween locker)
        {
            if (CheckAllowSetBefore("Locker"))
            {
                // A queue builds its own sequence as locker in Start, so an external tween is
                // refused when several clips are set.
                if (audio_clips != null && audio_clips.Length > 1)
                {
                    LogWarning("Not allowed setting Tween for multiple sounds playback");
                    return this;
                }

                this.locker = locker;
            }

            return this;
        }

        public AudioHandler OnComplete(Action complete_action)
        {
            if (CheckAllowSetBefore("OnComplete"))
            {
                // Callbacks accumulate; Start adds CloseAccess after them.
                this.complete_action += complete_action;
            }

            return this;
        }

        public AudioHandler SetIgnorePause(bool ignore_pause = false)
        {
            if (CheckAllowSetBefore("Ignore Pause"))
            {
                this.ignore_pause = ignore_pause;
            }

            return this;
        }

        public AudioHandler SetSource(AudioSource custom_source)
        {
            if (CheckAllowSetBefore("Source"))
            {
                // Start keeps a custom stream instead of taking a pooled one, but still gives it
                // the group's container and the stored options.
                result_stream = new AudioStream(custom_source);
            }

            return this;
        }

        public AudioHandler SetStream(AudioStream custom_stream)
        {
            if (CheckAllowSetBefore("Stream"))
            {
                result_stream = custom_stream;
            }

            return this;
        }

        public AudioHandler AddIntervals(float[] intervals)
        {
            if (intervals == null || intervals.Length == 0)
            {
                return this;
            }

            if (CheckAllowSetBefore("Intervals"))
            {
                if (this.intervals == null || this.intervals.Length == 0)
                {
                    this.intervals = intervals;
                }
                else
                {
                    // Adds element by element over the shorter length without growing the array:
                    // [0.5, 1] plus [0.2] gives [0.7, 1]. With no intervals yet, the passed array
                    // is used as it is.
                    for (int i = 0; i < this.intervals.Length; i++)
                    {
                        if (intervals.Length > i)
                        {
                            this.intervals[i] += intervals[i];
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            return this;
        }

        public AudioHandler SetIntervals(float[] intervals)
        {
            if (CheckAllowSetBefore("Intervals"))
            {
                this.intervals = intervals;
            }

            return this;
        }

        public AudioHandler AllowDuplicate(bool duplicates_allowed = true)
        {
            if (CheckAllowSetBefore("AllowDuplicate"))
            {
                this.duplicates_allowed = duplicates_allowed;
            }

            return this;
        }

        public AudioHandler SetMixerGroup(AudioMixerGroup mixer_group)
        {
            if (CheckAllowSetBefore("AllowDuplicate"))
            {
                this.mixer_group = mixer_group;
            }

            return this;
        }

        public AudioStream GetStream()
        {
            // The stream is returned only between start and completion; otherwise null with a
            // warning.
            if (CheckAllowGetAfter("AudioStream") && CheckAccessToResultStream("AudioStream"))
            {
                return result_stream;
            }

            return null;
        }

        public AudioHandler GetStream(out AudioStream result)
        {
            result = GetStream();

            return this;
        }

        public static implicit operator float(AudioHandler handler)
        {
            // Reading a handler as a float starts playback when it has not started, so the
            // conversion has that side effect.
            if (handler.isSoundStart)
            {
                return handler.timeLeft;
            }
            else
            {
                handler.Start();
                return handler.audio_length;
            }
        }

        #endregion

        #region Private methods

        private void CloseAccess()
        {
            // Acts only while a stream is held: it unhooks itself from complete_action and drops
            // the stream.
            if (result_stream != null)
            {
                complete_action -= CloseAccess;
                result_stream = null;
            }
        }

        private void SetStream(AudioStreamContainer container)
        {
            if (result_stream == null)
            {
                result_stream = container.GetStream();
            }

            // The container is set before volume and mute because both setters read it: volume is
            // scaled by the group volume, and mute is combined with the group mute.
            result_stream.SetContainer(container);
            // A non-null locker kills the stream's stop monitor, leaving the sequence to decide
            // when it stops.
            result_stream.SetLocker(locker);
            result_stream.loop = loop;
            result_stream.mute = Common.IsGroupSettingsMuted(stream_group);
            result_stream.volume = volume_override;
            result_stream.pitch = pitch;
            result_stream.outputMixerGroup = mixer_group;
        }

        private bool CheckAllowSetBefore(string variable_name)
        {
            if (isSoundStart)
            {
                LogWarning("Can't be changed " + variable_name + " after start");
                return false;
            }

            return true;
        }

        private bool CheckAllowGetAfter(string variable_name)
        {
            if (!isSoundStart)
            {
                LogWarning("Can't get " + variable_name + " before start");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails after completion, once CloseAccess has cleared the stream, or when a blocked
        /// duplicate never took one.
        /// </summary>
        private bool CheckAccessToResultStream(string variable_name)
        {
            if (result_stream == null)
            {
                LogWarning("Can't be changed " + variable_name + " because audio already complete.");
                return false;
            }

            return true;
        }

        private void LogWarning(string message, bool error = false)
        {
            message = "AudioHandler: " + message;
            if (error)
            {
                Debug.LogError(message);
            }
            else
            {
                Debug.LogWarning(message);
            }
        }

        private void LogError(string message)
        {
            LogWarning(message, true);
        }

        private string GetFirstClipName()
        {
            if (audio_clips != null && audio_clips.Length > 0 && audio_clips[0] != null)
            {
                return audio_clips[0].name;
            }

            return "NULL";
        }

        #endregion

        #region Wait Container

        /// <summary>
        /// Yield instruction with a deadline fixed at construction, on scaled or unscaled time: a
        /// length of 2.5 created at time 10 keeps waiting until 12.5, and a negative length gives a
        /// deadline already past.
        /// </summary>
        public class WaitForEndAudio : CustomYieldInstruction
        {
            public float endTime;
            public bool isUnscaled;
            
            public WaitForEndAudio(float audio_length, bool unscaled)
            {
                this.isUnscaled = unscaled;
                this.endTime = (unscaled ? Time.unscaledTime : Time.time) + audio_length;
            }

            public override bool keepWaiting
            {
                get 
                { 
                    return isUnscaled ? (Time.unscaledTime < endTime) : (Time.time < endTime); 
                }
            }
        }

        #endregion
    }
}
