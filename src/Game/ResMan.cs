using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace Game
{
    /// <summary>
    /// Loads assets by address from Resources, keeping each loaded prefab and atlas.
    /// </summary>
    public static class ResMan
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        private static T Load<T>(string address) where T : Object
        {
            if (_cache.TryGetValue(address, out var asset) && asset != null && asset is T cached)
            {
                return cached;
            }
            var loaded = Resources.Load<T>(address);
            if (loaded == null)
            {
                Debug.LogError("ResMan: missing " + address);
                return null;
            }
            _cache[address] = loaded;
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
