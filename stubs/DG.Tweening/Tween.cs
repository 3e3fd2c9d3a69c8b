// Stand-in for the DOTween package: tweens and sequences that run on the engine's frame loop. In safe mode a tween whose target is missing is
// killed; inside a sequence it is left out and the sequence goes on (unless it is all the sequence holds, with no callback).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, OutSine, OutQuad, OutCubic, OutQuint, InOutCubic, InOutQuint, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float duration, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        public bool active = true;
        internal bool autoKill = true, playing = true, complete;
        internal readonly bool independent = DOTween.defaultTimeScaleIndependent;
        internal TweenCallback onComplete, onUpdate;
        internal Sequence parent;

        private int currentLoop;
        private float LoopEnd(int loop) => loopType == LoopType.Yoyo && loop % 2 == 1 ? 0f : 1f;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        // Applies the eased progress (0..1, may overshoot) of the current loop.
        internal abstract void Apply(float eased);

        internal void Goto(float p)
        {
            position = p = Mathf.Clamp(p, 0f, FullDuration);
            bool end = p >= FullDuration;
            int loop = end ? loops - 1 : duration > 0f ? (int)(p / duration) : 0;
            if (loop > currentLoop) Apply(DOTween.Evaluate(ease, LoopEnd(currentLoop)));
            currentLoop = loop;
            float t = end || duration <= 0f ? 1f : (p - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(DOTween.Evaluate(ease, t));
            onUpdate?.Invoke();
            if (!end) { complete = false; return; }
            if (complete) return;
            complete = true;
            onComplete?.Invoke();
            if (parent != null) return;
            playing = false;
            if (autoKill) Kill();
        }

        internal virtual void Rewind() { complete = true; Goto(0f); complete = false; }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !float.IsInfinity(FullDuration)) Goto(FullDuration);
            active = playing = false;
            DOTween.tweens.Remove(this);
        }

        public bool IsActive() => active;
        public bool IsPlaying() => active && playing;

        public void Restart()
        {
            if (!active) return;
            Rewind();
            playing = true;
        }
    }

    public abstract class Tweener : Tween
    {
        public Tweener ChangeValues(object newStartValue, object newEndValue, float newDuration = -1f)
        {
            SetValues(newStartValue, newEndValue);
            if (newDuration > 0f) duration = newDuration;
            return this;
        }

        internal abstract void SetValues(object start, object end);
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> parts = new List<(float, Tween, TweenCallback)>();
        private float lastStart, prevTime = -1f;

        internal Sequence() { ease = Ease.Linear; }

        private Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.tweens.Remove(tween);
                tween.parent = this;
                tween.playing = false;
                duration = Math.Max(duration, at + tween.FullDuration);
            }
            parts.Add((at, tween, callback));
            lastStart = at;
            return this;
        }

        public Sequence Append(Tween t) => Add(duration, t, null);
        public Sequence Join(Tween t) => Add(lastStart, t, null);
        public Sequence AppendCallback(TweenCallback callback) => Add(duration, null, callback);
        public Sequence AppendInterval(float interval) { lastStart = duration; duration += interval; return this; }

        internal override void Apply(float eased)
        {
            float time = eased * duration;
            bool back = time < prevTime;
            for (int n = 0; n < parts.Count; n++)
            {
                var (at, tween, callback) = parts[back ? parts.Count - 1 - n : n];
                if (callback != null) { if (!back && prevTime < at && time >= at) callback(); }
                else if (time >= at) { if (!tween.complete || time - at < tween.FullDuration) try { tween.Goto(Math.Min(time - at, tween.FullDuration)); }
                    catch (NullReferenceException) when (parts.Count > 1 || onComplete != null) { Debug.LogWarning("DOTween safe mode: a sequence's tween whose target is missing is left out"); parts[back ? parts.Count - 1 - n : n] = (at, null, () => { }); } }
                else if (back && tween.position > 0f) tween.Goto(0f);
            }
            prevTime = time;
        }

        internal override void Rewind()
        {
            for (int n = parts.Count - 1; n >= 0; n--) parts[n].tween?.Rewind();
            prevTime = -1f;
            complete = false;
            position = 0f;
        }
    }

    public class DOTween
    {
        public static bool defaultTimeScaleIndependent;
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenRunner runner;

        internal static T Start<T>(T tween, object target, float duration) where T : Tween
        {
            tween.target = target;
            tween.duration = duration;
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        public static Sequence Sequence() => Start(new Sequence(), null, 0f);

        public static Core.TweenerCore<T, T, Plugins.Options.NoOptions> To<T>(Func<T> getter, Action<T> setter, T endValue, float duration)
            => Start(new Core.TweenerCore<T, T, Plugins.Options.NoOptions>(getter, setter, endValue, null), null, duration);

        public static int Kill(object target, bool complete = false)
        {
            var killed = tweens.FindAll(t => Equals(t.target, target));
            foreach (Tween t in killed) t.Kill(complete);
            return killed.Count;
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
                if (t.active && t.playing)
                    try { t.Goto(t.position + (t.independent ? unscaledDeltaTime : deltaTime)); }
                    catch (NullReferenceException) { Debug.LogWarning("DOTween safe mode: a tween whose target was destroyed is killed"); t.Kill(); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            float u = 1f - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.OutCubic: return 1f - u * u * u;
                case Ease.OutQuint: return 1f - u * u * u * u * u;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f * u, 3f) / 2f;
                case Ease.InOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f - Mathf.Pow(2f * u, 5f) / 2f;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f - c3 * u * u * u + c1 * u * u;
                default: return 1f - u * u;
            }
        }
    }

    public class DOTweenRunner : MonoBehaviour
    {
        private void Update() => DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
    }
}
