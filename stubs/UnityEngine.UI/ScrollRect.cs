// Stand-in for Unity's UnityEngine.UI.ScrollRect: holds its content; no scrolling.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }
}
