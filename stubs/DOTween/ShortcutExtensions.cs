// Stand-in for DOTween's shortcut extensions (DG.Tweening): DOMove/DOScale/DOAnchorPos/DOFade… on Unity components.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default;
            return new Tweener(target, duration, () => from = target.position, k => target.position = Vector3.LerpUnclamped(from, endValue, k));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.position.x, k =>
            {
                Vector3 p = target.position;
                p.x = from + (endValue - from) * k;
                target.position = p;
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.position.y, k =>
            {
                Vector3 p = target.position;
                p.y = from + (endValue - from) * k;
                target.position = p;
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default;
            return new Tweener(target, duration, () => from = target.localPosition, k => target.localPosition = Vector3.LerpUnclamped(from, endValue, k));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.localPosition.y, k =>
            {
                Vector3 p = target.localPosition;
                p.y = from + (endValue - from) * k;
                target.localPosition = p;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tweener(target, duration, () => from = target.localScale, k => target.localScale = Vector3.LerpUnclamped(from, endValue, k));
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
            Vector2 from = default;
            return new Tweener(target, duration, () => from = target.anchoredPosition, k => target.anchoredPosition = Vector2.LerpUnclamped(from, endValue, k));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.anchoredPosition.x, k =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = from + (endValue - from) * k;
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.anchoredPosition.y, k =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = from + (endValue - from) * k;
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = default;
            return new Tweener(target, duration, () => from = target.sizeDelta, k => target.sizeDelta = Vector2.LerpUnclamped(from, endValue, k));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.alpha, k => target.alpha = from + (endValue - from) * k);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = target.color.a, k =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * k;
                target.color = c;
            });
        }
    }
}
