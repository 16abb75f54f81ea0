// Stand-in for the publisher's Java class com.dorbero.android.xsbusi.XSSdk: logs analytics events, gives the clock as server time (the wall clock at the start, advanced with the player's time) and the bound account, whose avatar is the image beside settings.json.
using System;
using System.IO;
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
        /// The settings' account while the messenger is bound, else "". An avatar file://NAME is the file NAME beside the settings.
        /// </summary>
        public static string getUserInfo()
        {
            if (!XSBusiSdk.Bound) return "";
            var account = XSBusiSdk.S["account"].DeepClone();
            string avatar = (string)account["wx_uavatar"];
            if (avatar.StartsWith("file://")) account["wx_uavatar"] = new Uri(Path.Combine(AppContext.BaseDirectory, avatar.Substring(7))).AbsoluteUri;
            return account.ToJsonString();
        }
    }
}
