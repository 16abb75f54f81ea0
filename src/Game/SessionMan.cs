/*
 * Measures real time from Init and, while OnUpdate keeps being called, raises OnSecondEvent with
 * the elapsed seconds each time more than one second has passed since the last raise.
 */
using System;
using SYROTO;
using UnityEngine;

namespace Game
{
    public class SessionMan : GSingleton<SessionMan>
    {
        private double _startupSec;
        private double _lastTickSec;
        public static Action<float> OnSecondEvent;
        public float TotalRunningSec => (float)(Time.realtimeSinceStartupAsDouble - _startupSec);

        public void Init()
        {
            _startupSec = Time.realtimeSinceStartupAsDouble;
            _lastTickSec = Time.realtimeSinceStartupAsDouble;
        }

        public void OnUpdate()
        {
            // Passes the actual gap, not a fixed 1. A 1.02 s tick arrives as 1.02, and a 5.3 s
            // stall arrives as one event of 5.3.
            var diff = Time.realtimeSinceStartupAsDouble - _lastTickSec;
            if (diff > 1)
            {
                OnSecondEvent?.Invoke((float)diff);
                _lastTickSec = Time.realtimeSinceStartupAsDouble;
            }
        }

        public void OnAppPaused(bool paused)
        {
        }
    }
}
