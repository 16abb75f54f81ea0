// Stand-in for Unity's UnityEngine.UI Graphic, MaskableGraphic and Image: data holders the EventSystem raycasts against.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetMaterialDirty()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }

        // Takes the sprite's pixel size (a sprite without a size leaves the rect as it is).
        public void SetNativeSize()
        {
            if (sprite != null && sprite.rect.width > 0f && sprite.rect.height > 0f)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }
}
