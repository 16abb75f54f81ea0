/*
 * IAdSDKWrapper that makes no native calls and only logs each request through Log.D, so nothing
 * appears unless Log.Enabled is true; Install sets its flag once.
 */
using UnityEngine;

namespace LanvaTec.Stub
{
	public class DalladexAdSDKStub : JSingleton<DalladexAdSDKStub>, IAdSDKWrapper
	{
		private bool _installed = false;
		
		public void Install() {
			if (_installed) return;
			
			_installed = true;
			Log.D("--- Editor call::[Install]");
		}

		public void ShowAd(AdType type , string source = "") {
			Log.D(string.Format("--- Editor call::[ShowAd]: {0} : {1}" , type , source));
		}

		public void ShowBanner(AdType type , string source = "") {
			Log.D(string.Format("--- Editor call::[ShowBanner]: {0} : {1}" , type , source));
		}

		public void HideBanner(AdType type , string source = "") {
			Log.D(string.Format("--- Editor call::[HideAllBanner]: {0} : {1}" , type , source));
		}
	}
}
