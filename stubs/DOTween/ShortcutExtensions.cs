// Stand-in for DOTween (the tween library), written for this project.
// Tweens are driven by the engine stand-in's frame (DOTween.Tick).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Create<Vector3>(target, () => target.position, v => target.position = v,
                endValue, duration, DOTween.LerpVector3);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Create<float>(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, y, p.z);
            }, endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Create<float>(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Create<Vector3>(target, () => target.localScale, v => target.localScale = v,
                endValue, duration, DOTween.LerpVector3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // FastBeyond360: component-wise from the current eulerAngles, applied via Quaternion.Euler.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            // The mode argument is ignored, so every RotateMode lerps the Euler components from
            // eulerAngles. DOTween's RotateMode.Fast instead takes the shortest way to the end
            // rotation.
            return DOTween.Create<Vector3>(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                endValue, duration, DOTween.LerpVector3);
        }

        // Kills the tweens started on this component, without OnComplete.
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.Create<float>(target, () => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Create<float>(target, () => target.alpha, a => target.alpha = a,
                endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOColor(this UnityEngine.UI.Text target, Color endValue, float duration)
        {
            return DOTween.Create<Color>(target, () => target.color, c => target.color = c,
                endValue, duration, DOTween.LerpColor);
        }

        // The end value is clamped to [0,1] like DOTween does.
        public static Tweener DOFillAmount(this UnityEngine.UI.Image target, float endValue, float duration)
        {
            float end = Math.Clamp(endValue, 0f, 1f);
            return DOTween.Create<float>(target, () => target.fillAmount, f => target.fillAmount = f,
                end, duration, DOTween.LerpFloat);
        }
    }
}
