// Stand-in for the publisher's Java class com.dorbero.android.xsbusi.XSSdk: logs analytics events, gives the clock as server time and the bound account.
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

        public static long getCurrentTime() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        /// <summary>
        /// The settings' account while the messenger is bound, else "".
        /// </summary>
        public static string getUserInfo() => XSBusiSdk.Bound ? XSBusiSdk.S["account"].ToJsonString() : "";
    }
}
