// Stand-in for Unity's UnityEngine.PhysicsMaterial2D: friction and bounciness shared by the bodies that use it.
namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
    }
}
