/*
 * Defines ad kinds, ad result codes and the contract a wrapper meets to install an ad service and
 * to show ads or banners by type.
 */
using UnityEngine;
namespace LanvaTec
{
    public enum AdType
    {
        /// <summary>
        /// Explicit values keep int casts stable even if members are reordered.
        /// </summary>
        Default = 0,
        Banner = 1,
        Interstitial = 2,
        FullVideo = 3,
        RewardVideo = 4
    }

    public enum AdResult
    {
        Unknown = 0,
        Play = 1,
        Error = 2,
        Over = 3,
        Cooldown = 4,
        Others = 999
    }

    public interface IAdSDKWrapper
    {
        void Install();
        void ShowAd(AdType type, string source = "");
        void ShowBanner(AdType type, string source = "");
        void HideBanner(AdType type, string source = "");
    }
}
