// Stand-in for Unity's UnityEngine.Collision2D and ContactPoint2D: one contact seen from the receiving collider.
namespace UnityEngine
{
    public class Collision2D
    {
        // The other object; contacts' normals point from it towards the receiver.
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
        public Collider2D collider;
    }
}
