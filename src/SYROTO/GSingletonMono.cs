/*
 * On first Instance access, creates a persistent GameObject named after T and adds T to it. A T
 * placed in a scene by hand is never returned, because only this getter assigns _instance.
 */
using UnityEngine;

namespace SYROTO
{
    public class GSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (null == _instance)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    _instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }
    }
}
