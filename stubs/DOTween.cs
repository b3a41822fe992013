// Stand-in for DOTween (Demigiant, DG.Tweening): a plain stand-in with only the members the game
// calls. Tweens move or scale a Transform linearly frame by frame, driven by a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InCubic, OutCubic, OutElastic }

    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal int loops = 1;
        internal LoopType loopType;
        internal bool inSequence;

        /// <summary>Advances by dt; false once done.</summary>
        internal virtual bool Advance(float dt) { return false; }
    }

    /// <summary>Tweens one Vector3 of a Transform from its value at the first step to the end value.</summary>
    public class Tweener : Tween
    {
        internal readonly Transform target;
        readonly Func<Transform, Vector3> get;
        readonly Action<Transform, Vector3> set;
        readonly Vector3 end;
        readonly float duration;
        internal Func<Vector3, Vector3, float, Vector3> value = Vector3.LerpUnclamped;
        bool started;
        Vector3 start;
        float elapsed;
        int loop;

        internal Tweener(Transform target, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Vector3 end, float duration)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
        }

        internal override bool Advance(float dt)
        {
            if (!target)
                return false;
            if (!started)
            {
                started = true;
                start = get(target);
            }
            elapsed += dt;
            for (; elapsed >= duration; loop++, elapsed -= duration)
                if (loops >= 0 && loop + 1 >= loops)
                {
                    set(target, value(start, end, Progress(loop, 1)));
                    return false;
                }
            set(target, value(start, end, Progress(loop, elapsed / duration)));
            return true;
        }

        /// <summary>An odd Yoyo loop plays backwards.</summary>
        float Progress(int index, float t)
        {
            return loopType == LoopType.Yoyo && index % 2 == 1 ? 1 - t : t;
        }
    }

    /// <summary>Plays appended tweens and callbacks one after another.</summary>
    public class Sequence : Tween
    {
        readonly Queue<object> items = new Queue<object>();

        public Sequence Append(Tween tween)
        {
            tween.inSequence = true;
            items.Enqueue(tween);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Enqueue(callback);
            return this;
        }

        public Sequence Play() { return this; }

        internal override bool Advance(float dt)
        {
            while (items.Count > 0)
            {
                TweenCallback callback = items.Peek() as TweenCallback;
                if (callback == null && ((Tween)items.Peek()).Advance(dt))
                    return true;
                items.Dequeue();
                if (callback != null)
                    callback();
                dt = 0;
            }
            return false;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween tween in DOTween.running.ToArray())
                if (tween.inSequence || !tween.Advance(Time.deltaTime))
                    DOTween.running.Remove(tween);
        }
    }

    public static class DOTween
    {
        static DOTweenComponent driver;
        internal static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence() { return Play(new Sequence()); }

        internal static T Play<T>(T tween) where T : Tween
        {
            if (!driver)
            {
                running.Clear();
                driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            running.Add(tween);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, t => t.position, (t, v) => t.position = v, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, t => t.localScale, (t, v) => t.localScale = v, Vector3.one * endValue, duration));
        }

        /// <summary>A random scale offset each frame, shrinking when fadeOut; ends at the start scale.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            // Vibrato and randomness are ignored in this stub, which makes one random offset per
            // frame; in DOTween they set how many shakes there are and how random their direction
            // is.
            Tweener shake = new Tweener(target, t => t.localScale, (t, v) => t.localScale = v, Vector3.zero, duration);
            shake.value = (start, end, k) =>
            {
                float amount = k >= 1 ? 0 : strength * (fadeOut ? 1 - k : 1);
                return start + new Vector3(UnityEngine.Random.Range(-amount, amount), UnityEngine.Random.Range(-amount, amount), UnityEngine.Random.Range(-amount, amount));
            };
            return DOTween.Play(shake);
        }

        /// <summary>Stops the tweens playing on this transform; returns how many.</summary>
        public static int DOKill(this Component target)
        {
            return DOTween.running.RemoveAll(t => t is Tweener && ((Tweener)t).target == target.transform);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Every ease plays linearly here.</summary>
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween { return tween; }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }
    }
}
