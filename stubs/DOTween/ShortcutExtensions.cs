// Stand-in for DOTween's shortcut extensions (DG.Tweening): DOMove/DOScale/DOAnchorPos/DOFade… on Unity components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // A tween of one value: read when the tween starts, set from the eased fraction each frame.
        private static Tweener To<T>(Component target, float duration, Func<T> get, Func<T, float, T> lerp, Action<T> set)
        {
            T from = default;
            return new Tweener(target, duration, () => from = get(), k => set(lerp(from, k)));
        }

        private static Tweener To(Component target, float endValue, float duration, Func<float> get, Action<float> set)
        {
            return To(target, duration, get, (from, k) => from + (endValue - from) * k, set);
        }

        /// <summary>
        /// snapping is ignored here and in every overload that takes it, whereas DOTween rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.position, (from, k) => Vector3.LerpUnclamped(from, endValue, k), v => target.position = v);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, endValue, duration, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, endValue, duration, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.localPosition, (from, k) => Vector3.LerpUnclamped(from, endValue, k), v => target.localPosition = v);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, endValue, duration, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, (from, k) => Vector3.LerpUnclamped(from, endValue, k), v => target.localScale = v);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Fast takes the short way round on each axis; FastBeyond360 turns by the full difference.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = default, delta = default;
            return new Tweener(target, duration, () =>
            {
                from = target.localEulerAngles;
                delta = endValue - from;
                if (mode == RotateMode.Fast)
                {
                    delta = new Vector3(Wrap180(delta.x), Wrap180(delta.y), Wrap180(delta.z));
                }
            }, k => target.localEulerAngles = from + delta * k);
        }

        private static float Wrap180(float a)
        {
            a %= 360f;
            return a > 180f ? a - 360f : a < -180f ? a + 360f : a;
        }

        // Moves to endValue while hopping numJumps times, each jumpPower high.
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 from = default;
            Tweener jump = new Tweener(target, duration, () => from = target.localPosition, k =>
            {
                float s = k * Mathf.Max(1, numJumps) % 1f;
                target.localPosition = Vector3.LerpUnclamped(from, endValue, k) + new Vector3(0, jumpPower * 4f * s * (1f - s), 0);
            }).SetEase(Ease.Linear);
            Sequence seq = DOTween.Sequence().Append(jump);
            seq.target = target;
            return seq;
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target, complete);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.anchoredPosition, (from, k) => Vector2.LerpUnclamped(from, endValue, k), v => target.anchoredPosition = v);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, endValue, duration, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, endValue, duration, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.sizeDelta, (from, k) => Vector2.LerpUnclamped(from, endValue, k), v => target.sizeDelta = v);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, endValue, duration, () => target.alpha, a => target.alpha = a);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return To(target, endValue, duration, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a));
        }
    }
}
