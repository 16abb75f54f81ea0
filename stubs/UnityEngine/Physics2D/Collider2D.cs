// Stand-in for Unity's UnityEngine.Collider2D, CircleCollider2D and BoxCollider2D: shapes centred on the transform position.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Collider2D()
        {
            Physics2D.Track(this);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        // World radius is radius * lossyScale.x; 0 means half the RectTransform width.
        public float radius;
    }

    public class BoxCollider2D : Collider2D
    {
        // World size is size * lossyScale; (0, 0) means the RectTransform rect.
        public Vector2 size;
    }
}
