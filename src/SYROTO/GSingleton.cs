/*
 * Lazy singleton in which every Instance read takes the lock; the first read creates T through
 * Activator.CreateInstance, which needs a public parameterless constructor.
 */
namespace SYROTO
{
    //  反射调用新类型也许很慢 

    public class GSingleton<T> where T : class
    {
        private static T _instance = null;

        static object _lock = new object();

        public static T Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = System.Activator.CreateInstance<T>();
                    }
                    return _instance;
                }
            }
        }
    }
}
