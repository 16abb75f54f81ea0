// Stand-in for Unity's TrailRenderer: width and colour settings and the enabled flag; no trail is drawn.
namespace UnityEngine
{
    public class TrailRenderer : Component
    {
        public bool enabled { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
    }
}
