using System;

namespace LanvaTec
{
    /// <summary>
    /// Static facade over the ad wrapper. Results come back as "ad_result" callbacks routed here by
    /// GalroZa.OnSDKCallback: {"action":"ad_result","jsonData":{"ad_type":key,"ad_source":s,"result":AdResult}}.
    /// </summary>
    public class DalladexAdSDK : JSingleton<DalladexAdSDK>
    {
        public static Action<bool> OnRewardVideoCallback;
        public static Action<bool> OnFullVideoCallback;
        public static Action OnInterstitialClosed;

        private static IAdSDKWrapper Wrapper => Android.DalladexAdSDKAndroid.Instance;

        public static void Init()
        {
            Wrapper?.Install();
        }

        /// <summary>
        /// The key the native side knows an ad type by; Default has none.
        /// </summary>
        public static string ADTypeToKey(AdType type)
        {
            switch (type)
            {
                case AdType.Banner: return "banner";
                case AdType.Interstitial: return "interstitial";
                case AdType.FullVideo: return "full_video";
                case AdType.RewardVideo: return "reward_video";
                default: return "";
            }
        }

        public static void ShowRV(string source)
        {
            Wrapper?.ShowAd(AdType.RewardVideo, source);
        }

        public static void ShowFullVideo(string source)
        {
            Wrapper?.ShowAd(AdType.FullVideo, source);
        }

        public static void ShowInterstitial(string source)
        {
            Wrapper?.ShowAd(AdType.Interstitial, source);
        }

        public static void ShowBanner(string source)
        {
            Wrapper?.ShowBanner(AdType.Banner, source);
        }

        public static void HideBanner(string source)
        {
            Wrapper?.HideBanner(AdType.Banner, source);
        }

        /// <summary>
        /// Over means the ad ran to its end (a rewarded video was watched); Play is only a progress
        /// report; any other result is a failure. An interstitial reports closed on any end.
        /// </summary>
        internal static void OnSDKCallback(string json)
        {
            var data = JsonParser.ToObject(json);
            if (data == null || !data.ContainsKey("jsonData")) return;
            var body = data["jsonData"];
            string key = body.ContainsKey("ad_type") ? body["ad_type"].ToString() : "";
            int result = body.ContainsKey("result") ? (int)body["result"] : (int)AdResult.Unknown;
            if (result == (int)AdResult.Play) return;
            bool over = result == (int)AdResult.Over;

            if (key == ADTypeToKey(AdType.RewardVideo))
            {
                OnRewardVideoCallback?.Invoke(over);
            }
            else if (key == ADTypeToKey(AdType.FullVideo))
            {
                OnFullVideoCallback?.Invoke(over);
            }
            else if (key == ADTypeToKey(AdType.Interstitial))
            {
                OnInterstitialClosed?.Invoke();
            }
        }
    }
}
