// Stand-in for Unity's UnityEngine.Rigidbody2D and ForceMode2D: a body without rotation moved by the Physics2D system.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;
        public Vector2 velocity;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D()
        {
            Physics2D.Track(this);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            var m = mass > 0 ? mass : 1f;
            velocity += mode == ForceMode2D.Impulse ? force / m : force * (Time.deltaTime / m);
        }

        // Sleeping is not modelled: a body at rest simply stays at rest.
        public void Sleep()
        {
        }
    }
}
