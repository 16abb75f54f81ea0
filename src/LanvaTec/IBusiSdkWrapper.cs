/*
 * Contract for a business-service wrapper: callers install it, query money, task, withdrawal,
 * draw, rotary-table and sign-in state, and trigger requests against it. Getters return plain
 * values, or strings for list and config data. Many void methods only start an action, and this
 * interface returns no outcome for it.
 */
namespace LanvaTec
{
    public interface IBusiSdkWrapper
    {
        void Install();
        string GetUserMoney();
        bool IsBusinessOpen();
        int SyntheticCheck();
        void GetRedPacketConfig(int sourceId);
        /// <summary>
        /// playVideo defaults to false, so callers may leave it out.
        /// </summary>
        void GetRedPacketReward(string id, bool playVideo = false);
        /// <summary>
        /// These three cooldown getters return long rather than int.
        /// </summary>
        long GetFloatRewardCD();
        long GetCDRewardCD();
        long GetCrabRewardCD();
        bool HasWithdraw();
        string GetLuckyWithdrawList();
        void GetNewWithdrawConfig();
        void GetWithdraw(int id);
        void GetWithdrawRecord(int maxId);
        bool IsWXBind();
        void WXBind();
        void WXUnbind();
        string GetTaskList();
        /// <summary>
        /// Reporting addresses a task by type and tag, while claiming a reward uses type and id.
        /// </summary>
        void ReportTask(int taskType, int taskTag);
        void GetTaskReward(int taskType, int taskId);
        void ReportWatermelon();
        int GetTaskReceive();
        int GetWatermelon();
        int GetNextDrawWatermelon();
        string GetLuckyData();
        bool GetCanLucky();
        int GetNextDrawGap();
        void GetLuckyDrawConfig();
        /// <summary>
        /// Draw ids are long, unlike the int ids taken by the withdrawal calls.
        /// </summary>
        void LuckDraw(long id);
        string GetGuideText();
        string GetFruitTipText();
        /// <summary>
        /// Keyed lookups: the first returns a string value and the second an int value.
        /// </summary>
        string GetStaticString(string key);
        int GetStaticInt(string key);
        int GetFirstWithdraw();
        int GetDTSUCCCount();
        int GetWithdrawSecondLimit();
        bool IsInterstitialAdEnabled();
        int GetPropsTime();
        bool GetWithdrawHintEnabled();
        bool GetRedpacketRateEnabled();
        int GetClickRewardCount();

        string GetRotaryTableConfig();
        void StartRotaryTableLucky();
        int CanRotaryLuckyCount();

        string GetSignInConfig();
        void StartSignIn();
        bool CanTodaySign();
        int GetCashDayCount();

        void OpenPrivacy();
        void OpenUserService();

        int GetDailyRedPacketCount();

        /// <summary>
        /// Visibility switches, each a bool that takes no arguments.
        /// </summary>
        bool IsShowTask();
        bool IsShowSign();
        bool IsShowDraw();
        bool IsShowClick();
        bool IsFloatRedPack();
    }
}
