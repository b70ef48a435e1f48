// Stand-in for DOTween (the tween library), written for this project.
// Tweens are driven by the engine stand-in's frame (DOTween.Tick).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Create<float>(null, getter, setter, endValue, duration, LerpFloat);
        }

        internal static Tweener Create<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter,
            T endValue, float duration, Func<T, T, float, T> lerp)
        {
            TweenerCore<T> tween = new TweenerCore<T>(target, getter, setter, endValue, duration, lerp);
            tweens.Add(tween);
            return tween;
        }

        // Called once per frame by the engine stand-in. Tweens added during the loop wait for the next Tick.
        internal static void Tick(float deltaTime)
        {
            if (tweens.Count == 0)
                return;
            Tween[] snapshot = tweens.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                Tween tween = snapshot[i];
                if (!tween.alive)
                    continue;
                try
                {
                    tween.Step(deltaTime);
                }
                catch (Exception ex)
                {
                    tween.alive = false;
                    UnityEngine.Debug.LogException(ex);
                }
            }
            tweens.RemoveAll(t => !t.alive);
        }

        // Kills the tweens whose target is `target`, without completing them; returns how many.
        internal static int Kill(UnityEngine.Object target)
        {
            int count = 0;
            foreach (Tween tween in tweens)
            {
                if (tween.alive && ReferenceEquals(tween.target, target))
                {
                    tween.alive = false;
                    count++;
                }
            }
            return count;
        }

        internal static float LerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector3 LerpVector3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t,
                a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // Standard Penner curves; t in [0,1], result may overshoot for Back.
        // An unset ease ((Ease)0, as DOTween's Unset) uses DOTween's documented default, OutQuad.
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            const float c1 = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return 1f + (c1 + 1f) * u * u * u + c1 * u * u;
                    }
                case Ease.InOutBack:
                    {
                        const float c2 = c1 * 1.525f;
                        if (t < 0.5f)
                            return (2f * t) * (2f * t) * ((c2 + 1f) * 2f * t - c2) / 2f;
                        float u = 2f * t - 2f;
                        return (u * u * ((c2 + 1f) * u + c2) + 2f) / 2f;
                    }
                case Ease.OutBounce:
                    return OutBounce(t);
                // In this stub every ease without a case here falls to OutQuad, not just the unset
                // one. DOTween computes each named ease, such as InQuad or OutSine, by its own
                // curve.
                default:
                    return 1f - (1f - t) * (1f - t);   // OutQuad, DOTween's default ease
            }
        }

        private static float OutBounce(float t)
        {
            const float n1 = 7.5625f;
            const float d1 = 2.75f;
            if (t < 1f / d1)
                return n1 * t * t;
            if (t < 2f / d1)
            {
                t -= 1.5f / d1;
                return n1 * t * t + 0.75f;
            }
            if (t < 2.5f / d1)
            {
                t -= 2.25f / d1;
                return n1 * t * t + 0.9375f;
            }
            t -= 2.625f / d1;
            return n1 * t * t + 0.984375f;
        }
    }
}
