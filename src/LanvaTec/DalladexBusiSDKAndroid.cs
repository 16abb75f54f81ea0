/*
 * Forwards each IBusiSdkWrapper call to a static method or static field of one Java class through
 * Unity's JNI bridge, and returns what Java returns. Install must run first: it loads the Java
 * class into a static handle and raises the per-instance _installed flag. Until that flag is set,
 * every method returns a fixed fallback ("" for strings, false for bools, 0 for numbers, except 1
 * from SyntheticCheck and 10 from GetCashDayCount) and never touches Java. Void methods fire a
 * Java call and return nothing to the caller here.
 */
using UnityEngine;

namespace LanvaTec {
    public class DalladexBusiSDKAndroid : JSingleton<DalladexBusiSDKAndroid>, IBusiSdkWrapper {
        /// <summary>
        /// Fully qualified Java class name given to AndroidJavaClass; it has to match a class
        /// packaged in the Android build, because every later call looks up its method or field on
        /// this class by string name.
        /// </summary>
        const string JAVA_CLASSS_NAME = "com.xstone.android.xsbusi.XSBusiSdk";
        /// <summary>
        /// Static handle shared by all instances and assigned only in Install; before that it is
        /// null, which is why each method checks _installed before touching it.
        /// </summary>
        static AndroidJavaClass XSBusiSDK;

        /// <summary>
        /// Gate for every call below; it becomes true only at the end of Install, so an earlier
        /// call gets the method's fallback value instead of a JNI call on a null handle.
        /// </summary>
        bool _installed = false;

        /// <summary>
        /// Returns at once once a previous call has set _installed, so repeated calls do not create
        /// a second AndroidJavaClass.
        /// </summary>
        public void Install()
        {
            if(_installed) return;

            Log.D("--- DalladexBusiSDKAndroid call::[Install]");

            // Loads the Java class through JNI; this needs an Android runtime, and the handle is
            // reused by every later call rather than looked up again.
            XSBusiSDK = new AndroidJavaClass(JAVA_CLASSS_NAME);
            if (XSBusiSDK == null)
            {
                Log.E("---_javaXSAdSdk is NULL: com.xstone.android.xsbusi.XSBusiSdk ");
                return;
            }

            Log.D("---Found _javaXSAdSdk : com.xstone.android.xsbusi.XSBusiSdk ");

            // Set last, after the handle is assigned, so that no method can pass its _installed
            // check while XSBusiSDK is still null.
            _installed = true;
        }

        public string GetUserMoney()
        {
            if (!_installed) return "";

            Log.D("--- Android::[GetUserMoney]");
            var methodName = "getUserAmount";
            // The generic argument sets the JNI return type, so the Java method must return a
            // String; the text is handed back unchanged and any parsing of the amount is left to
            // the caller.
            return XSBusiSDK.CallStatic<string>(methodName);
        }

        public bool IsBusinessOpen()
        {
            if (!_installed) return false;

            Log.D("--- Android::[IsBusinessOpen]");
            var methodName = "isBusiOpen";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public int SyntheticCheck()
        {
            // Fallback is 1 here, not 0 as in most int getters, which is also the value the stub
            // wrapper returns.
            if (!_installed) return 1;

            Log.D("--- Android::[SyntheticCheck]");
            var methodName = "syntheticCheck";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        public void GetRedPacketConfig(int sourceId)
        {
            if (!_installed) return;

            Log.D($"--- Android::[GetRedPacketConfig]: Key: {sourceId}");

            // Only positive ids reach Java: 1001 is forwarded, while 0 or -5 only log a red
            // rich-text message and return.
            if (sourceId > 0)
            {
                var methodName = "getRedPacketRewardConfig";
                // sourceId is passed as a C# int, so the JNI lookup expects a Java method taking
                // one int.
                XSBusiSDK.CallStatic(methodName, sourceId);
                return;
            }

            Log.D($"<color=red>无法找到红包类型: {sourceId}</color>");
        }

        public void GetRedPacketReward(string id, bool playVideo = false)
        {
            if (!_installed) return;

            Log.D($"--- Android::[GetRedPacketReward]: id: {id}, playVideo: {playVideo}");
            var methodName = "getRedPacketReward";
            // Arguments go in as (String, boolean); playVideo defaults to false, so a one-argument
            // call still sends false explicitly.
            XSBusiSDK.CallStatic(methodName, id, playVideo);
        }

        public long GetFloatRewardCD()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetFloatRewardCD]");
            var methodName = "getFloatRewardCD";
            // Read as long, so the Java method must return long; reading it with CallStatic<int>
            // would change the JNI signature and the lookup would no longer match.
            return XSBusiSDK.CallStatic<long>(methodName);
        }

        public long GetCDRewardCD()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetCDRewardCD]");
            var methodName = "getCDRewardCD";
            return XSBusiSDK.CallStatic<long>(methodName);
        }

        public long GetCrabRewardCD()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetCrabRewardCD]");
            var methodName = "getCrabRewardCD";
            return XSBusiSDK.CallStatic<long>(methodName);
        }

        public bool HasWithdraw()
        {
            if (!_installed) return false;

            Log.D("--- Android::[HasWithdraw]");
            var methodName = "hasWithdraw";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public string GetLuckyWithdrawList()
        {
            if (!_installed) return "";

            Log.D("--- Android::[GetLuckyWithdrawList]");
            var methodName = "getLuckyWithdrawList";
            return XSBusiSDK.CallStatic<string>(methodName);
        }

        public void GetNewWithdrawConfig()
        {
            if (!_installed) return;

            Log.D("--- Android::[GetNewWithdrawConfig]");
            var methodName = "getNewWithdrawConfig";
            XSBusiSDK.CallStatic(methodName);
        }

        public void GetWithdraw(int id)
        {
            if (!_installed) return;

            Log.D($"--- Android::[GetWithdraw]: id:{id}");
            // The string "withdraw", not the C# method name, decides which Java method runs; the
            // same holds wherever the two names differ below.
            var methodName = "withdraw";
            XSBusiSDK.CallStatic(methodName, id);
        }
        public void GetWithdrawRecord(int maxId)
        {
            if (!_installed) return;

            Log.D($"--- Android::[getWithdrawRecord]: maxId:{maxId}");
            var methodName = "getWithdrawRecord";
            // maxId is forwarded as-is with no range check; 0 or a negative value reaches Java
            // unchanged.
            XSBusiSDK.CallStatic(methodName, maxId);
        }

        public bool IsWXBind()
        {
            if (!_installed) return false;

            Log.D("--- Android::[IsWXBind]");
            var methodName = "isWXBind";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public void WXBind()
        {
            if (!_installed) return;

            Log.D("--- Android::[WXBind]");
            var methodName = "wxBind";
            XSBusiSDK.CallStatic(methodName);
        }

        public void WXUnbind()
        {
            if (!_installed) return;

            Log.D("--- Android::[WXUnBind]");
            // Java name puts the words in a different order from the C# name ("unBindWX"); the
            // string must stay as written.
            var methodName = "unBindWX";
            XSBusiSDK.CallStatic(methodName);
        }

        public string GetTaskList()
        {
            if (!_installed) return "";

            Log.D("--- Android::[GetTaskList]");
            var methodName = "getTaskList";
            return XSBusiSDK.CallStatic<string>(methodName);
        }

        public void ReportTask(int taskType, int taskTag)
        {
            if (!_installed) return;

            Log.D("--- Android::[ReportTask]");
            var methodName = "reportTask";
            // Both values go in as (int, int) in this order; since the types match either way,
            // swapped arguments would still find the method.
            XSBusiSDK.CallStatic(methodName, taskType, taskTag);
        }

        public void GetTaskReward(int taskType, int taskId)
        {
            if (!_installed) return;

            Log.D("--- Android::[GetTaskReward]");
            var methodName = "getTaskReward";
            // Sent as (int, int): taskType first, then taskId.
            XSBusiSDK.CallStatic(methodName, taskType, taskId);
        }

        public void ReportWatermelon()
        {
            if (!_installed) return;

            Log.D("--- Android::[ReportWatermelon]");
            var methodName = "reportWatermelon";
            XSBusiSDK.CallStatic(methodName);
        }

        public int GetTaskReceive()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetTaskReceive]");
            var methodName = "getTaskReceive";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        /// <summary>
        /// Unlike its neighbours, this getter and GetLuckyData below log nothing before calling
        /// Java.
        /// </summary>
        public bool GetCanLucky()
        {
            if (!_installed) return false;

            var methodName = "getCanLucky";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public string GetLuckyData()
        {
            if (!_installed) return "";

            var methodName = "getLuckyData";
            return XSBusiSDK.CallStatic<string>(methodName);
        }

        public int GetNextDrawGap()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetNextDrawGap]");
            var methodName = "getNextDrawGap";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        public void GetLuckyDrawConfig()
        {
            if (!_installed) return;

            Log.D("--- Android::[GetLuckDrawConfig]");
            // Java name is "getLuckDrawConfig", without the y in the C# name.
            var methodName = "getLuckDrawConfig";
            XSBusiSDK.CallStatic(methodName);
        }

        public void LuckDraw(long id)
        {
            if (!_installed) return;

            Log.D($"--- Android::[LuckDraw]: id: {id}");
            var methodName = "luckDraw";
            // id is a C# long, so the Java method luckDraw must take a long parameter; passing an
            // int here would change the signature looked up.
            XSBusiSDK.CallStatic(methodName, id);
        }

        public string GetGuideText()
        {
            if(!_installed) return "";

            Log.D($"--- Android::[GetGUIText]");
            // Calls getGuideBubblesText; the returned text is passed through unparsed.
            var methdoName = "getGuideBubblesText";
            return XSBusiSDK.CallStatic<string>(methdoName);
        }

        public string GetFruitTipText()
        {
            if(!_installed) return "";

            Log.D($"--- Android::[GetFruitTipText]");
            var methodName = "getFruitTipText";
            return XSBusiSDK.CallStatic<string>(methodName);
        }

        public string GetStaticString(string key)
        {
            if (!_installed) return "";

            Log.D("--- Android::[GetStaticField]: " + key);
            // Reads a public static field, not a method: key must be the exact name of a static
            // String field on the Java class.
            return XSBusiSDK.GetStatic<string>(key);
        }
        public int GetStaticInt(string key)
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetStaticField]: " + key);
            // Same field lookup as GetStaticString, but the field must be a Java int for
            // GetStatic<int> to match.
            return XSBusiSDK.GetStatic<int>(key);
        }

        public int GetWatermelon()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetWatermelon]");
            var methodName = "getWatermelon";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        public int GetNextDrawWatermelon()
        {
            if (!_installed) return 0;
            
            Log.D("--- Android::[GetNextDrawWatermelon]");
            var methodName = "getNextDrawWatermelon";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        public int GetFirstWithdraw()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetFirstWithdraw]");
            var methodName = "getFirstWithdraw";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        public int GetDTSUCCCount()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetDTSUCCCount]");
            var methodName = "getDTSUCCCount";
            return XSBusiSDK.CallStatic<int>(methodName);
        }


        public int GetWithdrawSecondLimit()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetWithdrawSecondLimit]");
            var methodName = "getWithdrawSecondLimit";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        public bool IsInterstitialAdEnabled()
        {
            if (!_installed) return false;

            Log.D("--- Android::[IsInterstitialAdEnabled]");
            // Maps to the Java method isProcessIns.
            var methodName = "isProcessIns";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public int GetPropsTime()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetPropsTime]");
            var methodName = "getPropsTime";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        public bool GetWithdrawHintEnabled()
        {
            if (!_installed) return false;

            Log.D("--- Android::[GetWithdrawHintEnabled]");
            // Maps to the Java method hasWDGuide.
            var methodName = "hasWDGuide";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public bool GetRedpacketRateEnabled()
        {
            if (!_installed) return false;

            Log.D("--- Android::[GetRedpacketRateEnabled]");
            // Maps to the Java method withdrawPop.
            var methodName = "withdrawPop";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public int GetClickRewardCount()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetClickRewardCount]");
            // Maps to the Java method clickReward, which returns an int here.
            var methodName = "clickReward";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        public string GetRotaryTableConfig()
        {
            if (!_installed) return "";

            Log.D("--- Android::[GetRotaryTableConfig]");
            var methodName = "getRotaryTableConfig";
            return XSBusiSDK.CallStatic<string>(methodName);
        }

        public void StartRotaryTableLucky()
        {
            if (!_installed) return;
            
            Log.D("--- Android::[StartRotaryTableLucky]");
            var methodName = "startRotaryTableLucky";
            XSBusiSDK.CallStatic(methodName);
        }

        public int CanRotaryLuckyCount()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[CanRotaryLuckyCount]");
            // Maps to the Java method getCanLuckyCount.
            var methodName = "getCanLuckyCount";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        public string GetSignInConfig()
        {
            if (!_installed) return "";

            Log.D("--- Android::[GetSignInConfig]");
            var methodName = "getSignInConfig";
            return XSBusiSDK.CallStatic<string>(methodName);
        }

        public void StartSignIn()
        {
            if (!_installed) return;

            Log.D("--- Android::[StartSignIn]");
            var methodName = "startSignIn";
            XSBusiSDK.CallStatic(methodName);
        }

        public bool CanTodaySign()
        {
            if (!_installed) return false;

            Log.D("--- Android::[CanTodaySign]");
            // The string is used exactly as spelled; changing it changes which Java method is
            // looked up.
            var methodName = "canToadySign";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public int GetCashDayCount()
        {
            // Fallback before Install is 10, not 0, which matches the value the stub wrapper
            // always returns.
            if (!_installed) return 10;

            Log.D("--- Android::[CanToadySign]");
            var methodName = "getCashDayCount";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        public void OpenPrivacy()
        {
            if (!_installed) return;

            Log.D("--- Android::[OpenPrivacy]");
            var methodName = "openPrivacy";
            XSBusiSDK.CallStatic(methodName);
        }

        public void OpenUserService()
        {
            if (!_installed) return;
            
            Log.D("--- Android::[OpenUserService]");
            var methodName = "openUserService";
            XSBusiSDK.CallStatic(methodName);
        }

        public int GetDailyRedPacketCount()
        {
            if (!_installed) return 0;

            Log.D("--- Android::[GetClickRewardCount]");
            // Maps to the Java method getDailyDTSUCCCount.
            var methodName = "getDailyDTSUCCCount";
            return XSBusiSDK.CallStatic<int>(methodName);
        }

        /// <summary>
        /// This and the next four bool getters share one pattern: false before Install, otherwise a
        /// Java method of the same name in lower camel case.
        /// </summary>
        public bool IsShowTask()
        {
            if (!_installed) return false;

            Log.D("--- Android::[isShowTask]");
            var methodName = "isShowTask";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public bool IsShowSign()
        {
            if (!_installed) return false;

            Log.D("--- Android::[isShowSign]");
            var methodName = "isShowSign";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public bool IsShowDraw()
        {
            if (!_installed) return false;

            Log.D("--- Android::[isShowDraw]");
            var methodName = "isShowDraw";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public bool IsShowClick()
        {
            if (!_installed) return false;

            Log.D("--- Android::[isShowClick]");
            var methodName = "isShowClick";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }

        public bool IsFloatRedPack()
        {
            if (!_installed) return false;

            Log.D("--- Android::[isFloatRedPack]");
            var methodName = "isFloatRedPack";
            return XSBusiSDK.CallStatic<bool>(methodName);
        }
    }
}
