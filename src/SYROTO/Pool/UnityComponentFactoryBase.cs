/*
 * Base for factories that pool Unity components. Create(pool) calls the subclass's Create and then
 * attaches a PooledUnityObject that records the pool and the component, so code that holds the
 * GameObject can return it through IPooledObject.Free. Destroy removes the whole GameObject, and
 * Validate rejects destroyed components.
 */
using UnityEngine;

namespace SYROTO.Pool {
    public abstract class UnityComponentFactoryBase<T> : IObjectFactory<T> where T : Component {
        protected abstract T Create();

        public abstract void Reset(T target);

        public T Create(IObjectPool<T> pool) {
            T component = Create();
            PooledUnityObject pooledUnityObject = component.gameObject.AddComponent<PooledUnityObject>();
            pooledUnityObject.pool = pool;
            pooledUnityObject.target = component;
            return component;
        }

        public virtual void Destroy(T obj) {
            Object.Destroy(obj.gameObject);
        }

        public virtual bool Validate(T obj) {
            // Unity's overloaded == makes destroyed objects compare equal to null, so this check
            // also catches components that were destroyed.
            return obj != null && obj.gameObject != null;
        }

        private class PooledUnityObject : MonoBehaviour, IPooledObject {
            internal IObjectPool<T> pool;

            internal T target;

            public void Free() {
                // With no pool recorded, Free does nothing.
                if (pool != null) {
                    pool.Free(target);
                }
            }
        }
    }
}
