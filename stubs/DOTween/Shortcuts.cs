// Stand-in for DOTween's public calls (DG.Tweening: DOTween.To, the DO* shortcuts on Transform and
// Text, and the tween settings SetEase/OnComplete/OnUpdate/SetTarget/SetLookAt/Kill, DOKill): plain
// replacement so the game's code runs without the library.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public static class DOTween
    {
        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin,
            DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct
        {
            TweenerCore<T1, T2, TPlugOptions> t = new TweenerCore<T1, T2, TPlugOptions>
            {
                plugin = plugin, getter = getter, setter = setter, endValue = endValue, duration = duration
            };
            TweenManager.Add(t);
            return t;
        }

        internal static TweenerCore<Vector3, Vector3, NoOptions> To(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            To(Vector3Plugin.Instance, getter, setter, endValue, duration).SetTarget(target);

        internal static TweenerCore<float, float, NoOptions> To(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            To(FloatPlugin.Instance, getter, setter, endValue, duration).SetTarget(target);
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument of this and the other move shortcuts is ignored in this stub, so
        /// positions are never rounded, unlike DOTween, where snapping set to true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Moves in local space from the current position through the waypoints.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            TweenerCore<Vector3, Path, PathOptions> t = DOTween.To(PathPlugin.Instance, () => target.localPosition,
                v => target.localPosition = v, new Path(pathType, path, resolution), duration).SetTarget(target);
            t.plugOptions.mode = pathMode;
            return t;
        }

        /// <summary>Kills every tween whose target is this component.</summary>
        public static int DOKill(this Component target, bool complete = false) => TweenManager.Kill(target, complete);

        /// <summary>Fades the text's colour alpha.</summary>
        public static Tweener DOFade(this Text target, float endValue, float duration) =>
            DOTween.To(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>The object the tween belongs to: once it is destroyed the tween stops without calling back.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        /// <summary>Makes the target face along the path as it moves.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead)
        {
            t.plugOptions.lookAhead = lookAhead;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween. With complete it first jumps to the end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }
    }
}
