// Stand-in for the publisher's Java class com.dorbero.android.xsbusi.XSAdSdk: every ad plays at once and reports its end as an "ad_result" callback.
using System.Text.Json.Nodes;
using com.xstone.android.xsbusi;
using UnityEngine;

namespace com.dorbero.android.xsbusi
{
    public static class XSAdSdk
    {
        /// <summary>
        /// json is {"ad_id","ad_source","ad_type"}. result follows LanvaTec.AdResult: 3 Over (watched /
        /// closed), 2 Error when settings say rewarded videos are not watched.
        /// </summary>
        public static void showAd(string json)
        {
            var p = JsonNode.Parse(json);
            string type = (string)p["ad_type"];
            Debug.Log($"[XSAdSdk] showAd {json}");
            if (string.IsNullOrEmpty(type) || type == "banner") return;
            int result = type == "reward_video" && !(bool)XSBusiSdk.S["rewardVideoWatched"] ? 2 : 3;
            XSBusiSdk.Send("ad_result", new { ad_type = type, ad_source = (string)p["ad_source"], result });
        }

        public static void onGameWindowShow(string source, int type)
        {
            Debug.Log($"[XSAdSdk] onGameWindowShow {source} {type}");
        }

        public static void onGameWindowClose(string source, int type)
        {
            Debug.Log($"[XSAdSdk] onGameWindowClose {source} {type}");
        }
    }
}
