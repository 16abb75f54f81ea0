using UnityEngine;

namespace SYROTO
{
    public static class GLog
    {
        /// <summary>
        /// Logs the message, wrapped in a rich-text colour tag when a colour is given.
        /// </summary>
        public static void D(string message, string color = "")
        {
            Debug.Log(string.IsNullOrEmpty(color) ? message : $"<color={color}>{message}</color>");
        }
    }
}
