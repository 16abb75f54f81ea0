/*
 * Implements the same IBusiSdkWrapper interface without any native calls: getters return
 * hard-coded values or the JSON text constants declared at the top, and most action methods do
 * nothing or only log. Two pieces carry behaviour beyond a constant. A rotary counter is
 * decremented by StartRotaryTableLucky and clamped at zero by CanRotaryLuckyCount. GetLuckyData
 * builds a fresh random list of future millisecond timestamps on every call. The privacy and
 * user-service methods open web pages directly through Unity.
 */
using System;
using System.Collections.Generic;

namespace LanvaTec {
    public class DalladexBusiSDKStub : JSingleton<DalladexBusiSDKStub>, IBusiSdkWrapper {
        bool _install = false;

        /// <summary>
        /// Lucky-draw payload in an action/jsonData envelope: eight reward entries with rewardId 1
        /// to 8, rewardType 1 or 2, and rewardValue stored as strings.
        /// </summary>
        public const string JSON_LUCKYDRAW_CONFIG = "{\"action\":\"luckydraw_config\",\"jsonData\":[{\"expireTimeStamp\":0,\"info\":\"提现额度\",\"rewardExpire\":0,\"rewardId\":1,\"rewardType\":2,\"rewardValue\":\"1\"},{\"expireTimeStamp\":0,\"info\":\"现金红包\",\"rewardExpire\":0,\"rewardId\":2,\"rewardType\":1,\"rewardValue\":\"0\"},{\"expireTimeStamp\":0,\"info\":\"提现额度\",\"rewardExpire\":0,\"rewardId\":3,\"rewardType\":2,\"rewardValue\":\"0.3\"},{\"expireTimeStamp\":0,\"info\":\"提现额度\",\"rewardExpire\":0,\"rewardId\":4,\"rewardType\":2,\"rewardValue\":\"0\"},{\"expireTimeStamp\":0,\"info\":\"提现额度\",\"rewardExpire\":0,\"rewardId\":5,\"rewardType\":2,\"rewardValue\":\"0\"},{\"expireTimeStamp\":0,\"info\":\"提现额度\",\"rewardExpire\":0,\"rewardId\":6,\"rewardType\":2,\"rewardValue\":\"50\"},{\"expireTimeStamp\":0,\"info\":\"现金红包\",\"rewardExpire\":0,\"rewardId\":7,\"rewardType\":1,\"rewardValue\":\"0\"},{\"expireTimeStamp\":0,\"info\":\"提现额度\",\"rewardExpire\":0,\"rewardId\":8,\"rewardType\":2,\"rewardValue\":\"400\"}]}";
        /// <summary>
        /// Single draw result in the same envelope; rewardValue is a string with two decimals, and
        /// code is the string "0".
        /// </summary>
        public const string JSON_LICKY_RESULT = "{\"action\":\"lucky_result\",\"jsonData\":{\"code\":\"0\",\"msg\":\"恭喜中奖\",\"rewardId\":8,\"rewardType\":1,\"rewardValue\":\"410.00\"}}";
        /// <summary>
        /// Withdraw configuration: five withdrawConfigs entries with id 1 to 5, balance as strings,
        /// and residue 1 on the first entry and -1 on the rest.
        /// </summary>
        public const string JSON_WITHDRAW_CONFIG = "{\"action\":\"withdraw_config\",\"jsonData\":{\"code\":\"0\",\"data\":{\"dayCount\":0,\"daysLogin\":0,\"level\":0,\"nextLevelTitleCount\":10,\"serverLogin\":true,\"tipBarList\":[\"1.由于微信提现支付需实名制，非实名用户账号无法支持提现，请务必将提现微信号进行实名认证。\",\"2.单笔提现金额最低0.3元，最高2000元。\",\"3.提现申请通常1～3个工作日审核到账，请您耐心等待，体谅一下客服妹子。\",\"4.0.3元是新人专享福利，每个账号可享受一次\",\"5.如发现作弊、外挂等违规手段获取奖励，西瓜对对碰有权判定奖励无效。\",\"6.完成提现金额相应条件，方可进行提现，各提现金额完整提现条件请查看用户协议第9条。\"],\"withdrawConfigs\":[{\"balance\":\"0.3\",\"daysLogin\":0,\"daysUp\":0,\"id\":1,\"redBeans\":3000,\"residue\":1,\"tipBar1\":\"新人专享，领取5个红包即可提现。\",\"totalDdays\":0,\"totalLevel\":0,\"type\":1},{\"balance\":\"0\",\"daysLogin\":1,\"daysUp\":0,\"id\":2,\"redBeans\":0,\"residue\":-1,\"tipBar1\":\"账户余额满足300元即可提现\",\"totalDdays\":0,\"totalLevel\":30,\"type\":2},{\"balance\":\"500\",\"daysLogin\":1,\"daysUp\":0,\"id\":3,\"redBeans\":0,\"residue\":-1,\"tipBar1\":\"账户余额满足500元即可提现\",\"totalDdays\":10,\"totalLevel\":31,\"type\":2},{\"balance\":\"1000\",\"daysLogin\":0,\"daysUp\":0,\"id\":4,\"redBeans\":0,\"residue\":-1,\"tipBar1\":\"账户余额满足1000元即可提现\",\"totalDdays\":15,\"totalLevel\":32,\"type\":2},{\"balance\":\"2000\",\"daysLogin\":0,\"daysUp\":0,\"id\":5,\"redBeans\":0,\"residue\":-1,\"tipBar1\":\"账户余额满足2000元即可提现\",\"totalDdays\":0,\"totalLevel\":35,\"type\":2}]},\"msg\":\"success\",\"timeStamp\":1642069527263}}";
        public const string JSON_WITHDRAW_RESULT = "{\"action\":\"withdraw\",\"jsonData\":{\"code\":\"0\",\"msg\":\"领取成功\",\"refresh\":true}}";
        /// <summary>
        /// A bare JSON array with no action/jsonData envelope, returned as-is by
        /// GetLuckyWithdrawList; expireTimeStamp is in milliseconds.
        /// </summary>
        public const string JSON_LUCKWITHDRAW_CONFIG = "[{\"expireTimeStamp\": 1642513444000,\"rewardValue\":\"203\"},{\"expireTimeStamp\": 1642513444000,\"rewardValue\":\"203\"}]";
        /// <summary>
        /// Task payload returned by GetTaskList: five achievementList and five taskList entries,
        /// status values 0 to 2, amounts as strings, and code "100".
        /// </summary>
        public const string JSON_TASK_CONFIG = "{\"code\":\"100\",\"data\":{\"achievementList\":[{\"alreadyAllNum\":0,\"amount\":\"0.6\",\"status\":1,\"tagNum\":15,\"taskId\":11,\"taskTag\":5},{\"alreadyAllNum\":0,\"amount\":\"0.6\",\"status\":1,\"tagNum\":4,\"taskId\":12,\"taskTag\":1},{\"alreadyAllNum\":0,\"amount\":\"0.6\",\"status\":0,\"tagNum\":5,\"taskId\":13,\"taskTag\":2},{\"alreadyAllNum\":0,\"amount\":\"0.6\",\"status\":2,\"tagNum\":3,\"taskId\":14,\"taskTag\":3},{\"alreadyAllNum\":0,\"amount\":\"1\",\"status\":0,\"tagNum\":3,\"taskId\":15,\"taskTag\":4}],\"taskList\":[{\"alreadyNum\":0,\"amount\":\"0.3\",\"status\":0,\"tagNum\":1,\"taskId\":1,\"taskTag\":1},{\"alreadyNum\":0,\"amount\":\"0.5\",\"status\":0,\"tagNum\":3,\"taskId\":2,\"taskTag\":2},{\"alreadyNum\":0,\"amount\":\"0.5\",\"status\":0,\"tagNum\":2,\"taskId\":3,\"taskTag\":3},{\"alreadyNum\":0,\"amount\":\"0.5\",\"status\":0,\"tagNum\":2,\"taskId\":4,\"taskTag\":4},{\"alreadyNum\":0,\"amount\":\"1\",\"status\":0,\"tagNum\":10,\"taskId\":5,\"taskTag\":5}]},\"msg\":\"请求失败后本地初始化任务列表\",\"timeStamp\":0}";
        /// <summary>
        /// Same shape as JSON_GUIDTEXT_FRUIT, differing only in firstValue and secondValue;
        /// GetGuideText returns it.
        /// </summary>
        public const string JSON_GUIDTEXT_WITHDRAW = "{\"phase\":1,\"firstValue\":\"66.5\",\"secondValue\":\"300\",\"showTime\":30,\"intervalTime\":90}";
        public const string JSON_GUIDTEXT_FRUIT = "{\"phase\":1,\"firstValue\":\"5\",\"secondValue\":\"0.3\",\"showTime\":30,\"intervalTime\":90}";
        /// <summary>
        /// dailyLimit is 10, the same starting value as _localRotaryCount below; luckyDrawList
        /// holds six entries.
        /// </summary>
        public const string JSON_ROTARY_TABLE_CONFIG = "{\"dailyLimit\":10,\"luckyDrawList\":[{\"rewardType\":1},{\"rewardType\":2},{\"rewardType\":3},{\"rewardType\":1},{\"rewardType\":4},{\"rewardType\":5}]}";
        /// <summary>
        /// allDays is 10, matching GetCashDayCount; rewardConfList holds eleven entries, and only
        /// the first has targetTag 1.
        /// </summary>
        public const string JSON_SIGNIN_CONFIG = "{\"allDays\":10,\"rewardConfList\":[{\"rewardType\":1,\"targetTag\":1},{\"rewardType\":0,\"targetTag\":0},{\"rewardType\":1,\"targetTag\":0},{\"rewardType\":1,\"targetTag\":0},{\"rewardType\":0,\"targetTag\":0},{\"rewardType\":1,\"targetTag\":0},{\"rewardType\":1,\"targetTag\":0},{\"rewardType\":1,\"targetTag\":0},{\"rewardType\":1,\"targetTag\":0},{\"rewardType\":0,\"targetTag\":0},{\"rewardType\":1,\"targetTag\":0}]}";
        /// <summary>
        /// Red-packet configuration in the action/jsonData envelope, with a numeric value of 1.87
        /// and source 1001.
        /// </summary>
        public const string JSON_REDPACKET_CONFIG = "{\"action\":\"redpacket_config\",\"jsonData\":{\"code\":\"0\",\"config\":{\"antiMode\":false,\"configId\":\"2cb9db66-32ff-4d18-a47f-3593b388202e\",\"hasExtraRewardv2\":true,\"huanChongStatus\":false,\"index\":0,\"isFullVideo\":false,\"isMoveDown\":true,\"level\":0,\"nextLevelTitleCount\":0,\"realSource\":4,\"source\":1001,\"times\":0,\"type\":3,\"value\":1.87,\"withdrawmode\":0},\"msg\":\"\"}}";
        /// <summary>
        /// Contains raw \r\n breaks and padding spaces inside the string, so whatever parses it
        /// must accept JSON whitespace; it holds two withdrawal records.
        /// </summary>
        public const string JSON_WITHDRAW_RECORD = "{\"action\":\"withdraw_record\",\"jsonData\":\r\n{\"code\":\"0\",\"msg\": \"领取成功\",\"data\":\r\n[\r\n       { \"id\":1,\"amount\":\"0.3\",\"date\":\"2021-12-22 12:00:00\",\"status\":1,\"info\":\"\",\"msg\":\"\"},{ \"id\":2,\"amount\":\"0.5\",\"date\":\"2021-12-22 12:00:00\",\"status\":1,\"info\":\"\",\"msg\":\"\"} \r\n    ]\r\n}\r\n}    ";

        /// <summary>
        /// Milliseconds since the Unix epoch, shifted by offsetSec seconds; used only by
        /// GetLuckyData.
        /// </summary>
        private long GetTimeStampMilliSec(int offsetSec = 0)
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0) + TimeSpan.FromSeconds(offsetSec);
            // One tick is 100 ns, so ticks × 0.0001 gives milliseconds; an offset of 60 adds
            // 600,000,000 ticks, which comes to 60,000 ms. The double product is truncated by the
            // cast.
            return (long)(ts.Ticks * 0.0001);
        }

        public void Install()
        {
            _install = true;
        }

        public string GetUserMoney()
        {
            // Returned as a string because the interface's GetUserMoney returns a string.
            return "100.35";
        }

        public bool IsBusinessOpen()
        {
            return true;
        }
        
        public int SyntheticCheck()
        {
            return 1;
        }

        /// <summary>
        /// Counter shared by StartRotaryTableLucky and CanRotaryLuckyCount; it starts at 10 and is
        /// not reset anywhere in this class.
        /// </summary>
        int _localRotaryCount = 10;

        public void GetRedPacketConfig(int sourceId)
        {
            // Only logs the id; unlike the Android wrapper, there is no check that sourceId is
            // positive.
            Log.D($"请求红包配置: {sourceId}");
        }

        public void GetRedPacketReward(string id, bool playVideo = false)
        {
        }

        public long GetFloatRewardCD()
        {
            return 0;
        }
        public long GetCDRewardCD()
        {
            return 0;
        }

        public long GetCrabRewardCD()
        {
            return 0;
        }

        public bool HasWithdraw()
        {
            return true;
        }

        public string GetLuckyWithdrawList()
        {
            return JSON_LUCKWITHDRAW_CONFIG;
        }

        public void GetNewWithdrawConfig()
        {
        }

        public void GetWithdraw(int id)
        {
        }

        public void GetWithdrawRecord(int maxId)
        {
        }

        public bool IsWXBind()
        {
            return true;
        }

        public void WXBind()
        {

        }
        
        public void WXUnbind()
        {

        }

        public string GetTaskList()
        {
            return JSON_TASK_CONFIG;
        }

        public void ReportTask(int taskType, int taskTag)
        {
            // Logs through UnityEngine.Debug.Log directly rather than the Log.D helper used
            // elsewhere.
            UnityEngine.Debug.Log($"E:上报任务: 类型:{taskType} 标签: {taskTag}");
        }

        public void GetTaskReward(int taskType, int taskId)
        {
        }

        public void ReportWatermelon()
        {
        }

        public int GetTaskReceive()
        {
            return 1;
        }

        public int GetWatermelon()
        {
            return 0;
        }

        public int GetNextDrawWatermelon()
        {
            return 3;
        }

        public int GetNextDrawGap()
        {
            return 1;
        }

        public string GetLuckyData()
        {
            // Range with int arguments excludes the upper bound, so count is 0 to 3.
            int count = UnityEngine.Random.Range(0, 4);
            var timeData = new List<long>(count);
            for(int i=0; i<count; ++i)
            {
                // Each entry is now plus 60 to 599 whole seconds, so every value lies in the
                // future.
                long timeStamp = GetTimeStampMilliSec(UnityEngine.Random.Range(60, 600));
                timeData.Add(timeStamp);
            }

            // Comma-joined with no spaces; count 0 gives "", and count 2 gives two millisecond
            // values separated by one comma.
            return String.Join(",", timeData);
        }

        public bool GetCanLucky()
        {
            return true;
        }

        public void LuckDraw(long id)
        {
            UnityEngine.Debug.Log($"LuckDraw->ID: {id}");
        }

        public string GetGuideText()
        {
            return JSON_GUIDTEXT_WITHDRAW;
        }

        public string GetFruitTipText()
        {
            return JSON_GUIDTEXT_FRUIT;
        }

        public string GetStaticString(string key)
        {
            return "";
        }
        public int GetStaticInt(string key)
        {
            return 0;
        }

        public int GetFirstWithdraw()
        {
            return 5;
        }

        public int GetDTSUCCCount()
        {
            return 5;
        }


        public int GetWithdrawSecondLimit()
        {
            return 80;
        }

        public void GetLuckyDrawConfig()
        {
        }

        public bool IsInterstitialAdEnabled()
        {
            return true;
        }

        public int GetPropsTime()
        {
            return 8;
        }

        public bool GetWithdrawHintEnabled()
        {
            return true;
        }

        public bool GetRedpacketRateEnabled()
        {
            return true;
        }
        
        public int GetClickRewardCount()
        {
            return 10;
        }
        public string GetRotaryTableConfig()
        {
            return JSON_ROTARY_TABLE_CONFIG;
        }

        public void StartRotaryTableLucky()
        {
            // No lower bound here: after eleven calls from 10 the counter is -1, until
            // CanRotaryLuckyCount clamps it.
            _localRotaryCount--;
            
        }

        public int CanRotaryLuckyCount()
        {
            // Writes the clamp back to the field, so a counter at -1 becomes 0 and the next
            // StartRotaryTableLucky takes it to -1 again.
            if(_localRotaryCount < 0)
            {
                _localRotaryCount = 0;
            }

            return _localRotaryCount;
        }

        public string GetSignInConfig()
        {
            return JSON_SIGNIN_CONFIG;
        }

        public void StartSignIn()
        {
        }

        public bool CanTodaySign()
        {
            return true;
        }

        public int GetCashDayCount()
        {
            // Always 10, the same value the Android wrapper returns before Install.
            return 10;
        }

        public void OpenPrivacy()
        {
            // Opens a fixed web page in the browser through Application.OpenURL instead of calling
            // into Java.
            UnityEngine.Application.OpenURL("http://gameweb.example/game/privacy.html");
        }

        public void OpenUserService()
        {
            UnityEngine.Application.OpenURL("http://gameweb.example/game/service.html");
        }

        public int GetDailyRedPacketCount()
        {
            // Fixed count of 5, the same value as GetDTSUCCCount.
            return 5;
        }

        /// <summary>
        /// This and the following IsShow and IsFloatRedPack getters always return true, so every
        /// optional feature appears enabled.
        /// </summary>
        public bool IsShowTask()
        {
            return true;
        }

        public bool IsShowSign()
        {
            return true;
        }
        public bool IsShowDraw()
        {
            return true;
        }    
        public bool IsShowClick()
        {
            return true;
        }
        public bool IsFloatRedPack()
        {
            return true;
        }
    }
}
