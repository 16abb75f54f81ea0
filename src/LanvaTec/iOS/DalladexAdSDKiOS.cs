/*
 * iOS IAdSDKWrapper that makes no native calls. ShowAd logs the key from DalladexAdSDK.ADTypeToKey
 * and returns early when that key is null or empty; both banner methods do nothing.
 */
using Dalladex.LitJson;

namespace LanvaTec.iOS
{
	public class DalladexAdSDKiOS : JSingleton<DalladexAdSDKiOS>, IAdSDKWrapper
	{
		private bool _installed = false;
		public void Install() {
			if (_installed) return;
			Log.D("[AD] iOS call::[installed]");
		}

		public void ShowAd(AdType type, string source = "") {
			var key = DalladexAdSDK.ADTypeToKey(type);
			if(string.IsNullOrEmpty(key)) return;
			
			Log.D("[AD] iOS call::[ShowAd]: " + key + " source: " + source);
		}

		public void ShowBanner(AdType type, string source = "") {
			// Ignore
		}

		public void HideBanner(AdType type, string source = "") {
			// ignore
		}
	}
}
