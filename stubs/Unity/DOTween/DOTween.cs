// Stands in for DOTween (DG.Tweening): tweens, sequences, eases and shortcut extensions, run in game time on EngineLoop.Updating.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }
    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        public TweenCallback onUpdate, onComplete, onKill;
        public object target;
        public float timeScale = 1f;
        internal float duration, delay, delayLeft, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal readonly System.Threading.SynchronizationContext world = System.Threading.SynchronizationContext.Current;
        internal bool playing = true, started, completed, killed, autoKill = DOTween.defaultAutoKill, sequenced, unscaled;

        protected abstract void Startup();
        // Shows the state at lp seconds into the current loop (backwards: a yoyo loop going back).
        internal abstract void Render(float lp, bool backwards);

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal void Tick(float dt)
        {
            if (!playing || killed || completed) return;
            if (target is UnityEngine.Object o && o == null) { Kill(); return; } // target destroyed
            dt *= timeScale;
            if (delayLeft > 0) { delayLeft -= dt; if (delayLeft > 0) return; dt = -delayLeft; delayLeft = 0; }
            Goto(position + dt);
        }

        internal void Goto(float pos)
        {
            if (killed) return;
            position = pos;
            if (!started) { started = true; Startup(); }
            bool done = pos >= FullDuration;
            int loop; float lp;
            if (done || duration <= 0) { loop = loops < 0 ? 0 : loops - 1; lp = duration; done = loops >= 0; }
            else { loop = (int)(pos / duration); lp = pos - loop * duration; }
            // LoopType.Incremental gets no branch of its own here, so an incremental tween replays
            // each loop from its start value, like Restart. In DOTween, each incremental loop
            // instead continues from where the previous loop ended.
            Render(lp, loopType == LoopType.Yoyo && loop % 2 == 1);
            onUpdate?.Invoke();
            if (done && !completed)
            {
                completed = true;
                onComplete?.Invoke();
                if (autoKill && !sequenced) Kill();
            }
        }

        internal void Rewind() { completed = false; position = 0; }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && loops >= 0 && !completed) Goto(FullDuration);
            if (killed) return;
            killed = true; playing = false;
            onKill?.Invoke();
        }

        public void Complete()
        {
            if (!killed && !completed && loops >= 0) Goto(FullDuration);
        }
    }

    public abstract class Tweener : Tween { }

    // A tween of one value between its start (read when the tween starts) and an end value.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> get;
        readonly DOSetter<T> set;
        readonly Func<T, T, float, T> lerp;
        T from, to;
        readonly bool fixedFrom;

        internal ValueTweener(DOGetter<T> get, DOSetter<T> set, T to, float duration, Func<T, T, float, T> lerp, bool fixedFrom = false, T from = default)
        {
            this.get = get; this.set = set; this.to = to; this.duration = duration; this.lerp = lerp;
            this.fixedFrom = fixedFrom; this.from = from;
        }
        protected override void Startup() { if (!fixedFrom) from = get(); }
        internal override void Render(float lp, bool backwards)
        {
            float t = duration > 0 ? lp / duration : 1f;
            if (backwards) t = 1f - t;
            set(lerp(from, to, DOTween.Evaluate(ease, t)));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public Tween tween; public TweenCallback callback; public float at; public bool fired; }
        readonly List<Item> items = new List<Item>();
        float lastAppend, lastP;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { lastAppend = duration; return Insert(duration, t); }
        /// <summary>
        /// Join here starts at the position of the last Append only. In DOTween, an Insert also
        /// moves the point that the next Join uses.
        /// </summary>
        public Sequence Join(Tween t) => Insert(lastAppend, t);
        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.sequenced || t.killed) return this;
            t.sequenced = true;
            if (t.loops < 0) t.loops = 1;
            atPosition += t.delay;
            t.delay = t.delayLeft = 0;
            items.Add(new Item { tween = t, at = atPosition });
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback)
        {
            if (callback != null) items.Add(new Item { callback = callback, at = duration });
            return this;
        }

        protected override void Startup() { }

        internal override void Render(float lp, bool backwards)
        {
            float p = duration > 0 ? duration * DOTween.Evaluate(ease, lp / duration) : 0;
            if (backwards) p = duration - p;
            if (p < lastP) foreach (var i in items) { i.fired = false; i.tween?.Rewind(); } // a new loop
            lastP = p;
            foreach (var i in items.ToArray())
            {
                if (killed) return;
                if (i.callback != null)
                {
                    if (p >= i.at && !i.fired) { i.fired = true; i.callback(); }
                    continue;
                }
                var t = i.tween;
                float local = p - i.at;
                if (t.killed || local < 0 || (t.completed && local >= t.FullDuration)) continue;
                t.Goto(local);
            }
        }
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;
        static readonly List<Tween> active = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            EngineLoop.Updating -= Update;
            EngineLoop.Updating += Update;
            return t;
        }

        static void Update()
        {
            foreach (var t in active.ToArray())
            {
                if (t.sequenced || t.killed) continue;
                if (UniRx.Async.Internal.LoopTicker.Stale(t.world)) { t.killed = true; continue; } // from before EngineLoop.Reset
                try { t.Tick(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
            active.RemoveAll(t => t.sequenced || t.killed);
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
            => Add(new ValueTweener<float>(null, setter, endValue, duration, Lerp, true, startValue));
        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;
        internal static Color Lerp(Color a, Color b, float t)
            => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

        // The eased 0..1 progress; eases without a curve here use OutQuad.
        internal static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            if (e >= Ease.InQuad && e <= Ease.InOutQuint)
            {
                int k = e - Ease.InQuad, p = 2 + k / 3;
                switch (k % 3)
                {
                    case 0: return MathF.Pow(t, p);
                    case 1: return 1 - MathF.Pow(1 - t, p);
                    default: return t < 0.5f ? MathF.Pow(2, p - 1) * MathF.Pow(t, p) : 1 - MathF.Pow(2 - 2 * t, p) / 2;
                }
            }
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
                case Ease.InOutSine: return (1 - MathF.Cos(MathF.PI * t)) / 2;
                case Ease.InExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: { float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                case Ease.InOutBack:
                    {
                        float u = t * 2;
                        if (u < 1) return 0.5f * (u * u * ((s2 + 1) * u - s2));
                        u -= 2; return 0.5f * (u * u * ((s2 + 1) * u + s2) + 2);
                    }
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * (2 * MathF.PI) / 0.3f) + 1;
                case Ease.OutBounce: return Bounce(t);
                case Ease.InBounce: return 1 - Bounce(1 - t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? DOTween.defaultEaseType : ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (!t.started) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = t.delayLeft = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.killed) t.playing = true;
            return t;
        }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static bool IsActive(this Tween t) => t != null && !t.killed;
        public static bool IsPlaying(this Tween t) => t.playing && !t.killed && !t.completed;
    }

    // DOTween's shortcuts for Transform, RectTransform, UI graphics and sprites.
    public static class ShortcutExtensions
    {
        static Tweener V3(Component c, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 to, float d, bool snap = false)
            => DOTween.Add(new ValueTweener<Vector3>(g, s, to, d, snap ? (a, b, t) => Round(Vector3.LerpUnclamped(a, b, t)) : Vector3.LerpUnclamped) { target = c });
        static Tweener F(Component c, DOGetter<float> g, DOSetter<float> s, float to, float d, bool snap = false)
            => DOTween.Add(new ValueTweener<float>(g, s, to, d, snap ? (a, b, t) => MathF.Round(DOTween.Lerp(a, b, t)) : DOTween.Lerp) { target = c });
        static Tweener C(Component c, DOGetter<Color> g, DOSetter<Color> s, Color to, float d)
            => DOTween.Add(new ValueTweener<Color>(g, s, to, d, DOTween.Lerp) { target = c });
        static Vector3 Round(Vector3 v) => new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, () => t.position, v => t.position = v, endValue, duration, snapping);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration, snapping);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => C(g, () => g.color, c => g.color = c, endValue, duration);
    }
}
