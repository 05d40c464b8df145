// Stand-in for DOTween (DG.Tweening): the tween types, eases and the per-frame tween engine.
// Plain replacement so the game's code runs without the library.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    /// <summary>The eases the game names; Unset is the default, OutQuad.</summary>
    public enum Ease { Unset, Linear, InSine, OutQuad, InCubic, OutCubic, InQuart }

    /// <summary>
    /// One running animation. It is queued when created, reads its start value on its first
    /// update (the next frame), then advances by Time.deltaTime once a frame until it completes
    /// or is killed. A tween whose target object was destroyed stops without calling back.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;               // -1 = forever
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal bool killed;
        internal bool started;
        internal int createdFrame;
        float elapsed;
        int completedLoops;

        /// <summary>Reads the start value from the target.</summary>
        internal abstract void Startup();
        /// <summary>Writes the value at the given eased position (0 = start, 1 = end).</summary>
        internal abstract void Apply(float easedPosition);

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal void Advance(float dt)
        {
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
                delay = 0;
            }
            if (!started) { started = true; Startup(); }

            bool done;
            float position;
            if (duration <= 0)
            {
                done = loops >= 0;
                position = 1;
            }
            else
            {
                elapsed += dt;
                while (elapsed >= duration && (loops < 0 || completedLoops < loops - 1))
                {
                    elapsed -= duration;
                    completedLoops++;
                }
                done = loops >= 0 && elapsed >= duration;
                position = Math.Min(1f, elapsed / duration);
                if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) position = 1 - position;
            }

            Apply(Eases.Evaluate(ease, position));
            onUpdate?.Invoke();
            if (done && !killed)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }

        /// <summary>Stops the tween; with complete it first jumps to the end and calls OnComplete.</summary>
        internal void DoKill(bool complete)
        {
            if (killed) return;
            if (complete)
            {
                if (!TargetDestroyed)
                {
                    if (!started) { started = true; Startup(); }
                    Apply(Eases.Evaluate(ease, 1));
                }
                killed = true;
                if (!TargetDestroyed) onComplete?.Invoke();
            }
            killed = true;
        }
    }

    public abstract class Tweener : Tween
    {
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    /// <summary>A tween of a value of type T1 towards an end value of type T2, computed by its plugin.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        public T1 startValue;
        public T2 endValue;
        public TPlugOptions plugOptions;
        public ABSTweenPlugin<T1, T2, TPlugOptions> plugin;

        internal override void Startup()
        {
            startValue = getter();
            plugin.Setup(this);
        }

        internal override void Apply(float easedPosition) => setter(plugin.Evaluate(this, easedPosition));
    }

    /// <summary>The hidden object's component: advances every tween once a frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => TweenManager.Update(this);
        void OnDestroy() => TweenManager.Destroyed(this);
    }

    internal static class TweenManager
    {
        static DOTweenComponent component;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (component == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                component = go.AddComponent<DOTweenComponent>();
            }
            t.createdFrame = Time.frameCount;
            tweens.Add(t);
        }

        internal static void Update(DOTweenComponent from)
        {
            if (from != component) return;
            foreach (Tween t in tweens.ToArray())
            {
                // A tween starts on the frame after the one it was made in.
                if (t.killed || t.createdFrame == Time.frameCount) continue;
                if (t.TargetDestroyed) { t.killed = true; continue; }
                try { t.Advance(Time.deltaTime); }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static int Kill(object target, bool complete)
        {
            List<Tween> found = tweens.FindAll(t => !t.killed && ReferenceEquals(t.target, target));
            foreach (Tween t in found) t.DoKill(complete);
            return found.Count;
        }

        internal static void Destroyed(DOTweenComponent from)
        {
            if (from != component) return;
            component = null;
            tweens.Clear();
        }
    }

    /// <summary>The easing curves: position 0..1 to eased 0..1.</summary>
    internal static class Eases
    {
        const float Pi = (float)Math.PI;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Pi / 2);
                case Ease.InCubic: return Pow(t, 3);
                case Ease.OutCubic: return 1 - Pow(1 - t, 3);
                case Ease.InQuart: return Pow(t, 4);
                default: return 1 - Pow(1 - t, 2);
            }
        }

        static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }
}

namespace DG.Tweening.Core.Enums
{
    // The game's DOTween Pro file has `using DG.Tweening.Core.Enums;`; this keeps that namespace.
    // Nothing in the game uses it.
    public enum UpdateMode { Update, Goto }
}
