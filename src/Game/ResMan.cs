using UnityEngine;
using UnityEngine.U2D;

namespace Game
{
    /// <summary>
    /// Loads assets by address from Resources.
    /// </summary>
    public static class ResMan
    {
        private static T Load<T>(string address) where T : Object
        {
            var loaded = Resources.Load<T>(address);
            if (loaded == null)
            {
                Debug.LogError("ResMan: missing " + address);
            }
            return loaded;
        }

        public static GameObject LoadGameObject(string address)
        {
            return Load<GameObject>(address);
        }

        public static SpriteAtlas LoadSpriteAtlas(string address)
        {
            return Load<SpriteAtlas>(address);
        }

        /// <summary>
        /// An instance of the prefab under parent, named as the prefab; null when it is missing.
        /// </summary>
        public static GameObject Clone(string address, Transform parent)
        {
            var prefab = LoadGameObject(address);
            if (prefab == null)
            {
                return null;
            }
            var go = Object.Instantiate(prefab, parent);
            go.name = prefab.name;
            return go;
        }
    }
}
