// Stand-in for the DOTween package: value tweeners, their settings and the shortcut extensions the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
    public struct VectorOptions { }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly Func<T1> getter;
        private readonly Action<T1> setter;
        private T1 endValue;
        private readonly Func<T1, float, T1> curve;
        private T1 startValue;
        private bool started;

        internal TweenerCore(Func<T1> getter, Action<T1> setter, T1 endValue, Func<T1, float, T1> curve)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.curve = curve;
        }

        internal override void Apply(float eased)
        {
            if (!started) { startValue = getter(); started = true; }
            setter(curve != null ? curve(startValue, eased) : (T1)Lerp(startValue, endValue, eased));
        }

        internal override void SetValues(object start, object end)
        {
            startValue = To(start);
            endValue = To(end);
            started = true;
        }

        private static T1 To(object v) => v is T1 t ? t : (T1)Convert.ChangeType(v, typeof(T1));

        private static object Lerp(object a, object b, float t)
        {
            switch (a)
            {
                case float f: return f + ((float)b - f) * t;
                case double d: return d + ((double)b - d) * t;
                case int i: return (int)Math.Round(i + ((int)b - i) * (double)t);
                case long l: return (long)Math.Round(l + ((long)b - l) * (double)t);
                case Vector2 v: return v + ((Vector2)b - v) * t;
                case Vector3 v: return v + ((Vector3)b - v) * t;
                case Color c: return c + ((Color)b - c) * t;
                case Quaternion q: return Quaternion.Slerp(q, (Quaternion)b, t);
                default: return t < 1f ? a : b;
            }
        }
    }
}

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { t.autoKill = autoKill; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.active && t.parent == null) t.playing = true; return t; } // a null tween is ignored
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
    }

    public static class ShortcutExtensions
    {
        private static TweenerCore<T, T, O> Make<T, O>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, float, T> curve = null) where O : struct
        {
            var tween = DOTween.Start(new TweenerCore<T, T, O>(get, set, end, curve), target, duration);
            if (curve != null) tween.ease = Ease.Linear;
            return tween;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Make<Vector3, VectorOptions>(t, () => t.position, v => t.position = v, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Make<Vector3, VectorOptions>(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform t, Vector3 endValue, float duration)
            => Make<Vector3, VectorOptions>(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
            => Make<Quaternion, NoOptions>(t, () => t.rotation, v => t.rotation = v, endValue, duration);

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => Make<Vector3, VectorOptions>(t, () => t.localScale, v => t.localScale = v, default, duration, (start, p) =>
            {
                float wave = Mathf.Sin(p * Mathf.PI * (vibrato + 1));
                return start + punch * (wave < 0f ? wave * elasticity : wave) * (1f - p);
            });

        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => Make<Vector3, VectorOptions>(t, () => t.localPosition, v => t.localPosition = v, default, duration, (start, p) =>
            {
                if (p >= 1f) return start;
                float k = fadeOut ? 1f - p : 1f;
                return start + new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y, UnityEngine.Random.Range(-1f, 1f) * strength.z) * k;
            });

        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
            => Make<Quaternion, NoOptions>(t, () => t.localRotation, v => t.localRotation = v, default, duration, (start, p) =>
            {
                if (p >= 1f) return start;
                float k = (fadeOut ? 1f - p : 1f) * strength;
                return start * Quaternion.Euler(UnityEngine.Random.Range(-1f, 1f) * k, UnityEngine.Random.Range(-1f, 1f) * k, UnityEngine.Random.Range(-1f, 1f) * k);
            });

        public static TweenerCore<Color, Color, NoOptions> DOColor(this Graphic target, Color endValue, float duration)
            => Make<Color, NoOptions>(target, () => target.color, v => target.color = v, endValue, duration);
        public static TweenerCore<float, float, NoOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
            => Make<float, NoOptions>(target, () => target.value, v => target.value = snapping ? Mathf.Round(v) : v, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
