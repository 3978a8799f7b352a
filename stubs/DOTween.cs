// Stand-in for the DOTween tween library (namespace DG.Tweening): linear moves of a transform along x
// or y, played one after another in sequences, advanced each frame by one behaviour on a kept object
// "[DOTween]".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear = 1,
    }

    public class Tweener
    {
        internal Sequence owner;
        internal Transform target;
        internal bool alongX;
        internal float from;
        internal float to;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal bool started;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener OnStart(TweenCallback action)
        {
            onStart = action;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// The ease is ignored here, so every tween moves at a constant rate. DOTween applies the
        /// given ease, and OutQuad when none is set.
        /// </summary>
        public Tweener SetEase(Ease ease)
        {
            return this;
        }

        void Move(float value)
        {
            var p = target.position;
            target.position = alongX ? new Vector3(value, p.y, p.z) : new Vector3(p.x, value, p.z);
        }

        /// <summary>
        /// Runs the tween for dt seconds: the time left over once it has ended, or -1 while it goes
        /// on. A tween whose transform is destroyed ends at once, with no callbacks.
        /// </summary>
        internal float Advance(float dt)
        {
            if (target == null)
            {
                return dt;
            }
            float waited = Math.Min(delay, dt);
            delay -= waited;
            dt -= waited;
            if (delay > 0)
            {
                return -1;
            }
            if (!started)
            {
                started = true;
                from = alongX ? target.position.x : target.position.y;
                onStart?.Invoke();
            }
            elapsed += dt;
            if (elapsed < duration)
            {
                Move(from + (to - from) * elapsed / duration);
                return -1;
            }
            Move(to);
            onComplete?.Invoke();
            return elapsed - duration;
        }
    }

    public class Sequence
    {
        internal List<Tweener> queue = new List<Tweener>();
        internal bool killed;

        public Sequence Append(Tweener t)
        {
            t.owner?.queue.Remove(t);
            t.owner = this;
            queue.Add(t);
            return this;
        }

        /// <summary>
        /// complete is ignored here, so the sequence stops where it is, with no OnComplete. DOTween
        /// with complete set to true first sends its tweens to their end and fires their callbacks.
        /// </summary>
        public void Kill(bool complete = false)
        {
            killed = true;
            DOTween.playing.Remove(this);
        }

        /// <summary>
        /// True once every tween of the sequence has ended.
        /// </summary>
        internal bool Advance(float dt)
        {
            while (queue.Count > 0 && !killed)
            {
                var t = queue[0];
                dt = t.Advance(dt);
                if (dt < 0)
                {
                    return false;
                }
                queue.Remove(t);
            }
            return true;
        }
    }

    public static class DOTween
    {
        internal static List<Sequence> playing = new List<Sequence>();
        static GameObject runner;

        /// <summary>
        /// Empty here, while DOTween sets up its settings, such as recycling and safe mode, in
        /// Init.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode)
        {
        }

        /// <summary>
        /// Plays from the next tween update.
        /// </summary>
        public static Sequence Sequence()
        {
            if (runner == null)
            {
                playing.Clear();
                runner = new GameObject("[DOTween]");
                runner.AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(runner);
            }
            var s = new DG.Tweening.Sequence();
            playing.Add(s);
            return s;
        }

        public static void KillAll(bool complete = false)
        {
            foreach (var s in playing.ToList())
            {
                s.Kill(complete);
            }
        }

        internal static void Update(float dt)
        {
            foreach (var s in playing.ToList())
            {
                if (!s.killed && s.Advance(dt))
                {
                    playing.Remove(s);
                }
            }
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Move(target, true, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Move(target, false, endValue, duration);
        }

        static Tweener Move(Transform target, bool alongX, float endValue, float duration)
        {
            var t = new Tweener { target = target, alongX = alongX, to = endValue, duration = duration };
            DOTween.Sequence().Append(t);
            return t;
        }
    }
}
