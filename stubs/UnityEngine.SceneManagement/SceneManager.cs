// Stand-in for Unity's UnityEngine.SceneManagement: the one scene the player runs.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => "Main";
        public int buildIndex => 0;
        public bool isLoaded => true;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();
    }
}
