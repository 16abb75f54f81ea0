// Stand-in for Unity's UnityEngine.Camera and Ray: the one UI camera, mapping screen pixels to world units one to one.
namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin)
        {
            this.origin = origin;
        }

        public Vector3 origin { get; set; }
    }

    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, 0f));
        }
    }
}
