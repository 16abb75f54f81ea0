/*
 * iOS ISdkWrapper that only logs. Events are written through Log.D, GetCurrentTime returns 0 so
 * GalroZa.GetServerTime falls back to DateTime.Now, and GetUserInfo returns null.
 */
using Dalladex.LitJson;

namespace LanvaTec.iOS
{
	public class GalroZaiOS : JSingleton<GalroZaiOS>, ISdkWrapper
	{
		private bool _installed = false;
		
		public void Install() {
			if (_installed) return;
			
			Log.D("[SDK] iOS call::[installed]");
		}

		public bool IsSdkInstalled() {
			return _installed;
		}

		public void TraceEvent(string eventName, string jsonData) {
			Log.D("[SDK] iOS call::[TraceEvent] [" + eventName + "]:" + jsonData);
		}

		public void UmengEvent(string eventName , string jsonData) { 
			Log.D("[iOS]::UmengEvent: [" + eventName + "]: " + jsonData);
		}

		public long GetCurrentTime() {
			return 0;
		}

		public string GetUserInfo() {
			return null;
		}
	}
}
