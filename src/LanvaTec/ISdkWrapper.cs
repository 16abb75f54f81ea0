/*
 * Core wrapper contract: install, install check, named events with JSON strings, current time and
 * user info.
 */
namespace LanvaTec
{
    public interface ISdkWrapper
    {
        void Install();
        bool IsSdkInstalled();
        void TraceEvent(string eventName, string jsonData);
        void UmengEvent(string eventName, string jsonData);
        long GetCurrentTime();
        string GetUserInfo();
    }
}
