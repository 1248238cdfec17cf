// Stand-in for DOTween (DG.Tweening): tweens of a Transform's position and scale that run over game
// time, stepped each frame by a hidden component on the kept GameObject "[DOTween]".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist here; DOTween's own enum also has others, such as InSine, OutBounce
    /// and OutElastic.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuint, OutQuint, InOutQuint }

    public interface IDOTweenInit { }

    public static class DOTween
    {
        static DOTweenComponent component;
        internal static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Ignores its arguments and returns null; DOTween's Init applies them and returns its
        /// IDOTweenInit settings object.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, object logBehaviour = null)
        {
            Component();
            return null;
        }

        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            tweens.Capacity = Math.Max(tweens.Capacity, tweenersCapacity + sequencesCapacity);
        }

        internal static void Add(Tween t)
        {
            Component();
            tweens.Add(t);
        }

        static void Component()
        {
            if (component == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                component = go.AddComponent<DOTweenComponent>();
            }
        }

        internal static void ResetAll()
        {
            component = null;
            tweens.Clear();
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween t in DOTween.tweens.ToArray())
            {
                try
                {
                    t.Step(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;
        internal bool active = true;

        public bool IsActive()
        {
            return active;
        }

        internal abstract bool TargetAlive();
        internal abstract void Apply(float t);

        internal void Step(float dt)
        {
            if (!active)
            {
                return;
            }
            if (!TargetAlive())
            {
                active = false;
                DOTween.tweens.Remove(this);
                return;
            }
            elapsed += dt;
            if (loops > 0 && elapsed >= duration * loops)
            {
                Apply(1f);
                onComplete?.Invoke();
                DoKill(false);
                return;
            }
            Apply(duration <= 0 ? 1f : Evaluate(ease, (elapsed % duration) / duration));
        }

        internal void DoKill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Apply(1f);
                onComplete?.Invoke();
            }
            active = false;
            DOTween.tweens.Remove(this);
            onKill?.Invoke();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: return 1 - (float)Math.Pow(1 - t, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16 * (float)Math.Pow(t, 5) : 1 - 16 * (float)Math.Pow(1 - t, 5);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>A Vector3 tween of a transform; its start value is taken on its first step, as DOTween does.</summary>
    internal sealed class TransformTweener : Tweener
    {
        readonly Transform target;
        readonly Func<Transform, Vector3> get;
        readonly Action<Transform, Vector3> set;
        readonly Vector3 end;
        bool started;
        Vector3 start;

        internal TransformTweener(Transform target, Vector3 end, float duration, Func<Transform, Vector3> get, Action<Transform, Vector3> set)
        {
            this.target = target;
            this.end = end;
            this.duration = duration;
            this.get = get;
            this.set = set;
        }

        internal override bool TargetAlive()
        {
            return target != null;
        }

        internal override void Apply(float t)
        {
            if (!started)
            {
                started = true;
                start = get(target);
            }
            set(target, start + (end - start) * t);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here; in DOTween, true rounds the moved values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = new TransformTweener(target, endValue, duration, tr => tr.position, (tr, v) => tr.position = v);
            DOTween.Add(t);
            return t;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var t = new TransformTweener(target, endValue, duration, tr => tr.localScale, (tr, v) => tr.localScale = v);
            DOTween.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// Changes the loops at any time and always restarts each loop; DOTween's SetLoops has no
        /// effect once the tween has started.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }
    }
}
