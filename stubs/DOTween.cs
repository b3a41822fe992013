// Stand-in for DOTween (Demigiant, DG.Tweening): a plain stand-in with only the members the game
// calls. Tweens move/scale a Transform frame by frame from a hidden driver object "[DOTween]".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, OutQuad, InCubic, OutCubic, OutElastic }

    public enum LoopType { Restart, Yoyo }

    /// <summary>Result of advancing a tween by one step.</summary>
    internal enum TweenStatus { Running, Completed, Killed }

    public abstract class Tween
    {
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool inSequence;
        internal bool killed;

        public bool IsActive() => !killed;

        public void Kill() => killed = true;

        internal abstract TweenStatus Advance(float dt);
    }

    /// <summary>A tween of one Vector3 value of a Transform (position or local scale).</summary>
    public class Tweener : Tween
    {
        readonly Transform target;
        readonly Func<Transform, Vector3> getter;
        readonly Action<Transform, Vector3> setter;
        readonly Vector3 endValue;
        readonly float duration;
        readonly Func<Vector3, Vector3, float, Vector3> evaluate;
        bool started;
        Vector3 startValue;
        float elapsed;
        int completedLoops;

        internal Tweener(Transform target, Func<Transform, Vector3> getter, Action<Transform, Vector3> setter,
            Vector3 endValue, float duration, Func<Vector3, Vector3, float, Vector3> evaluate = null)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.evaluate = evaluate;
        }

        internal override TweenStatus Advance(float dt)
        {
            if (killed || !target)
            {
                killed = true;
                return TweenStatus.Killed;
            }
            if (!started)
            {
                started = true;
                startValue = getter(target);
            }
            elapsed += dt;
            while (duration <= 0f || elapsed >= duration)
            {
                bool last = duration <= 0f || (loops >= 0 && completedLoops + 1 >= loops);
                if (last)
                {
                    Apply(completedLoops, 1f);
                    return TweenStatus.Completed;
                }
                elapsed -= duration;
                completedLoops++;
            }
            Apply(completedLoops, elapsed / duration);
            return TweenStatus.Running;
        }

        void Apply(int loopIndex, float t)
        {
            // A Yoyo loop with an odd index plays backwards in time.
            bool backwards = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            float k = EaseUtil.Evaluate(ease, backwards ? 1f - t : t);
            Vector3 value = evaluate != null
                ? evaluate(startValue, endValue, k)
                : startValue + (endValue - startValue) * k;
            setter(target, value);
        }
    }

    /// <summary>Plays appended tweens and callbacks one after another.</summary>
    public class Sequence : Tween
    {
        readonly List<object> items = new List<object>();
        int current;

        public Sequence Append(Tween tween)
        {
            tween.inSequence = true;
            items.Add(tween);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(callback);
            return this;
        }

        public Sequence Play() => this; // sequences play from creation, like tweens

        internal override TweenStatus Advance(float dt)
        {
            if (killed)
            {
                return TweenStatus.Killed;
            }
            while (current < items.Count)
            {
                TweenCallback callback = items[current] as TweenCallback;
                if (callback != null)
                {
                    current++;
                    callback();
                    continue;
                }
                TweenStatus status = ((Tween)items[current]).Advance(dt);
                if (status == TweenStatus.Killed)
                {
                    killed = true;
                    return TweenStatus.Killed;
                }
                if (status == TweenStatus.Running)
                {
                    return TweenStatus.Running;
                }
                current++;
                dt = 0f;
            }
            return TweenStatus.Completed;
        }
    }

    internal static class EaseUtil
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.OutElastic:
                    return t <= 0f || t >= 1f
                        ? t
                        : MathF.Pow(2f, -10f * t) * MathF.Sin((t * 10f - 0.75f) * (2f * MathF.PI / 3f)) + 1f;
                default: // Unset, OutQuad
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    /// <summary>Hidden driver: ticks every running tween once per frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);
    }

    public static class DOTween
    {
        static DOTweenComponent driver;
        static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Register(sequence);
            return sequence;
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            if (!driver)
            {
                driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            running.Add(tween);
            return tween;
        }

        internal static void Tick(float dt)
        {
            // Callbacks may start new tweens, so work on a snapshot.
            Tween[] snapshot = running.ToArray();
            foreach (Tween tween in snapshot)
            {
                bool done = tween.inSequence || tween.Advance(dt) != TweenStatus.Running;
                if (done)
                {
                    running.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Register(new Tweener(target, t => t.position, (t, v) => t.position = v, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.Register(new Tweener(target, t => t.localScale, (t, v) => t.localScale = v,
                new Vector3(endValue, endValue, endValue), duration));
        }

        /// <summary>
        /// A new random scale offset 'vibrato' times over the duration, shrinking to nothing when
        /// fadeOut; ends at the original scale. (randomness is not used.)
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f,
            int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            int step = -1;
            Vector3 offset = Vector3.zero;
            Func<Vector3, Vector3, float, Vector3> shake = (start, end, k) =>
            {
                if (k >= 1f)
                {
                    return start;
                }
                int current = (int)(k * Math.Max(1, vibrato));
                if (current != step)
                {
                    step = current;
                    float amount = strength * (fadeOut ? 1f - k : 1f);
                    offset = new Vector3(UnityEngine.Random.Range(-amount, amount),
                        UnityEngine.Random.Range(-amount, amount), UnityEngine.Random.Range(-amount, amount));
                }
                return start + offset;
            };
            Tweener tweener = new Tweener(target, t => t.localScale, (t, v) => t.localScale = v,
                Vector3.zero, duration, shake);
            tweener.ease = Ease.Linear;
            return DOTween.Register(tweener);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }
    }
}
