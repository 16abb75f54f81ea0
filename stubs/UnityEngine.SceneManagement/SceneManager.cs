// Stand-in for Unity's UnityEngine.SceneManagement: the game runs one scene; the namespace is only imported.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
