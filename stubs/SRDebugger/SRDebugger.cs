// Stand-in for SRDebugger (SRDebugger, SRDebugger.Internal, SRF.Service): option attributes and the registry the host lists and calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace SRDebugger
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IncrementAttribute : Attribute
    {
        /// <summary>
        /// The increment argument is ignored in this stub, unlike SRDebugger, whose
        /// IncrementAttribute keeps it in a public readonly Increment field.
        /// </summary>
        public IncrementAttribute(double increment)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NumberRangeAttribute : Attribute
    {
        public readonly double Min;
        public readonly double Max;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }
}

namespace SRDebugger.Internal
{
    // One option: a public property (get, and set when writable) or a public method without parameters.
    public sealed class OptionDefinition
    {
        public string Name { get; internal set; }
        public string Category { get; internal set; }
        public int SortPriority { get; internal set; }
        public object Container { get; internal set; }
        public MemberInfo Member { get; internal set; }
    }

    public class InternalOptionsRegistry
    {
        private readonly List<object> _containers = new List<object>();

        // A container of a type already added replaces the older one (the player may start twice in one process).
        public void AddOptionContainer(object container)
        {
            _containers.RemoveAll(c => c.GetType() == container.GetType());
            _containers.Add(container);
        }

        public IList<OptionDefinition> Options
        {
            get
            {
                var list = new List<OptionDefinition>();
                foreach (object c in _containers)
                {
                    foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
                    {
                        bool ok = m is PropertyInfo p ? p.CanRead && p.GetIndexParameters().Length == 0
                            : m is MethodInfo mi && !mi.IsSpecialName && mi.GetParameters().Length == 0 && mi.ReturnType == typeof(void) && mi.DeclaringType != typeof(object);
                        if (!ok)
                        {
                            continue;
                        }
                        list.Add(new OptionDefinition
                        {
                            Name = m.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? m.Name,
                            Category = m.GetCustomAttribute<CategoryAttribute>()?.Category ?? "Default",
                            SortPriority = m.GetCustomAttribute<SortAttribute>()?.SortPriority ?? 0,
                            Container = c,
                            Member = m
                        });
                    }
                }
                list.Sort((a, b) => string.CompareOrdinal(a.Category, b.Category) != 0 ? string.CompareOrdinal(a.Category, b.Category) : a.SortPriority.CompareTo(b.SortPriority));
                return list;
            }
        }

        // Finds an option by display name or member name: calls a method, reads a property when value is null,
        // else sets it from the text (clamped to its NumberRange). Returns the property's value, or null for a method.
        public object Invoke(string name, string value = null)
        {
            IList<OptionDefinition> all = Options;
            OptionDefinition o = null;
            foreach (OptionDefinition d in all)
            {
                if (d.Name == name || d.Member.Name == name)
                {
                    o = d;
                    break;
                }
            }
            if (o == null)
            {
                throw new ArgumentException("No option named " + name);
            }
            if (o.Member is MethodInfo m)
            {
                m.Invoke(o.Container, null);
                return null;
            }
            var p = (PropertyInfo)o.Member;
            if (value != null)
            {
                if (!p.CanWrite)
                {
                    throw new InvalidOperationException("Option " + name + " is read-only");
                }
                Type t = p.PropertyType;
                object v = t.IsEnum ? Enum.Parse(t, value, true) : Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                NumberRangeAttribute range = p.GetCustomAttribute<NumberRangeAttribute>();
                if (range != null)
                {
                    double d = Math.Clamp(Convert.ToDouble(v, CultureInfo.InvariantCulture), range.Min, range.Max);
                    v = Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
                }
                p.SetValue(o.Container, v);
            }
            return p.GetValue(o.Container);
        }
    }
}

namespace SRF.Service
{
    public static class SRServiceManager
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static T GetService<T>() where T : class
        {
            lock (_services)
            {
                if (!_services.TryGetValue(typeof(T), out object s))
                {
                    _services[typeof(T)] = s = Activator.CreateInstance<T>();
                }
                return (T)s;
            }
        }
    }
}
