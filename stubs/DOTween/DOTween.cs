// Small working replacement of DOTween (DG.Tweening): the Transform shortcuts, eases and callbacks the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutQuad, OutQuart }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }
    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>DOTween Pro's path component; only a field type here.</summary>
    public class DOTweenPath : MonoBehaviour { }

    /// <summary>A running tween, advanced once a frame by PlayerLoop.Tweens with the scaled delta time.</summary>
    public abstract class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        internal Transform target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action start;
        internal Action<float> apply;

        static Tween() { PlayerLoop.Tweens += (dt, unscaled) => Advance(dt); }

        internal Tween(Transform target, float duration)
        {
            this.target = target;
            this.duration = duration;
            running.Add(this);
        }

        internal void Stop() { running.Remove(this); }

        /// <summary>Stops every tween of the target without completing it; returns how many.</summary>
        internal static int Kill(Transform target) { return running.RemoveAll(t => t.target == target); }

        static float Eval(Ease e, float f)
        {
            if (e == Ease.Linear) return f;
            if (e == Ease.OutQuart) return 1 - (1 - f) * (1 - f) * (1 - f) * (1 - f);
            return f * (2 - f);
        }

        static void Advance(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                if (t.target == null) { t.Stop(); continue; }
                if (t.start != null) { t.start(); t.start = null; }
                t.elapsed += dt;
                float f = t.duration > 0 ? Math.Min(t.elapsed / t.duration, 1f) : 1f;
                t.apply(Eval(t.ease, f));
                if (f < 1f) continue;
                t.Stop();
                try { if (t.onComplete != null) t.onComplete(); }
                catch (Exception e) { Debug.LogError(e); }
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Transform target, float duration) : base(target, duration) { }
    }

    /// <summary>SetEase, OnComplete and Kill (DOTween's TweenSettingsExtensions and TweenExtensions).</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static void Kill(this Tween t) { if (t != null) t.Stop(); }
    }

    /// <summary>The Transform shortcuts; start values are taken on the tween's first frame.</summary>
    public static class ShortcutExtensions
    {
        static Tweener To(Transform t, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            Vector3 a = default(Vector3), b = default(Vector3);
            Tweener tw = new Tweener(t, duration);
            tw.start = () => { a = get(); b = end(a); };
            tw.apply = f => set(f >= 1 ? b : a + (b - a) * f);
            return tw;
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => t.position, v => t.position = v, a => endValue);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => t.localPosition, v => t.localPosition = v, a => endValue);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => t.localPosition,
                v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z),
                a => new Vector3(endValue, a.y, a.z));
        }

        /// <summary>Fast takes the shortest way to the end rotation; FastBeyond360 turns the euler angles all the way to it.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.FastBeyond360)
                return To(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, a => endValue);
            Quaternion a = default(Quaternion), b = Quaternion.Euler(endValue);
            Tweener tw = new Tweener(t, duration);
            tw.start = () => a = t.rotation;
            tw.apply = f => t.rotation = f >= 1 ? b : Quaternion.Slerp(a, b, f);
            return tw;
        }

        /// <summary>Kills the target's tweens (their OnComplete is not called).</summary>
        public static int DOKill(this Component target)
        {
            return Tween.Kill(target.transform);
        }

        /// <summary>Adds its share of byValue each frame, so several can move one Transform together.</summary>
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            float done = 0;
            Tweener tw = new Tweener(t, duration);
            tw.apply = f => { t.position += byValue * (f - done); done = f; };
            return tw;
        }

        /// <summary>Moves from the current position through the waypoints at constant speed (CatmullRom is run as Linear).</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            Vector3[] p = new Vector3[path.Length + 1];
            float[] len = new float[p.Length];
            Array.Copy(path, 0, p, 1, path.Length);
            Tweener tw = new Tweener(t, duration);
            tw.start = () =>
            {
                p[0] = t.position;
                for (int i = 1; i < p.Length; i++) len[i] = len[i - 1] + Vector3.Distance(p[i - 1], p[i]);
            };
            tw.apply = f =>
            {
                float d = f * len[len.Length - 1];
                int i = 1;
                while (i < p.Length - 1 && len[i] < d) i++;
                t.position = f >= 1 || len[len.Length - 1] <= 0 ? p[p.Length - 1]
                    : p[i - 1] + (p[i] - p[i - 1]) * ((d - len[i - 1]) / Math.Max(len[i] - len[i - 1], 1e-6f));
            };
            return tw;
        }
    }
}
