// A plain stand-in for the DOTween tween library (DG.Tweening), written for this project: the
// members that set up and control a tween, each safe to call on a null tween, and the shortcuts
// that make tweens on engine objects.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static Tweener SetEase(this Tweener tween, Ease ease)
        {
            if (tween != null)
            {
                tween.ease = ease;
            }

            return tween;
        }

        /// <summary>
        /// True runs the tween on unscaled time (Time.unscaledDeltaTime), so it plays while the game
        /// is paused; false on Time.deltaTime.
        /// </summary>
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            if (tween != null)
            {
                tween.unscaled = isIndependentUpdate;
            }

            return tween;
        }

        /// <summary>
        /// -1 loops for ever; each loop starts again from the beginning.
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            if (tween != null)
            {
                tween.loops = loops;
            }

            return tween;
        }

        public static T OnComplete<T>(this T tween, Action action) where T : Tween
        {
            if (tween != null)
            {
                tween.onComplete = action;
            }

            return tween;
        }

        public static Tweener SetAs(this Tweener tween, TweenParams tweenParams)
        {
            if (tween != null)
            {
                tween.ease = tweenParams.ease;
                tween.unscaled = tweenParams.unscaled;
                tween.onComplete = tweenParams.onComplete;
            }

            return tween;
        }

        /// <summary>
        /// Places the tween at the end of the sequence.
        /// </summary>
        public static Sequence Append(this Sequence sequence, Tween tween)
        {
            if (sequence != null)
            {
                sequence.Add(sequence.duration, tween);
            }

            return sequence;
        }

        /// <summary>
        /// Places the tween at the start of the one appended last.
        /// </summary>
        public static Sequence Join(this Sequence sequence, Tween tween)
        {
            if (sequence != null)
            {
                sequence.Add(sequence.lastStart, tween);
            }

            return sequence;
        }

        public static Sequence AppendInterval(this Sequence sequence, float interval)
        {
            if (sequence != null)
            {
                sequence.duration += interval;
            }

            return sequence;
        }

        /// <summary>
        /// The callback fires when the sequence's time reaches atPosition; the sequence lasts at
        /// least that long.
        /// </summary>
        public static Sequence InsertCallback(this Sequence sequence, float atPosition, Action callback)
        {
            if (sequence != null)
            {
                sequence.AddCallback(atPosition, callback);
            }

            return sequence;
        }

        /// <summary>
        /// Stops the tween for good; with complete, it first jumps to the end as Complete does.
        /// </summary>
        public static void Kill(this Tween tween, bool complete = false)
        {
            if (tween == null || !tween.active)
            {
                return;
            }

            if (complete)
            {
                tween.Finish(false);
            }
            else
            {
                tween.active = false;
            }
        }

        /// <summary>
        /// Jumps to the end of the current loop, endless loops too, without firing a sequence's
        /// inner callbacks, kills the tween and fires its OnComplete.
        /// </summary>
        public static void Complete(this Tween tween)
        {
            tween.Kill(true);
        }

        public static void Pause(this Tween tween)
        {
            if (tween != null)
            {
                tween.playing = false;
            }
        }

        public static void Play(this Tween tween)
        {
            if (tween != null)
            {
                tween.playing = true;
            }
        }

        /// <summary>
        /// Fades the alpha of an Image's or a Text's colour.
        /// </summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.color.a, share =>
            {
                Color color = target.color;
                color.a = Mathf.LerpUnclamped(start, endValue, share);
                target.color = color;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = target.localScale,
                share => target.localScale = Vector3.LerpUnclamped(start, Vector3.one * endValue, share));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = target.localPosition,
                share => target.localPosition = Vector3.LerpUnclamped(start, endValue, share));
        }

        /// <summary>
        /// Shakes the scale towards start + punch and back, vibrato half swings that die away, and
        /// ends on the start scale. Elasticity (0 to 1) is how far a swing goes past the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = target.localScale, share =>
            {
                float swing = Mathf.Sin(share * vibrato * Mathf.PI) * (1f - share);
                target.localScale = start + punch * (swing < 0 ? swing * elasticity : swing);
            });
        }
    }
}
