using System;
using Game;

namespace LanvaTec.DataUtils
{
    /// <summary>
    /// A countdown that TimerMan ticks: onUpdate about once a second, onComplete at the end.
    /// </summary>
    public class BaseTimer
    {
        public readonly string key;
        public readonly TimerType type;
        public float remaining;
        internal int lastSecond;
        internal readonly Action<BaseTimer> onUpdate;
        internal readonly Action<BaseTimer> onComplete;

        public BaseTimer(string key, float seconds, Action<BaseTimer> onUpdate, Action<BaseTimer> onComplete, TimerType type)
        {
            this.key = key;
            this.type = type;
            this.onUpdate = onUpdate;
            this.onComplete = onComplete;
            remaining = seconds;
            lastSecond = (int)Math.Ceiling(seconds);
        }

        /// <summary>
        /// The remaining whole seconds, rounded up, in a TimeSpan format such as @"mm\:ss".
        /// </summary>
        public string GetCountDownString(string format)
        {
            return TimeSpan.FromSeconds(Math.Ceiling(Math.Max(0, remaining))).ToString(format);
        }
    }
}
