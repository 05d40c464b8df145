// Stand-in for DOTween's plugins (DG.Tweening.Plugins*: the value plugins, paths and their options,
// and DOTween Pro's spiral): plain replacement so the game's code runs without the library.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Core
{
    /// <summary>Computes a tween's value: Setup once at start (after startValue is read), then Evaluate each frame.</summary>
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        public virtual void Setup(TweenerCore<T1, T2, TPlugOptions> t) { }
        public abstract T1 Evaluate(TweenerCore<T1, T2, TPlugOptions> t, float easedPosition);
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }

    public struct PathOptions
    {
        public PathMode mode;
        /// <summary>Above zero: the target turns to face along the path (SetLookAt).</summary>
        public float lookAhead;
    }

    public enum SpiralMode { Expand, ExpandThenContract }

    public struct SpiralOptions
    {
        public SpiralMode mode;
        public float speed;
        public float frequency;
        public float depth;
        public bool snapping;
        internal Vector3 axis, side, up;
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>
    /// A path from the target's position at start through the waypoints, walked at even speed
    /// by length. Catmull-Rom paths are sampled into short straight pieces first.
    /// </summary>
    public class Path
    {
        public PathType type;
        public Vector3[] wps;
        public int resolution;
        readonly List<Vector3> points = new List<Vector3>();
        readonly List<float> lengths = new List<float>();   // distance from the start to each point

        public Path(PathType type, Vector3[] waypoints, int resolution)
        {
            this.type = type;
            wps = waypoints ?? new Vector3[0];
            this.resolution = Math.Max(1, resolution);
        }

        internal void Build(Vector3 start)
        {
            List<Vector3> all = new List<Vector3> { start };
            all.AddRange(wps);
            points.Clear();
            if (type == PathType.CatmullRom && all.Count > 2)
            {
                for (int i = 0; i < all.Count - 1; i++)
                {
                    Vector3 p0 = all[Math.Max(0, i - 1)], p1 = all[i], p2 = all[i + 1], p3 = all[Math.Min(all.Count - 1, i + 2)];
                    for (int s = 0; s < resolution; s++)
                        points.Add(CatmullRom(p0, p1, p2, p3, (float)s / resolution));
                }
                points.Add(all[all.Count - 1]);
            }
            else points.AddRange(all);

            lengths.Clear();
            float total = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (i > 0) total += Vector3.Distance(points[i - 1], points[i]);
                lengths.Add(total);
            }
        }

        /// <summary>The point at the given share (0..1) of the path's length.</summary>
        internal Vector3 GetPoint(float perc)
        {
            if (points.Count == 0) return Vector3.zero;
            float total = lengths[lengths.Count - 1];
            if (points.Count == 1 || total <= 0) return perc <= 0 ? points[0] : points[points.Count - 1];
            float d = Mathf.Clamp01(perc) * total;
            for (int i = 1; i < points.Count; i++)
            {
                if (d <= lengths[i] || i == points.Count - 1)
                {
                    float piece = lengths[i] - lengths[i - 1];
                    float f = piece <= 0 ? 1 : (d - lengths[i - 1]) / piece;
                    return points[i - 1] + (points[i] - points[i - 1]) * Mathf.Clamp01(f);
                }
            }
            return points[points.Count - 1];
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
        }
    }
}

namespace DG.Tweening.Plugins
{
    /// <summary>Straight interpolation from the start value to the end value.</summary>
    internal class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, NoOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();
        public override Vector3 Evaluate(TweenerCore<Vector3, Vector3, NoOptions> t, float e) =>
            t.startValue + (t.endValue - t.startValue) * e;
    }

    internal class FloatPlugin : ABSTweenPlugin<float, float, NoOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();
        public override float Evaluate(TweenerCore<float, float, NoOptions> t, float e) =>
            t.startValue + (t.endValue - t.startValue) * e;
    }

    /// <summary>Moves along a Path; with a look-ahead it also turns the target Transform along the path.</summary>
    internal class PathPlugin : ABSTweenPlugin<Vector3, Path, PathOptions>
    {
        internal static readonly PathPlugin Instance = new PathPlugin();

        public override void Setup(TweenerCore<Vector3, Path, PathOptions> t) => t.endValue.Build(t.startValue);

        public override Vector3 Evaluate(TweenerCore<Vector3, Path, PathOptions> t, float e)
        {
            Vector3 pos = t.endValue.GetPoint(e);
            if (t.plugOptions.lookAhead > 0 && t.target is Transform tr)
            {
                // Direction: from here to a point a little further on (at the end: from a little before).
                float step = Mathf.Clamp(t.plugOptions.lookAhead * 0.02f, 0.001f, 0.05f);
                Vector3 a = e + step <= 1 ? pos : t.endValue.GetPoint(1 - step);
                Vector3 b = e + step <= 1 ? t.endValue.GetPoint(e + step) : pos;
                Vector3 dir = b - a;
                if (dir.x != 0 || dir.y != 0 || dir.z != 0) tr.localRotation = LookRotation(dir, t.plugOptions.mode);
            }
            return pos;
        }

        static Quaternion LookRotation(Vector3 dir, PathMode mode)
        {
            const float deg = 180f / (float)Math.PI;
            if (mode == PathMode.Sidescroller2D)
            {
                // Turns in the x/y plane; heading left mirrors around y so the sprite stays upright.
                return dir.x < 0 ? Quaternion.Euler(0, 180, (float)Math.Atan2(dir.y, -dir.x) * deg)
                                 : Quaternion.Euler(0, 0, (float)Math.Atan2(dir.y, dir.x) * deg);
            }
            if (mode == PathMode.TopDown2D)
                return Quaternion.Euler(0, 0, (float)Math.Atan2(dir.y, dir.x) * deg - 90);
            // 3D: yaw then pitch so forward (z) points along the path.
            float yaw = (float)Math.Atan2(dir.x, dir.z) * deg;
            float pitch = -(float)Math.Atan2(dir.y, Math.Sqrt(dir.x * dir.x + dir.z * dir.z)) * deg;
            return Quaternion.Euler(pitch, yaw, 0);
        }
    }

    /// <summary>
    /// DOTween Pro's spiral: circles around the axis (the tween's end value) away from the start,
    /// the radius growing by speed per second (Expand) or growing then shrinking back
    /// (ExpandThenContract), turning frequency radians per second and moving depth per second along the axis.
    /// </summary>
    public class SpiralPlugin : ABSTweenPlugin<Vector3, Vector3, SpiralOptions>
    {
        static SpiralPlugin instance;

        public static SpiralPlugin Get() => instance ?? (instance = new SpiralPlugin());

        public override void Setup(TweenerCore<Vector3, Vector3, SpiralOptions> t)
        {
            Vector3 axis = Normalized(t.endValue);
            if (axis.x == 0 && axis.y == 0 && axis.z == 0) axis = Vector3.forward;
            Vector3 other = Math.Abs(axis.y) < 0.9f ? Vector3.up : Vector3.right;
            Vector3 side = Normalized(Cross(other, axis));
            t.plugOptions.axis = axis;
            t.plugOptions.side = side;
            t.plugOptions.up = Cross(axis, side);
        }

        public override Vector3 Evaluate(TweenerCore<Vector3, Vector3, SpiralOptions> t, float e)
        {
            SpiralOptions o = t.plugOptions;
            float time = e * t.duration;
            float radiusTime = o.mode == SpiralMode.ExpandThenContract && e > 0.5f ? t.duration - time : time;
            float radius = o.speed * radiusTime;
            float angle = o.frequency * time;
            Vector3 p = t.startValue
                + (o.side * (float)Math.Cos(angle) + o.up * (float)Math.Sin(angle)) * radius
                + o.axis * (o.depth * time);
            if (o.snapping) p = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z));
            return p;
        }

        static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        static Vector3 Normalized(Vector3 v)
        {
            float m = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return m > 0 ? v / m : Vector3.zero;
        }
    }
}
