/*
 * Pooling contracts: a pool fetches and frees objects, and a factory creates, destroys, resets and
 * validates them for a pool.
 */
namespace SYROTO.Pool
{
    public interface IObjectPool<T> where T : class
    {
        T Fetch();
        void Free(T obj);
    }

    public interface IObjectFactory<T> where T : class
    {
        T Create(IObjectPool<T> pool);

        void Destroy(T obj);

        void Reset(T target);

        bool Validate(T obj);
    }

    public interface IPooledObject
    {
        void Free();
    }
}
