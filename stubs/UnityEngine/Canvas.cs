// Stand-in for Unity's UnityEngine.Canvas and CanvasGroup: sorting order for UI raycasts; group alpha and raycast/interaction flags.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        // Raycasts rank a root canvas, or one with overrideSorting, by sortingOrder first.
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        // false: nothing under this group takes pointer events.
        public bool blocksRaycasts { get; set; } = true;
    }
}
