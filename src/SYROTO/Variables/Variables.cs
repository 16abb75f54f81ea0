/*
 * Stores named values on a GameObject and reads them back as a requested type. TryGet takes the
 * first entry with that name, and Convert returns the value unchanged if it is already a T, builds
 * a Color from an array, or uses Convert.ChangeType in the invariant culture; anything else gives
 * default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYROTO.Variables
{
    [Serializable]
    public class Variable
    {
        public string name;
        public VariableType type;
        public object value;
    }

    /// <summary>
    /// Named values kept on a prefab node, read by ViewBase.FindObj for non-GameObject types.
    /// </summary>
    public class Variables : MonoBehaviour
    {
        public List<Variable> values = new List<Variable>();

        public bool TryGet<T>(string name, out T result)
        {
            result = default;
            var variable = values?.Find(x => x != null && x.name == name);
            if (variable == null)
            {
                // Only a missing name returns false; a value that is found but can't be converted
                // still returns true, with default.
                return false;
            }
            result = Convert<T>(variable.value);
            return true;
        }

        /// <summary>
        /// Numbers arrive as double, colours as arrays of numbers.
        /// </summary>
        static T Convert<T>(object value)
        {
            if (value is T t)
            {
                return t;
            }
            var type = typeof(T);
            if (value is object[] arr)
            {
                // Missing colour channels become 1, so [1, 0, 0] gives opaque red and an empty
                // array gives white.
                float Channel(int i) => i < arr.Length ? System.Convert.ToSingle(arr[i]) : (type == typeof(Color) ? 1f : 0f);
                if (type == typeof(Color)) return (T)(object)new Color(Channel(0), Channel(1), Channel(2), Channel(3));
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return (T)System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            return default;
        }
    }
}
