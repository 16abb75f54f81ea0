// Stand-in for Unity's AndroidJavaClass: static calls dispatched to the C# class with the Java class's full name; offline, the business SDK's server requests fail there.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Calls go to C# static members by reflection, not to Java through JNI as in Unity: a method
    /// matches by name, argument count and assignable or convertible arguments, and an exception it
    /// throws comes back as an AndroidJavaException carrying its text.
    /// </summary>
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaClass
    {
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public;
        private readonly Type _type;

        public AndroidJavaClass(string className)
        {
            _type = LayoutBuilder.FindType(className, typeof(object));
            if (_type == null || _type.FullName != className)
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => To<T>(Call(methodName, args));

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = _type.GetField(fieldName, Statics);
            if (f != null)
            {
                return To<T>(f.GetValue(null));
            }
            PropertyInfo p = _type.GetProperty(fieldName, Statics);
            if (p != null)
            {
                return To<T>(p.GetValue(null));
            }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }

        private object Call(string methodName, object[] args)
        {
            args ??= Array.Empty<object>();
            if (_type == typeof(com.xstone.android.xsbusi.XSBusiSdk) && com.xstone.android.xsbusi.XSBusiSdk.Unreachable(methodName))
            {
                return null;
            }
            foreach (MethodInfo m in _type.GetMethods(Statics))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != methodName || ps.Length != args.Length)
                {
                    continue;
                }
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                {
                    fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]) || ps[i].ParameterType.IsPrimitive && args[i] is IConvertible;
                }
                if (!fits)
                {
                    continue;
                }
                var conv = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    conv[i] = args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType);
                }
                try
                {
                    return m.Invoke(null, conv);
                }
                catch (TargetInvocationException ex)
                {
                    throw new AndroidJavaException(ex.InnerException?.ToString());
                }
            }
            throw new AndroidJavaException($"java.lang.NoSuchMethodError: no static method {methodName} with {args.Length} arguments in {_type.FullName}");
        }

        private static T To<T>(object v)
        {
            if (v is T t)
            {
                return t;
            }
            return v == null ? default : (T)Convert.ChangeType(v, typeof(T));
        }
    }
}
