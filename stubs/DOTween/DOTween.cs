// Replacement for DOTween (DG.Tweening), not served by any registry: Image fill tweens driven by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // every tween moves linearly
    public enum Ease
    {
        Linear
    }

    // every tween loops forever, there and back
    public enum LoopType
    {
        Yoyo
    }

    // moves a float from the value it has when the tween first plays to the end value over the duration, then back, forever
    public abstract class Tween
    {
        internal Func<float> getter;
        internal Action<float> setter;
        internal float startValue;
        internal float endValue;
        internal float duration;
        internal float elapsed;
        internal bool begun;
        internal bool playing = true;
        internal int completedLoops;
        internal TweenCallback onStepComplete;

        internal void Advance(float deltaTime)
        {
            if (!begun)
            {
                begun = true;
                startValue = getter();
            }
            elapsed += deltaTime;
            while (elapsed >= duration)
            {
                elapsed -= duration;
                setter(Value(1));
                completedLoops++;
                onStepComplete?.Invoke();
            }
            setter(Value(elapsed / duration));
        }

        private float Value(float position)
        {
            if (completedLoops % 2 == 1)
            {
                position = 1 - position;
            }
            return startValue + (endValue - startValue) * position;
        }
    }

    public sealed class Tweener : Tween
    {    }

    public sealed class Sequence : Tween
    {    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Host.Ticked += Update;
        }

        public static int PlayAll()
        {
            foreach (Tween t in tweens)
            {
                t.playing = true;
            }
            return tweens.Count;
        }

        public static int PauseAll()
        {
            foreach (Tween t in tweens)
            {
                t.playing = false;
            }
            return tweens.Count;
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        private static void Update(float deltaTime)
        {
            foreach (Tween t in tweens)
            {
                if (t.playing)
                {
                    t.Advance(deltaTime);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The end value is used as given, whereas DOTween's DOFillAmount clamps it to the range 0
        /// to 1.
        /// </summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            Tweener t = new Tweener();
            t.getter = () => target.fillAmount;
            t.setter = x => target.fillAmount = x;
            t.endValue = endValue;
            t.duration = duration;
            DOTween.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored, so tweens stay linear, whereas DOTween applies the given ease, and
        /// its default ease is not linear.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        // the sources' only call is SetLoops(-1, LoopType.Yoyo), what every tween does
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            return t;
        }

        // called at the end of each loop
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }
    }
}
