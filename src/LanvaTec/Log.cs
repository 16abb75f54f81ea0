using UnityEngine;

namespace LanvaTec
{
	
	/// <summary>
	/// 用于控制SDK日志的输出
	/// </summary>
	public class Log
	{
		/// <summary>
		/// Off by default. Every D, W and E call, errors included, is dropped until this is set to
		/// true.
		/// </summary>
		public static bool Enabled = false;
		
		/// <summary> 日志头 </summary>
		public const string LOG_HEADER = "JA";
		public const string EDITOR_COLOR_GREEN = "#88ff00";
		
		/// <summary>
		/// Debug Log
		/// </summary>
		public static void D(string message) {
			if (!Enabled) return;
			Debug.Log("["+LOG_HEADER+"] " + message);
		}

		/// <summary>
		/// Warning Log
		/// </summary>
		public static void W(string message) {
			if (!Enabled) return;
			Debug.LogWarning("["+LOG_HEADER+"] " + message);
		}

		/// <summary>
		/// Error Log
		/// </summary>
		public static void E(string message) {
			if (!Enabled) return;
			Debug.LogError("["+LOG_HEADER+"] " + message);
		}
	}
}
