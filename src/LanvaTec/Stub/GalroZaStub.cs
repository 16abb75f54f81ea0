/*
 * ISdkWrapper without native code. Events are only logged or dropped, GetCurrentTime reads the
 * device clock in milliseconds through GalroZa.DateToTimeStampMilliseconds, and GetUserInfo
 * returns a fixed JSON user record.
 */
using System;

namespace LanvaTec.Stub
{
	public class GalroZaStub : JSingleton<GalroZaStub>, ISdkWrapper
	{
		private static string CALLBACK_SUCCESS_MESSAGE = "{\"message\": \"success\"}";
		private static string TEST_WX_USER_DATA = "{\"userId\":\"1000000000001\",\"wx_uname\":\"不会起名字的微信用户\",\"wx_uavatar\":\"https://inews.gtimg.com/newsapp_bt/0/13394020328/1000\"}";
		
		private bool _installed = false;

		public void Install() {
			if (_installed) return;
			
			Log.D("GalroZa[Stub] installed.");
			_installed = true;
		}

		public bool IsSdkInstalled() {
			return _installed;
		}

		public void TraceEvent(string eventName , string jsonData) {
			Log.D("Trace Event: ["+eventName+"]: " + jsonData);
		}

		public void UmengEvent(string eventName , string jsonData) {
		}
		
		public long GetCurrentTime() {
			return GalroZa.DateToTimeStampMilliseconds(DateTime.Now);
		}

		public string GetUserInfo() {
			return TEST_WX_USER_DATA;
		}
	}
}
