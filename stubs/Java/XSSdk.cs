// Stand-in for the publisher's Java class com.dorbero.android.xsbusi.XSSdk: logs analytics events, gives the clock as server time (the wall clock at the start, advanced with the player's time) and the bound account.
using System;
using com.xstone.android.xsbusi;
using UnityEngine;

namespace com.dorbero.android.xsbusi
{
    public static class XSSdk
    {
        public static void onEvent(string name)
        {
            Debug.Log($"[XSSdk] onEvent {name}");
        }

        public static void onEvent(string name, string json)
        {
            Debug.Log($"[XSSdk] onEvent {name} {json}");
        }

        static readonly long _startMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static long getCurrentTime() => _startMs + (long)(Time.realtimeSinceStartupAsDouble * 1000);

        internal static DateTime Now => DateTimeOffset.FromUnixTimeMilliseconds(getCurrentTime()).LocalDateTime;

        /// <summary>
        /// The settings' account while the messenger is bound, else "".
        /// </summary>
        public static string getUserInfo() => XSBusiSdk.Bound ? XSBusiSdk.S["account"].ToJsonString() : "";
    }
}
