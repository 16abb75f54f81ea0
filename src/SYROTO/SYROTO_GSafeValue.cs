/*
 * Property<T> routes Value through abstract GetValue and SetValue and raises OnValueChanged on
 * every set, even when the value is unchanged. SafeInt stores the negated value plus a random
 * offset fixed in its constructor. For example, with offset -300, setting 50 stores -350, and
 * reading gives 350 - 300 = 50.
 */
using System;
using UnityEngine;

namespace SYROTO
{
    public abstract class Property<T>
    {
        protected T _value;
        public event Action<T> OnValueChanged;
        public T Value
        {
            get
            {
                return GetValue();
            }
            set
            {
                SetValue(value);
                OnValueChanged?.Invoke(GetValue());
            }
        }

        public Property(T defValue = default(T))
        {
            _value = defValue;
        }

        protected abstract void SetValue(T value);
        protected abstract T GetValue();
    }

    /// <summary>
    /// 防止内存数值被修改
    /// </summary>
    public class SafeInt : Property<int>
    {
        public SafeInt(int defValue) : base(defValue)
        {
            _offset = UnityEngine.Random.Range(-10000, 0);
            // Assigned again once the offset exists, since the base constructor only filled
            // _value, which SafeInt never reads.
            Value = defValue;
        }

        private int _offset = 0;
        private int _safeValue = 0;

        protected override void SetValue(int value)
        {
            _safeValue = -value + _offset;
        }
        protected override int GetValue()
        {
            return -_safeValue + _offset;
        }
    }
}
