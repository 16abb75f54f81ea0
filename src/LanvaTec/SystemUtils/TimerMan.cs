/*
 * Keeps every live countdown in one list on the singleton and ticks it in Update by
 * Time.deltaTime, so timers slow or stop with Time.timeScale. CreateTimer drops any timer with the
 * same key without calling its onComplete, then appends the new one. Update fires onUpdate when
 * the rounded-up second changes, and once remaining reaches zero it removes the timer and calls
 * onComplete.
 */
using System;
using System.Collections.Generic;
using Game;
using LanvaTec.DataUtils;
using SYROTO;
using UnityEngine;

namespace LanvaTec.SystemUtils
{
    /// <summary>
    /// Runs named countdowns in game time; a new timer replaces a running one of the same key.
    /// </summary>
    public class TimerMan : GSingletonMono<TimerMan>
    {
        private readonly List<BaseTimer> _timers = new List<BaseTimer>();

        public static BaseTimer CreateTimer(string key, float seconds, Action<BaseTimer> onUpdate, Action<BaseTimer> onComplete, TimerType type = TimerType.Default)
        {
            var timer = new BaseTimer(key, seconds, onUpdate, onComplete, type);
            var timers = Instance._timers;
            timers.RemoveAll(t => t.key == key);
            timers.Add(timer);
            return timer;
        }

        private void Update()
        {
            for (int i = _timers.Count - 1; i >= 0; i--)
            {
                if (i >= _timers.Count)
                {
                    continue;
                }
                var timer = _timers[i];
                timer.remaining -= Time.deltaTime;
                // With 2 seconds set, lastSecond starts at 2, so nothing fires until remaining
                // drops below 1 (ceiling 1). The frame that takes it to zero or below fires
                // onUpdate with 0 and then onComplete.
                int second = Mathf.CeilToInt(Mathf.Max(0, timer.remaining));
                if (second != timer.lastSecond)
                {
                    timer.lastSecond = second;
                    timer.onUpdate?.Invoke(timer);
                }
                if (timer.remaining <= 0)
                {
                    _timers.Remove(timer);
                    timer.onComplete?.Invoke(timer);
                }
            }
        }
    }
}
