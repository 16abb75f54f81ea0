/*
 * Android ISdkWrapper that passes analytics events, the time query and the user-info query to a
 * static Java class through AndroidJavaClass. Install does its work once and records success in
 * _installed. The other calls use the static class field directly, so they expect Install to have
 * run.
 */
using UnityEngine;

namespace LanvaTec.Android
{
	public class GalroZaAndroid: JSingleton<GalroZaAndroid>, ISdkWrapper
	{
		private bool _installed = false;
		
		public bool IsInstalled() {
			return _installed;
		}

		public const string JAVA_CLASS_XSSDK_NAME = "com.dorbero.android.xsbusi.XSSdk";

		private static AndroidJavaClass _javaXSSdk;

		public void Install() {
			if (_installed) return;

			Log.D("[Android]:: installed.");
			_javaXSSdk = new AndroidJavaClass(JAVA_CLASS_XSSDK_NAME);
			_installed = null != _javaXSSdk;
		}

		public bool IsSdkInstalled() {
			return _installed;
		}

		// 向SDK发送事件,无返回值
		public void TraceEvent(string eventName , string jsonData) {
			Log.D("[Android]::Trace Event: " + eventName + " Data:" + jsonData);
			// Empty data uses the one-argument onEvent overload. GalroZa.TraceEvent always passes
			// at least "{}".
			if (string.IsNullOrEmpty(jsonData)) {
				_javaXSSdk.CallStatic("onEvent" , eventName);
				return;
			}
			_javaXSSdk.CallStatic("onEvent" , eventName , jsonData);
		}

		public void UmengEvent(string eventName, string jsonData) {
			Log.D("[Android]::UmengEvent: [" + eventName + "]: " + jsonData);
			if (string.IsNullOrEmpty(jsonData)) {
				jsonData = "{}";
			}
		}

		public long GetCurrentTime() {
			var methodName = "getCurrentTime";
			// The result is read as milliseconds by GalroZa.GetServerTime.
			return _javaXSSdk.CallStatic<long>(methodName);
		}

		public string GetUserInfo() {
			var methodName = "getUserInfo";
			// Returns whatever string the Java side gives; GalroZa.GetWXUserInfo hands it to
			// WXUserInfo.Parse.
			return _javaXSSdk.CallStatic< string>(methodName);
		}
	}
}
