// A plain stand-in for the DOTween tween library (DG.Tweening), written for this project: only the
// members that the game calls. Tweens are advanced once a frame by a hidden component; the members
// that set them up and control them are in TweenExtensions.cs.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InCubic
    }

    public enum LogBehaviour
    {
        Verbose
    }

    public static class DOTween
    {
        /// <summary>
        /// Tweens are never recycled, a tween whose target is destroyed is always dropped quietly,
        /// and nothing is logged, so the three settings change nothing here.
        /// </summary>
        public static DOTweenSetup Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            return new DOTweenSetup();
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public sealed class DOTweenSetup
    {
        internal DOTweenSetup()
        {
        }

        /// <summary>
        /// Reserves room for that many tweens at once; more still fit.
        /// </summary>
        public DOTweenSetup SetCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            TweenRunner.SetCapacity(tweenersCapacity + sequencesCapacity);
            return this;
        }
    }

    /// <summary>
    /// Plays by itself from the frame after the one that made it. Time runs over one loop of
    /// duration; loops below 0 never end. A finished tween is killed.
    /// </summary>
    public abstract class Tween
    {
        internal float duration;
        internal float position;
        internal int loops = 1;
        internal int completedLoops;
        internal bool active = true;
        internal bool playing = true;
        internal bool unscaled;
        // Inside a sequence: the sequence that plays it, and whether its end was reached this loop.
        internal Sequence owner;
        internal bool done;
        internal Action onComplete;
        internal readonly int frameMade;
        private readonly Object target;

        internal Tween(Object target)
        {
            this.target = target;
            frameMade = Time.frameCount;
            TweenRunner.Add(this);
        }

        internal bool TargetDestroyed
        {
            get { return (object)target != null && target == null; }
        }

        /// <summary>
        /// Shows the tween at a time within one loop; inner callbacks fire only when callbacks is
        /// true.
        /// </summary>
        internal abstract void Render(float time, bool callbacks);

        internal virtual void Rewind()
        {
        }

        internal void Advance(float delta)
        {
            float time = position + delta;
            while (duration > 0 && time >= duration && (loops < 0 || completedLoops < loops - 1))
            {
                Render(duration, true);
                if (!active)
                {
                    return;
                }

                time -= duration;
                completedLoops++;
                Rewind();
            }

            if (time >= duration && loops >= 0)
            {
                Finish(true);
            }
            else
            {
                position = time;
                Render(position, true);
            }
        }

        /// <summary>
        /// Jumps to the end of the loop, kills the tween, then calls its OnComplete.
        /// </summary>
        internal void Finish(bool callbacks)
        {
            position = duration;
            Render(duration, callbacks);
            if (!active)
            {
                return;
            }

            active = false;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    /// <summary>
    /// Moves one value: the start value is read when the tween first shows, then apply gets the
    /// eased share of the way, 0 to 1.
    /// </summary>
    public sealed class Tweener : Tween
    {
        internal Ease ease = Ease.Linear;
        private readonly Action readStart;
        private readonly Action<float> apply;
        private bool started;

        internal Tweener(Object target, float duration, Action readStart, Action<float> apply) : base(target)
        {
            this.duration = duration;
            this.readStart = readStart;
            this.apply = apply;
        }

        internal override void Render(float time, bool callbacks)
        {
            if (TargetDestroyed)
            {
                return;
            }

            if (!started)
            {
                started = true;
                readStart();
            }

            float share = duration > 0 ? Mathf.Clamp01(time / duration) : 1f;
            apply(ease == Ease.InCubic ? share * share * share : share);
        }
    }

    /// <summary>
    /// A timeline of tweens and callbacks. A callback fires once a loop, when the time reaches it.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<float> startTimes = new List<float>();
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<float> callbackTimes = new List<float>();
        private readonly List<Action> callbacks = new List<Action>();
        private int firedCallbacks;
        internal float lastStart;

        internal Sequence() : base(null)
        {
        }

        internal void Add(float start, Tween tween)
        {
            tween.owner = this;
            startTimes.Add(start);
            children.Add(tween);
            lastStart = start;
            duration = Mathf.Max(duration, start + tween.duration);
        }

        internal void AddCallback(float time, Action callback)
        {
            int index = callbackTimes.Count;
            while (index > 0 && callbackTimes[index - 1] > time)
            {
                index--;
            }

            callbackTimes.Insert(index, time);
            callbacks.Insert(index, callback);
            if (index < firedCallbacks)
            {
                firedCallbacks++;
            }

            duration = Mathf.Max(duration, time);
        }

        internal override void Render(float time, bool fire)
        {
            for (int i = 0; i < children.Count; i++)
            {
                Tween child = children[i];
                if (time < startTimes[i])
                {
                    continue;
                }

                child.Render(Mathf.Min(time - startTimes[i], child.duration), fire);
                if (time - startTimes[i] >= child.duration && !child.done)
                {
                    child.done = true;
                    if (fire && child.onComplete != null)
                    {
                        child.onComplete();
                    }
                }
            }

            while (firedCallbacks < callbacks.Count && callbackTimes[firedCallbacks] <= time && active)
            {
                Action callback = callbacks[firedCallbacks++];
                if (fire)
                {
                    callback();
                }
            }
        }

        internal override void Rewind()
        {
            firedCallbacks = 0;
            for (int i = 0; i < children.Count; i++)
            {
                children[i].done = false;
            }
        }
    }

    public class TweenParams
    {
        internal Ease ease = Ease.Linear;
        internal bool unscaled;
        internal Action onComplete;

        public TweenParams SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// True runs the tween on unscaled time, so it plays while the game is paused.
        /// </summary>
        public TweenParams SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        public TweenParams OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }
    }

    /// <summary>
    /// The hidden component that advances the playing tweens each frame, on a GameObject made on
    /// first use and kept across scenes. Tweens made in the current frame wait for the next one.
    /// </summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private static int capacity;
        private readonly List<Tween> tweens = new List<Tween>(capacity);

        internal static void SetCapacity(int value)
        {
            capacity = value;
            if (instance != null)
            {
                instance.tweens.Capacity = Math.Max(instance.tweens.Count, capacity);
            }
        }

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                GameObject holder = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(holder);
                instance = holder.AddComponent<TweenRunner>();
            }

            instance.tweens.Add(tween);
        }

        private void Update()
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                Tween tween = tweens[i];
                if (!tween.active || !tween.playing || tween.owner != null || tween.frameMade == Time.frameCount)
                {
                    continue;
                }

                if (tween.TargetDestroyed)
                {
                    tween.active = false;
                    continue;
                }

                tween.Advance(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }

            tweens.RemoveAll(tween => !tween.active || tween.owner != null);
        }
    }
}
