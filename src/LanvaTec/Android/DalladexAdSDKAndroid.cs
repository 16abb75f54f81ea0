/*
 * Forwards ad requests from the game to a static Java class through Unity's AndroidJavaClass
 * bridge. Install must run first: it loads the class into a static field and sets the installed
 * flag. The show and hide methods return without calling Java while that flag is false.
 * Full-screen ads go to one Java method as a JSON object of string pairs; banner show and hide go
 * to two other methods with the source and a numeric window type.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalladex.LitJson;

namespace LanvaTec.Android
{

	public class DalladexAdSDKAndroid : JSingleton<DalladexAdSDKAndroid>, IAdSDKWrapper
	{
		private static AndroidJavaClass _javaXSAdSdk;
		
		private bool _installed = false;

		public void Install()
		{
			if (_installed) return;
            Log.D("--- Android call::[Install]");
			
			string className = "com.dorbero.android.xsbusi.XSAdSdk";
			_javaXSAdSdk = new AndroidJavaClass(className);
			_installed = true;
			if (null == _javaXSAdSdk) {
				Log.E("---_javaXSAdSdk is NULL: " + className + " ");
				return;
			}
	        Log.D("---Found _javaXSAdSdk : " + className + " ");
		}
        
        public void ShowAd(AdType type , string source = "") {
	        Log.D(string.Format("--- Android call::[ShowAd]: {0} source:{1}" , type , source));
	        if (!_installed) return;
	        
	        var methodName = "showAd";
	        // Both ad_id and ad_source carry the same source string, and ad_type is the key
	        // DalladexAdSDK.ADTypeToKey gives for the enum.
	        var adParams = new Dictionary<string , string>();
	        adParams["ad_id"] = source;
	        adParams["ad_source"] = source;
	        adParams["ad_type"] = DalladexAdSDK.ADTypeToKey(type);
	        _javaXSAdSdk.CallStatic(methodName , JsonMapper.ToJson(adParams));
        }
        
        public void ShowBanner(AdType type , string source = "") {
	        if (!_installed) return;
	        
	        Log.D(string.Format("--- Android::[ShowBanner]: {0} : {1}" , type , source));
	        var methodName = "onGameWindowShow";
	        // Banner maps to 0 and every other AdType to 1; HideBanner uses the same mapping, so a
	        // close call matches its show call.
	        var windowType = type == AdType.Banner ? 0 : 1;
	        _javaXSAdSdk.CallStatic(methodName , source , windowType);
        }
        
        public void HideBanner(AdType type , string source = "") {
	        if (!_installed) return;

	        Log.D(string.Format("--- Android::[HideBanner]: {0} : {1}" , type , source));
	        var methodName = "onGameWindowClose";
	        var windowType = type == AdType.Banner ? 0 : 1;
	        _javaXSAdSdk.CallStatic(methodName , source , windowType);
        }
    }
}
