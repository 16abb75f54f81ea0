/*
 * Attach adds a GPoolObject holding a release callback to a GameObject; Release passes its target
 * to that callback and does nothing if none was set.
 */
using System;
using UnityEngine;

namespace Game
{
    public class GPoolObject : MonoBehaviour
    {
        public Action<object> OnReleased;

        public void Release(object target)
        {
            OnReleased?.Invoke(target);
        }

        public static GPoolObject Attach(GameObject go, Action<object> onReleased=null)
        {
            var po=go.AddComponent<GPoolObject>();
            po.OnReleased = onReleased;
            return po;
        }
    }
}
