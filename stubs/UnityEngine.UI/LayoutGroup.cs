// Stand-in for Unity's UnityEngine.UI layout groups and UnityEngine.RectOffset: active children are stacked each LateUpdate, centred across the padded rect.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        protected abstract bool vertical { get; }

        /// <summary>
        /// Unity's groups run through the layout rebuild, follow childAlignment, can resize
        /// children and ignore child scale unless told to use it; here sizes are never changed,
        /// scale is always counted, and positions are set every LateUpdate.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (!(transform is RectTransform self))
            {
                return;
            }
            Rect r = self.rect;
            float cursor = vertical ? r.yMax - padding.top : r.xMin + padding.left;
            float midX = (r.xMin + padding.left + r.xMax - padding.right) * 0.5f;
            float midY = (r.yMin + padding.bottom + r.yMax - padding.top) * 0.5f;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (!(transform.GetChild(i) is RectTransform c) || !c.gameObject.activeSelf)
                {
                    continue;
                }
                Vector2 size = new Vector2(c.sizeDelta.x * c.localScale.x, c.sizeDelta.y * c.localScale.y);
                Vector2 pos = vertical
                    ? new Vector2(midX + (c.pivot.x - 0.5f) * size.x, cursor - (1f - c.pivot.y) * size.y)
                    : new Vector2(cursor + c.pivot.x * size.x, midY + (c.pivot.y - 0.5f) * size.y);
                if (c.anchoredPosition != pos)
                {
                    c.anchoredPosition = pos;
                }
                cursor += vertical ? -(size.y + spacing) : size.x + spacing;
            }
        }
    }

    // Top to bottom from the top padding.
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool vertical => true;
    }

    // Left to right from the left padding.
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool vertical => false;
    }
}
