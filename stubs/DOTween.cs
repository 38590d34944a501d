// Stand-in for DOTween: tweens and sequences that the stand-in engine advances each frame by Time.deltaTime.
// Every ease is linear; a tween takes its start value on its first step and ends exactly on its end value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public class Tween
    {
        internal static readonly List<Tween> s_Active = new List<Tween>();
        internal float m_Duration, m_Elapsed;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal TweenCallback m_OnComplete;
        internal bool m_Done;
        readonly UnityEngine.Object m_Target;
        readonly Func<Action<float>> m_Begin;
        Action<float> m_Apply;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            m_Target = target;
            m_Duration = duration;
            m_Begin = begin;
            s_Active.Add(this);
        }

        internal static void Step(float dt)
        {
            foreach (var t in s_Active.ToArray())
                if (t.Goto(t.m_Elapsed += dt))
                    s_Active.Remove(t);
        }

        // Moves to the time given; true once ended. A tween whose target was destroyed stops quietly.
        internal virtual bool Goto(float at)
        {
            if (m_Done || !m_Target)
                return m_Done = true;
            m_Apply ??= m_Begin();
            float p = m_Duration > 0 ? at / m_Duration : 1;
            bool end = m_Loops > 0 && p >= m_Loops;
            int loop = end ? m_Loops - 1 : (int)p;
            p = end ? 1 : p - loop;
            m_Apply(m_LoopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p);
            if (end)
            {
                m_Done = true;
                m_OnComplete?.Invoke();
            }
            return end;
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> m_Items = new List<(float, Tween)>();
        float m_LastStart;

        internal Sequence() : base(null, 0, null) { }

        public Sequence Append(Tween t)
        {
            m_LastStart = m_Duration;
            return Join(t);
        }

        public Sequence Join(Tween t)
        {
            s_Active.Remove(t);
            m_Items.Add((m_LastStart, t));
            m_Duration = Math.Max(m_Duration, m_LastStart + t.m_Duration * Math.Max(1, t.m_Loops));
            return this;
        }

        internal override bool Goto(float at)
        {
            if (m_Done)
                return true;
            foreach (var (start, tween) in m_Items.ToArray())
                if (at >= start)
                    tween.Goto(at - start);
            if (at < m_Duration)
                return false;
            m_Done = true;
            m_OnComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        // -1 loops forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_Loops = loops;
            t.m_LoopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tween To(UnityEngine.Object target, float duration, Func<Action<float>> begin) => new Tween(target, duration, begin);

        public static Tween DOMove(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => { var a = t.position; return p => t.position = Vector3.Lerp(a, endValue, p); });

        // An arc up by the jump power per jump, and down onto the end.
        public static Tween DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            To(t, duration, () => { var a = t.position; return p => t.position = Vector3.Lerp(a, endValue, p) + Vector3.up * (jumpPower * Math.Abs(MathF.Sin(MathF.PI * numJumps * p))); });

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => { var a = t.localScale; return p => t.localScale = Vector3.Lerp(a, endValue, p); });

        // Fast takes the short way; FastBeyond360 runs the Euler angles through; LocalAxisAdd turns by the value on the local axes.
        public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => To(t, duration, () =>
        {
            var a = t.rotation;
            var euler = a.eulerAngles;
            float done = 0;
            if (mode == RotateMode.LocalAxisAdd)
                return p => { t.localRotation = t.localRotation * Quaternion.Euler(endValue * (p - done)); done = p; };
            if (mode == RotateMode.FastBeyond360)
                return p => t.rotation = Quaternion.Euler(Vector3.Lerp(euler, endValue, p));
            return p => t.rotation = Quaternion.Lerp(a, Quaternion.Euler(endValue), p);
        });

        public static Tween DOFade(this Material m, float endValue, float duration) =>
            To(m, duration, () => { var a = m.color.a; return p => m.color.a = a + (endValue - a) * p; });

        public static Tween DOFade(this Text t, float endValue, float duration) =>
            To(t, duration, () => { var a = t.color.a; return p => t.color.a = a + (endValue - a) * p; });

        public static Tween DOFade(this CanvasGroup g, float endValue, float duration) =>
            To(g, duration, () => { var a = g.alpha; return p => g.alpha = a + (endValue - a) * p; });
    }
}
