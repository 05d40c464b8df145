/*
 * Adds extension methods that start a spiral tween on a Transform or a Rigidbody through DOTween's
 * SpiralPlugin. Each method first normalizes speed and axis, then creates the tween and copies the
 * remaining arguments into its plugin options. It returns the configured tween.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

// These classes contain shorcuts to DOTween static methods, so they can be used as extensions
namespace DG.Tweening {
    public static class DOTweenProShortcuts
    {
        /// <summary>
        /// Runs once, before the class is first used; the created plugin instance is not kept.
        /// </summary>
        static DOTweenProShortcuts()
        {
            // Obfuscation preserves
            new SpiralPlugin();
        }

        //tweener
        public static Tweener DOSpiral(this Transform target, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand, float speed = 1f, float frequency = 10, float depth = 0f, bool snapping = false)
        {
            // A speed within float tolerance of zero, such as 0.0000001, is replaced with 1.
            if (Mathf.Approximately(speed, 0f)) speed = 1f;
            // A missing or zero axis falls back to Vector3.forward, (0,0,1), and the axis is then
            // passed where DOTween.To takes its end value.
            if (axis == null || axis == Vector3.zero) axis = Vector3.forward;
            // SetTarget ties the tween to the Transform, and the plugin options are set after the
            // tween is created.
            TweenerCore<Vector3, Vector3, SpiralOptions> t = DOTween.To(SpiralPlugin.Get(), () => target.localPosition, x => target.localPosition = x, axis.Value, duration).SetTarget(target);
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            return t;
        }

        //rigidbody
        public static Tweener DOSpiral(this Rigidbody target, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand, float speed = 1f, float frequency = 10, float depth = 0f, bool snapping = false)
        {
            if (Mathf.Approximately(speed, 0f)) speed = 1f;
            if (axis == null || axis == Vector3.zero) axis = Vector3.forward;
            // Unlike the Transform overload, this reads the world position and writes through
            // MovePosition rather than setting localPosition.
            TweenerCore<Vector3, Vector3, SpiralOptions> t = DOTween.To(SpiralPlugin.Get(), () => target.position, target.MovePosition, axis.Value, duration).SetTarget(target);
            t.plugOptions.mode = mode;
            t.plugOptions.speed = speed;
            t.plugOptions.frequency = frequency;
            t.plugOptions.depth = depth;
            t.plugOptions.snapping = snapping;
            return t;
        }
    }
}
