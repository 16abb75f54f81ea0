/*
 * Wraps a native business SDK and an ad SDK for the game: red packets, cash withdrawal, tasks and
 * achievements, lucky draws, a rotary table, sign-in, ads and trace events. Requests go to the SDK
 * with the caller's callback saved in a field. Replies come back as JSON through OnGetSDKData,
 * which picks a handler by its "action" field; the handler parses the payload into one of the data
 * classes below and invokes the saved callback. Init must run first, because it registers these
 * receivers and reads the red packet source ids. Each callback field holds only one caller at a
 * time.
 */
using System.Collections.Generic;
using UnityEngine;
using LanvaTec;
using System;
using LanvaTec.Data;
using Dalladex.LitJson;
using Game;
using TMPro;


/// <summary>
/// Shared by the whole game through Instance. Every request/reply pair goes through one callback
/// field, so a second request made before the first reply arrives replaces the first caller's
/// callback.
/// </summary>
public class Vendor
{

    /// <summary>
    /// Created on first access to Instance, and replaced by whichever object later calls Init.
    /// </summary>
    private static Vendor _instance;

    /// <summary>
    /// Keys passed to DalladexBusiSDK.GetStaticInt in InitLocalData, one for each red packet source
    /// id read at startup.
    /// </summary>
    public static string K_REWARD_ID_COMBINE = "REWARD_ID_COMBINE";
    public static string K_REWARD_ID_LUCKY = "REWARD_ID_LUCKY";
    public static string K_REWARD_ID_TARGET = "REWARD_ID_TARGET";
    public static string K_REWARD_ID_FLOAT = "REWARD_ID_FLOAT";
    public static string K_REWARD_ID_CD = "REWARD_ID_CD";
    public static string K_REWARD_ID_CRAB = "REWARD_ID_CRAB";
    public static string K_REWARD_ID_NEW = "REWARD_ID_NEW";
    public static string K_REWARD_ID_CLICK = "REWARD_ID_CLICK";

    /// <summary>
    /// Type codes passed as the first argument of ReportTask and GetTaskReward, so one SDK call
    /// serves both daily tasks and achievements.
    /// </summary>
    private const int K_TASKTYPE_TASK = 1;
    private const int K_TASKTYPE_ACHIEVEMENT = 2;
    /// <summary>
    /// Fallbacks used by the reward CD properties when the SDK returns 0, for the float, CD and
    /// crab rewards in that order.
    /// </summary>
    private const int K_DEFAULT_FLOAT_REWARD_CD = 20;
    private const int K_DEFAULT_CD_REWARD_CD = 300;
    private const int K_DEFAULT_CRAB_REWARD_CD = 20;

    /// <summary>
    /// Picked once in InitLocalData and only read back through the FinalReward properties, so the
    /// displayed figures stay the same until Init runs again.
    /// </summary>
    float _bonusCashNumber;                  //底部现送显示的随机数
    int _bonusPerNumber;                     //底部元宝显示的随机数

    /// <summary>
    /// Filled once in InitLocalData from the SDK's static ints. GetSourceId maps a RedPacketType to
    /// one of these ids, and GetSourceType maps an id back to its type.
    /// </summary>
    int _sourceIdCombine;                //红包通用渠道(价值最高)
    int _sourceIdLucky;                  //提现成功诱惑红包渠道
    int _sourceIdTarget;                 //通关终点领取三倍红包渠道
    int _sourceIdFloat;                 //浮球红包渠道
    int _sourceIdCD;                    //触发CD红包渠道
    int _sourceIdCrab;                  //掉落螃蟹红包渠道
    int _sourceIdNew;                   //新玩家红包渠道
    int _sourceIdClick;                 //点击宝箱奖励渠道

    int _clickRewardCount;              //已领取红包个数

    /// <summary>
    /// Reply callbacks. Handlers that null their field after invoking it make that callback
    /// one-shot. The others, including the money, config, reward, toast, red dot and ad callbacks,
    /// stay set and fire on every later reply.
    /// </summary>
    System.Action<float> onUserMoneyChanged;
    System.Action<RedPacketConfig> onGetRedPacketConfig;
    /// <summary>
    /// Static, unlike the others, so a reward handler stays set even if Init later makes a
    /// different object the instance.
    /// </summary>
    static System.Action<RedPacketRewardData> onGetRedPacketReward;
    System.Action<WithdrawConfig> onGetWithdrawConfig;
    System.Action<WithdrawResult> onWithdrawResult;
    System.Action<WithdrawRecodeItem[]> onGetWithdrawRecords;
    System.Action<bool, string> onWXBindHandle;
    System.Action<TaskRewardData> onTaskRewardHandle;
    System.Action<LuckydrawData[]> onGetLuckyDrawDataHandle;
    System.Action<LuckydrawResult> onGetLuckyDrawResultHandle;
    System.Action<string> onToastHandle;
    System.Action<bool> onTaskReddotHandle;
    System.Action<bool> onWithdrawReddotHandle;
    System.Action<bool> onRewardVideoCallBack;
    System.Action onInterstitialCallBack;
    System.Action<bool> onFullVideoCallBack;

    System.Action<RotaryRewardData> onGetRotaryResultHandle;
    System.Action<SignInRewardData> onGetSignInRewardHandle;

    /// <summary>
    /// Lazily creates an instance if none exists. That instance has no SDK receivers registered and
    /// no source ids read until Init is called on it.
    /// </summary>
    public static Vendor Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Vendor();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Only the random value from InitLocalData, in the range 24000 to 26000. No server value is
    /// involved.
    /// </summary>
    public float FinalRewardCashNumber
    {
        get { return this._bonusCashNumber; }
    }

    /// <summary>
    /// Also random from InitLocalData. Unity's integer Random.Range excludes its upper bound, so
    /// the value lies between 100 and 199.
    /// </summary>
    public int FinalRewardPerBonusNumber
    {
        get { return this._bonusPerNumber; }
    }

    // 网络状态
    public bool NetworkEnabled
    {
        // True for both carrier and local-network reachability; only NotReachable counts as
        // offline.
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    public int DailyRedPacketCount
    {
        get { return DalladexBusiSDK.GetDailyRedPacketCount(); }
    }


    // 初始化
    public void Init()
    {
        // Points the SDKs' static callbacks at this object, so SDK replies reach only the most
        // recent object to run Init.
        DalladexBusiSDK.OnBusinessCallback = OnGetSDKData;
        DalladexAdSDK.OnInterstitialClosed = OnInterstitialClosed;
        DalladexAdSDK.OnFullVideoCallback = OnFullVideoResult;
        DalladexAdSDK.OnRewardVideoCallback = OnRewardVideoResult;

        // Makes Instance return this object even if the getter had already created a different
        // one.
        _instance = this;
        InitLocalData();
    }

    private void InitLocalData()
    {
        // Unity's float Random.Range includes both ends, while the integer overload on the next
        // line does not.
        _bonusCashNumber = UnityEngine.Random.Range(24000f, 26000f);
        _bonusPerNumber = UnityEngine.Random.Range(100, 200);
        // A source id that comes back 0 or negative later stops GetRedPacketConfig from sending a
        // request for that type.
        _sourceIdCombine = DalladexBusiSDK.GetStaticInt(K_REWARD_ID_COMBINE);
        _sourceIdLucky = DalladexBusiSDK.GetStaticInt(K_REWARD_ID_LUCKY);
        _sourceIdTarget = DalladexBusiSDK.GetStaticInt(K_REWARD_ID_TARGET);
        _sourceIdFloat = DalladexBusiSDK.GetStaticInt(K_REWARD_ID_FLOAT);
        _sourceIdCD = DalladexBusiSDK.GetStaticInt(K_REWARD_ID_CD);
        _sourceIdCrab = DalladexBusiSDK.GetStaticInt(K_REWARD_ID_CRAB);
        _sourceIdNew = DalladexBusiSDK.GetStaticInt(K_REWARD_ID_NEW);
        _sourceIdClick = DalladexBusiSDK.GetStaticInt(K_REWARD_ID_CLICK);
    }

    // 获取APP返回的数据
    public void OnGetSDKData(string json)
    {
        // With the business switch off, every SDK reply is dropped before parsing, so no callback
        // fires and one-shot callbacks stay pending.
        if (!IsBusinessOpen)
        {
            Debug.Log("[Vendor] <color=orange>商业化开关关闭, 停止业务逻辑. </color>");
            return;
        }
        Debug.Log("[Vendor] GetJSON: " + json + " </color>");

        // Unparseable text returns here. Otherwise the message needs an "action" name and a
        // "jsonData" payload.
        JsonData jsonData = JsonParser.ToObject(json);
        if (jsonData == null)
        {
            Debug.Log("[Vendor] <color=red>JSON 解析失败!! </color>");
            return;
        }
        // A missing "action" leaves this empty and matches no case; a missing "jsonData" leaves
        // payloadJson null, and each handler receives that null.
        string actionName = "";
        string payloadJson = null;

        if (jsonData.ContainsKey("action"))
        {
            actionName = jsonData["action"].ToString();
        }
        if (jsonData.ContainsKey("jsonData"))
        {
            // The payload is turned back into a JSON string because each handler parses it again
            // into its own typed class.
            payloadJson = jsonData["jsonData"].ToJson();
        }
        Debug.Log("[Vendor] 读取ACTION: " + actionName + " </color>");

        // An action with no case here is ignored without any log beyond the one above.
        switch (actionName)
        {
            case "sync_amount":
                {
                    // Takes no payload. It reads the balance from the SDK again and passes it to
                    // the last callback given to GetUserMoney.
                    UpdateUserMoney();
                }
                break;
            case "redpacket_config":
                {
                    OnGetRedPacketConfigData(payloadJson);
                }
                break;
            case "redpacket_got":
                {
                    OnGetRedPacketRewardData(payloadJson);
                }
                break;
            case "withdraw_config":
                {
                    OnGetWithdrawConfigData(payloadJson);
                }
                break;
            case "withdraw":
                {
                    OnGetWithdrawResult(payloadJson);
                }
                break;
            case "withdraw_record":
                {
                    OnGetWithdrawRecordsData(payloadJson);
                }
                break;
            case "wxbind":
                {
                    OnGetWXBindData(payloadJson);
                }
                break;
            case "task_reward":
                {
                    OnGetTaskRewardData(payloadJson);
                }
                break;
            case "lucky_result":
                {
                    OnGetLuckyDrawResult(payloadJson);
                }
                break;
            case "toast":
                {
                    OnGetToastData(payloadJson);
                }
                break;
            case "withdraw_redot":
                {
                    OnGetWithdrawRedotData(payloadJson);
                }
                break;
            case "task_redot":
                {
                    OnGetTaskRedotData(payloadJson);
                }
                break;
            case "luckydraw_config":
                {
                    OnGetLuckyrawData(payloadJson);
                }
                break;
            case "rotary_table_reward":
                {
                    OnGetRotaryLuckyReward(payloadJson);
                }
                break;
            case "sign_in_reward":
                {
                    OnGetSignInReward(payloadJson);
                }
                break;
        }
    }

    public bool IsBusinessOpen
    {
        get { return DalladexBusiSDK.IsBusinessOpen; }
    }


    #region 用户数据

    /// <summary>
    /// Stores the callback for later "sync_amount" messages and also calls it right away with the
    /// current balance.
    /// </summary>
    public void GetUserMoney(System.Action<float> callback)
    {
        onUserMoneyChanged = callback;
        UpdateUserMoney();
    }

    private void UpdateUserMoney()
    {
        onUserMoneyChanged?.Invoke(DalladexBusiSDK.GetUserMoney());
    }

    #endregion

    #region 红包系统

    public void GetRedPacketConfig(RedPacketType type)
    {
        // GetSourceId returns -1 for an unlisted type, and this check also skips ids the SDK
        // reported as 0. In both cases no request is sent and no config callback fires.
        int sourceId = GetSourceId(type);
        if (sourceId > 0)
        {
            DalladexBusiSDK.GetRedPacketConfig(sourceId);
        }
    }

    /// <summary>
    /// Returns the id read at Init for the type, or -1 for any type not listed.
    /// </summary>
    public int GetSourceId(RedPacketType type)
    {
        switch (type)
        {
            case RedPacketType.Combine:
                return _sourceIdCombine;
            case RedPacketType.Float:
                return _sourceIdFloat;
            case RedPacketType.CD:
                return _sourceIdCD;
            case RedPacketType.Crab:
                return _sourceIdCrab;
            case RedPacketType.Target:
                return _sourceIdTarget;
            case RedPacketType.Lucky:
                return _sourceIdLucky;
            case RedPacketType.New:
                return _sourceIdNew;
            case RedPacketType.Click:
                return _sourceIdClick;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Checks the ids in a fixed order, so if two channels were given the same id, the earlier
    /// check wins. For example, if Float and CD shared an id, it would map to Float. Ids matching
    /// none return Unknown.
    /// </summary>
    public RedPacketType GetSourceType(int realSourceId)
    {
        if (realSourceId == _sourceIdCombine)
        {
            return RedPacketType.Combine;
        }

        if (realSourceId == _sourceIdFloat)
        {
            return RedPacketType.Float;
        }

        if (realSourceId == _sourceIdCD)
        {
            return RedPacketType.CD;
        }

        if (realSourceId == _sourceIdCrab)
        {
            return RedPacketType.Crab;
        }

        if (realSourceId == _sourceIdTarget)
        {
            return RedPacketType.Target;
        }

        if (realSourceId == _sourceIdLucky)
        {
            return RedPacketType.Lucky;
        }

        if (realSourceId == _sourceIdNew)
        {
            return RedPacketType.New;
        }

        if (realSourceId == _sourceIdClick)
        {
            return RedPacketType.Click;
        }

        return RedPacketType.Unknown;
    }

    public void SetGetRedpacketConfigHandle(System.Action<RedPacketConfig> callback)
    {
        onGetRedPacketConfig = callback;
    }

    private void OnGetRedPacketConfigData(string json)
    {
        // If parsing fails or the reply is marked unsuccessful, the player sees a toast with the
        // server's msg, or the fixed network-error text when msg is empty, and the config callback
        // is not called.
        var data = RedPacketData.Parse(json);
        if (data == null || !data.Success)
        {
            string message = data?.msg;
            if (string.IsNullOrEmpty(message))
            {
                message = "网络错误，领取红包失败！";
            }
            UIMan.Instance.Toast(message, 0, 0, null);
            return;
        }
        if (data != null && data.Success)
        { 
            onGetRedPacketConfig?.Invoke(data.config);
        }
    }

    /// <summary>
    /// 领取红包奖励
    /// id: 奖励类型Id
    /// playVideo: 是否需要先播放广告
    /// </summary>
    public void GetRedPacketReward(string id, bool playVideo = false)
    {
        // The result arrives later through the "redpacket_got" action, which goes to the handler
        // set by SetGetRedPacketRewardHandle.
        DalladexBusiSDK.GetRedPacketReward(id, playVideo);
    }

    public void SetGetRedPacketRewardHandle(System.Action<RedPacketRewardData> callback)
    {
        onGetRedPacketReward = callback;
    }

    private void OnGetRedPacketRewardData(string json)
    {
        // Unlike the withdraw handlers, this does not check Success; any parsed reply goes to the
        // handler, and the handler stays set.
        var data = RedPacketRewardData.Parse(json);
        if (data != null)
        {
            onGetRedPacketReward?.Invoke(data);
        }
    }

    #endregion


    #region 提现系统

    public void GetWithdrawConfig(System.Action<WithdrawConfig> callback)
    {
        // The callback is cleared only after a successful reply. A failed reply only logs, so the
        // callback stays set for the next reply.
        onGetWithdrawConfig = callback;
        DalladexBusiSDK.GetWithdrawConfig();
    }

    private void OnGetWithdrawConfigData(string json)
    {
        var data = WithdrawData.Parse(json);
        if (data != null && data.Success)
        {
            onGetWithdrawConfig?.Invoke(data.data);
            onGetWithdrawConfig = null;
        }
        else
        {
            Debug.Log(">>>>>>> OnGetWithdrawConfigData Fail");
        }
    }

    /// <summary>
    /// The id is passed straight to the SDK. The WithdrawResult callback fires once for any parsed
    /// reply, successful or not, and is then cleared.
    /// </summary>
    public void GetWithdraw(int id, System.Action<WithdrawResult> callback)
    {
        onWithdrawResult = callback;
        DalladexBusiSDK.GetWithdraw(id);
    }

    private void OnGetWithdrawResult(string json)
    {
        var data = WithdrawResult.Parse(json);
        if (data != null)
        {
            onWithdrawResult?.Invoke(data);
            onWithdrawResult = null;
        }
    }

    /// <summary>
    /// 提现记录
    /// </summary>
    public void GetWithdrawRecord(System.Action<WithdrawRecodeItem[]> callback)
    {
        onGetWithdrawRecords = callback;
        // Always asks the SDK with argument 0.
        DalladexBusiSDK.GetWithdrawRecord(0);
    }

    private void OnGetWithdrawRecordsData(string json)
    {
        var data = WithdrawRecodeData.Parse(json);
        if (data != null && data.Success)
        {
            onGetWithdrawRecords?.Invoke(data.data);
            onGetWithdrawRecords = null;
        }
    }

    /// <summary>
    /// 检查提现状态
    /// </summary>
    /// <returns>是否可提现</returns>
    public bool HasWithdraw()
    {
        return DalladexBusiSDK.HasWithdraw();
    }

    // 检查是否绑定微信
    public bool IsWXBind
    {
        get { return DalladexBusiSDK.IsWXBind; }
    }

    // 微信登录授权
    public void WXBind(System.Action<bool, string> callback)
    {
        onWXBindHandle = callback;
        DalladexBusiSDK.WXBind();
    }

    // 微信解绑
    public void WXUnbind()
    {
        DalladexBusiSDK.WXUnbind();
    }

    private void OnGetWXBindData(string json)
    {
        JsonData jsonData = JsonParser.ToObject(json);
        // A reply without "code" leaves the bind callback set and uncalled. A code of "0" counts
        // as success, and the reply's "msg" text goes along as the second argument.
        if (jsonData.ContainsKey("code"))
        {
            bool result = jsonData["code"].ToString() == "0";
            onWXBindHandle?.Invoke(result, jsonData["msg"].ToString());
            onWXBindHandle = null;
        }
    }

    // 获取微信个人信息
    public WXUserInfo GetWxUserInfo()
    {
        // Returns null unless the account is already bound, so callers must check the result
        // before using it.
        if (IsWXBind)
        {
            return GalroZa.GetWXUserInfo();
        }
        return null; ;
    }


    #endregion

    #region 任务系统
    /// <summary>
    /// Synchronous, unlike most requests here: the SDK returns the config string directly, and the
    /// callback runs before this method returns. If parsing yields null, the callback is never
    /// called.
    /// </summary>
    public void GetTaskConfig(System.Action<TaskListData> callback)
    {
        var data = TaskData.Parse(DalladexBusiSDK.GetTaskConfig());
        if (data != null)
        {
            callback?.Invoke(data.data);
        }
    }

    public void ReportTask(TaskTag tag)
    {
        // The tag's enum value becomes the SDK's task tag, so changing TaskTag's numbering changes
        // what gets reported.
        DalladexBusiSDK.ReportTask(K_TASKTYPE_TASK, (int)tag);
    }

    public void ReportAchievement(TaskTag tag)
    {
        DalladexBusiSDK.ReportTask(K_TASKTYPE_ACHIEVEMENT, (int)tag);
    }

    /// <summary>
    /// Tasks and achievements share one callback field, so requesting both before either reply
    /// arrives leaves only the later callback, and it receives the first reply.
    /// </summary>
    public void GetTaskReward(int taskId, System.Action<TaskRewardData> callback)
    {
        onTaskRewardHandle = callback;
        DalladexBusiSDK.GetTaskReward(K_TASKTYPE_TASK, taskId);
    }

    public void GetAchievementReward(int taskId, System.Action<TaskRewardData> callback)
    {
        onTaskRewardHandle = callback;
        DalladexBusiSDK.GetTaskReward(K_TASKTYPE_ACHIEVEMENT, taskId);
    }

    private void OnGetTaskRewardData(string json)
    {
        TaskRewardData data = TaskRewardData.Parse(json);
        if (data != null)
        {
            onTaskRewardHandle?.Invoke(data);
            onTaskRewardHandle = null;
        }
    }

    public bool HasNewTask()
    {
        return DalladexBusiSDK.HasTaskRedot();
    }

    public bool HasNewFinalReward()
    {
        return DalladexBusiSDK.HasFinalRewardRedot();
    }

    public void ReportWatermelon()
    {
        DalladexBusiSDK.ReportWatermelon();
    }

    /// <summary>
    /// Passes on the SDK's integer result unchanged.
    /// </summary>
    public int ReportSynthetic()
    {
        return DalladexBusiSDK.ReportSynthetic();
    }

    /// <summary>
    /// These static counters read the SDK on every access and are never cached here.
    /// </summary>
    public static int TotalMelonCount
    {
        get { return DalladexBusiSDK.GetTotalWatermelon(); }
    }

    public static int NextDrawWatermelon
    {
        get { return DalladexBusiSDK.GetNextDrawWatermelon(); }
    }

    public static int NextDrawGap
    {
        get { return DalladexBusiSDK.GetNextDrawGap(); }
    }
    #endregion

    #region 幸运系统
    public void GetLuckyDrawConfig(System.Action<LuckydrawData[]> callback)
    {
        onGetLuckyDrawDataHandle = callback;
        DalladexBusiSDK.GetLuckyDrawConfig();
    }

    public LuckyWithdrawConfig[] GetLuckyWithdrawList()
    {
        return DalladexBusiSDK.GetLuckyWithdrawList();
    }

    private void OnGetLuckyrawData(string json)
    {
        // The payload is parsed as a JSON array. The list callback is cleared only after a
        // non-null parse.
        var data = LuckydrawData.GetLuckydrawList(json);
        if (data != null)
        {
            onGetLuckyDrawDataHandle?.Invoke(data);
            onGetLuckyDrawDataHandle = null;
        }
    }

    /// <summary>
    /// The timestamp goes to the SDK unchanged. The result comes back through the "lucky_result"
    /// action.
    /// </summary>
    public void LuckyDraw(long timeStamp, System.Action<LuckydrawResult> callback)
    {
        onGetLuckyDrawResultHandle = callback;

        DalladexBusiSDK.LuckyDraw(timeStamp);
    }

    private void OnGetLuckyDrawResult(string json)
    {
        var data = LuckydrawResult.Parse(json);
        if (data != null)
        {
            onGetLuckyDrawResultHandle?.Invoke(data);
            onGetLuckyDrawResultHandle = null;
        }
    }

    /// <summary>
    /// Parses the SDK's comma-separated string into longs and skips parts that do not parse. For
    /// example, "100,abc,300" gives [100, 300] and "abc" gives an empty list, but a null or empty
    /// string gives null, so callers must handle both null and an empty list.
    /// </summary>
    public List<long> GetLuckyDrawData()
    {
        string luckyData = DalladexBusiSDK.GetLuckyDrawData();
        if (!string.IsNullOrEmpty(luckyData))
        {
            string[] parts = luckyData.Split(',');

            if (parts != null && parts.Length > 0)
            {
                List<long> result = new List<long>(parts.Length);

                foreach (string part in parts)
                {
                    long value;
                    if (long.TryParse(part, out value))
                    {
                        result.Add(value);
                    }
                }

                return result;
            }
        }

        return null;
    }
    #endregion

    #region Toast
    /// <summary>
    /// The toast callback stays set for every later "toast" message.
    /// </summary>
    public void SetToastCallback(System.Action<string> callback)
    {
        onToastHandle = callback;
    }

    private void OnGetToastData(string json)
    {
        UnityEngine.Debug.Log(json);
        // Only messages that carry "msg" reach the toast callback; the text is passed as is.
        JsonData jsonData = JsonParser.ToObject(json);
        if (jsonData.ContainsKey("msg"))
        {
            onToastHandle?.Invoke(jsonData["msg"].ToString());
        }
    }
    #endregion

    #region 外部文本控制

    /// <summary>
    /// Both text getters parse whatever string the SDK returns, without checking for empty.
    /// </summary>
    public GUIInfoData GetGuideTextData()
    {
        return GUIInfoData.Parse(DalladexBusiSDK.GetGuideText());
    }

    public GUIInfoData GetFruitTextData()
    {
        return GUIInfoData.Parse(DalladexBusiSDK.GetFruitTipText());
    }
    #endregion

    #region 小红点
    /// <summary>
    /// Red dot callbacks persist and receive the isShow flag of each parsed "task_redot" or
    /// "withdraw_redot" message.
    /// </summary>
    public void SetTaskRedotHandle(System.Action<bool> callback)
    {
        onTaskReddotHandle = callback;
    }

    private void OnGetTaskRedotData(string json)
    {
        RedotData data = RedotData.Parse(json);
        if (data != null)
        {
            onTaskReddotHandle?.Invoke(data.isShow);
        }
    }

    public void SetWithdrawRedotHandle(System.Action<bool> callback)
    {
        onWithdrawReddotHandle = callback;
    }

    private void OnGetWithdrawRedotData(string json)
    {
        RedotData data = RedotData.Parse(json);
        if (data != null)
        {
            onWithdrawReddotHandle?.Invoke(data.isShow);
        }
    }
    #endregion

    #region 服务器时间

    public int FloatRewardCD
    {
        get
        {
            // A 0 from the SDK means no value, so the default applies. For example, 0 gives 20 and
            // 45 gives 45. Any nonzero value, negative included, passes through unchanged.
            var cd = DalladexBusiSDK.GetFloatRewardCD();
            if (cd == 0)
            {
                cd = K_DEFAULT_FLOAT_REWARD_CD;
            }
            return cd;
        }
    }

    public int CDRewardCD
    {
        get
        {
            var cd = DalladexBusiSDK.GetCDRewardCD();
            if (cd == 0)
            {
                cd = K_DEFAULT_CD_REWARD_CD;
            }
            return cd;
        }
    }

    public int CrabRewardCD
    {
        get
        {
            var cd = DalladexBusiSDK.GetCrabRewardCD();
            if (cd == 0)
            {
                cd = K_DEFAULT_CRAB_REWARD_CD;
            }
            return cd;
        }
    }

    /// <summary>
    /// Both time properties ask GalroZa each time, so two reads can differ.
    /// </summary>
    public long ServerTimeStamp
    {
        get
        {
            return GalroZa.GetServerTimeStamp();
        }
    }

    public DateTime ServerTimeDate
    {
        get
        {
            // Reads the timestamp again and converts it with GalroZa's own conversion.
            return GalroZa.TimeStampToDate(ServerTimeStamp);
        }
    }

    public static int FirstWithdraw
    {
        get { return DalladexBusiSDK.GetFirstWithdraw(); }
    }

    public static int WithdrawSecondLimit
    {
        get { return DalladexBusiSDK.GetWithdrawSecondLimit(); }
    }

    public static int TotalRedpacketCount
    {
        get { return DalladexBusiSDK.GetTotalRedpacketCount(); }
    }

    public static int PropsTime
    {
        get { return DalladexBusiSDK.GetPropsTime(); }
    }

    #endregion

    #region 激励视频
    /// <summary>
    /// 激励视频场景ID :
    /// 1. 翻倍转盘 
    /// 2. 翻倍红包 
    /// 3. 游戏胜利翻倍 
    /// 4. 每日临时红包抽奖 
    /// 5. 转盘免费抽奖 
    /// 6. 商城领取功能道具奖励 
    /// 7. 商城领取提现奖励 
    /// 8. 商城领取打赏奖励 
    /// 9. 体力领取红包奖励 
    /// 10. 红包抽奖 
    /// 11. 小红包翻七倍boss 
    /// 12. 新人陪跑红包 
    /// 13. 游戏通关宝箱 
    /// 14. 新人奖励 
    /// 15. 看广告赚现金－红包 
    /// 16. 批量发放红包 
    /// 17. 高速进度器 
    /// 18. 类钱包页面红包 
    /// 19. 西瓜道具发光
    /// 20. 商城入口／香蕉图标
    /// 21. 免单券
    /// 22. 高速进度卡10分钟
    /// 24. 红包转盘无忧
    /// </summary> 
    public void ShowRewardVideo(string source, System.Action<bool> callback)
    {
        // The source string is the scene id listed above. The callback stays set and fires for
        // every later reward video result.
        DalladexAdSDK.ShowRV(source);
        onRewardVideoCallBack = callback;
    }

    public void ShowBanner(string source = "")
    {
        DalladexAdSDK.ShowBanner(source);
    }

    public void HideBanner()
    {
        // Passes an empty source rather than the one used when the banner was shown.
        DalladexAdSDK.HideBanner("");
    }

    public void ShowFullVideo(string source = "", System.Action<bool> callback = null)
    {
        // Stays set, so later full video results also reach this callback unless a new one
        // replaces it.
        onFullVideoCallBack = callback;
        DalladexAdSDK.ShowFullVideo(source);
    }

    public void ShowInterstitial(string source = "2", System.Action callback = null)
    {
        // When interstitials are disabled, this returns before storing the callback, so that
        // callback is never called.
        if (!IsInterstitialEnabled)
        {
            return;
        }
        onInterstitialCallBack = callback;
        DalladexAdSDK.ShowInterstitial(source);
    }

    private void OnInterstitialClosed()
    {
        Log.D("--- 插屏广告已关闭 ---");
        onInterstitialCallBack?.Invoke();
    }

    /// <summary>
    /// 全品广告观看结果回调，成功为true
    /// </summary>
    private void OnFullVideoResult(bool success)
    {
        Log.D(string.Format("--- 全品广告结果: {0} ---", success));
        onFullVideoCallBack?.Invoke(success);
    }

    /// <summary>
    /// 激励视频观看结果回调， 成功为true
    /// </summary>
    private void OnRewardVideoResult(bool success)
    {
        Log.D(string.Format("--- 激励视频结果: {0} ---", success));
        // Every reward video result counts as one WatchRV action, whether or not it succeeded, and
        // the count is updated before the caller's callback runs.
        UserMan.Instance.AddActionNumber(ActionType.WatchRV, 1);
        onRewardVideoCallBack?.Invoke(success);
    }

    private bool IsInterstitialEnabled
    {
        get { return DalladexBusiSDK.IsInterstitialEnabled; }
    }

    #endregion

    #region 跳转扩展
    public void OpenTermsURL()
    {
        DalladexBusiSDK.OpenUserService();
    }

    public void OpenPrivacyURL()
    {
        DalladexBusiSDK.OpenPrivacy();
    }

    #endregion

    #region Trace

    public void OnRedpacketCombineTraceEvent(int value)
    {
        // The event name is the enum member's name in lower case; for example, Redpacket_combine
        // becomes "redpacket_combine". Renaming an enum member therefore changes the traced name.
        string traceName = TraceEvent.Redpacket_combine.ToString().ToLower();
        Dictionary<string, object> paramsDic = new Dictionary<string, object>();
        paramsDic.Add("value", value);
        GalroZa.TraceEvent(traceName, paramsDic);
    }

    public void OnRedpacketTargetTraceEvent()
    {
        string traceName = TraceEvent.Redpacket_target.ToString().ToLower();
        Dictionary<string, object> paramsDic = new Dictionary<string, object>();
        // The target and lucky events always send a value of 2, and the two get events further
        // down always send 1, whatever the caller did.
        paramsDic.Add("value", 2);
        GalroZa.TraceEvent(traceName, paramsDic);
    }

    public void OnRedpacketLuckyTraceEvent()
    {
        string traceName = TraceEvent.Redpacket_lucky.ToString().ToLower();
        Dictionary<string, object> paramsDic = new Dictionary<string, object>();
        paramsDic.Add("value", 2);
        GalroZa.TraceEvent(traceName, paramsDic);
    }

    public void OnPropsPopTraceEvent(int value)
    {
        string traceName = TraceEvent.Props_pop.ToString().ToLower();
        Dictionary<string, object> paramsDic = new Dictionary<string, object>();
        paramsDic.Add("value", value);
        GalroZa.TraceEvent(traceName, paramsDic);
    }

    public void OnClickIconTraceEvent(int value)
    {
        // Click icon, withdraw page and target finish events are skipped in blank-packet mode. The
        // other trace methods always send.
        if (GameConfig.Instance.IsBlankPacket)
        {
            return;
        }
        string traceName = TraceEvent.Click_icon.ToString().ToLower();
        Dictionary<string, object> paramsDic = new Dictionary<string, object>();
        paramsDic.Add("value", value);
        GalroZa.TraceEvent(traceName, paramsDic);
    }

    public void OnWithdrawPageEvent(int value)
    {
        if (GameConfig.Instance.IsBlankPacket)
        {
            return;
        }

        string traceName = TraceEvent.Withdraw_page.ToString().ToLower();
        Dictionary<string, object> paramsDic = new Dictionary<string, object>();
        paramsDic.Add("value", value);
        GalroZa.TraceEvent(traceName, paramsDic);
    }

    public void OnRedpacketGetNoadsEvent()
    {
        string traceName = TraceEvent.Redpacket_get_noads.ToString().ToLower();
        Dictionary<string, object> paramsDic = new Dictionary<string, object>();
        paramsDic.Add("value", 1);
        GalroZa.TraceEvent(traceName, paramsDic);
    }

    public void OnRedpacketGetAdsEvent()
    {
        string traceName = TraceEvent.Redpacket_get_ads.ToString().ToLower();
        Dictionary<string, object> paramsDic = new Dictionary<string, object>();
        paramsDic.Add("value", 1);
        GalroZa.TraceEvent(traceName, paramsDic);
    }

    public void OnTargetFinishEvent(int value)
    {
        if (GameConfig.Instance.IsBlankPacket)
        {
            return;
        }
        string traceName = TraceEvent.Target_finish.ToString().ToLower();
        Dictionary<string, object> paramsDic = new Dictionary<string, object>();
        paramsDic.Add("value", value);
        GalroZa.TraceEvent(traceName, paramsDic);
    }
    #endregion

    #region account
    public bool GetWithdrawHintEnabled()
    {
        return DalladexBusiSDK.GetWithdrawHintEnabled();
    }

    public bool GetRedpacketRateEnabled()
    {
        return DalladexBusiSDK.GetRedpacketRateEnabled();
    }

    /// <summary>
    /// Reads the SDK each time; the private _clickRewardCount field is not used here.
    /// </summary>
    public int ClickRewardCount
    {
        get { return DalladexBusiSDK.GetClickRewardCount(); }
    }
    #endregion

    #region 幸运转盘
    public RotaryTableConfigVO GetRotaryTableConfig()
    {
        // A null or empty config string returns null without parsing, so callers must handle a
        // missing rotary table.
        string configString = DalladexBusiSDK.GetRotaryTableConfig();
        if (string.IsNullOrEmpty(configString))
        {
            return null;
        }
        return RotaryTableConfigVO.Parse(configString);
    }

    public void StartRotaryTableLucky(System.Action<RotaryRewardData> callback)
    {
        onGetRotaryResultHandle = callback;
        DalladexBusiSDK.StartRotaryTableLucky();
    }

    public int CanRotaryLuckyCount
    {
        get { return DalladexBusiSDK.CanRotaryLuckyCount(); }
    }

    private void OnGetRotaryLuckyReward(string json)
    {
        // Any parsed rotary reply fires the callback once and then clears it.
        var data = RotaryRewardData.Parse(json);
        if (data != null)
        {
            onGetRotaryResultHandle?.Invoke(data);
            onGetRotaryResultHandle = null;
        }
    }
    #endregion

    #region 签到系统
    public string GetSignInConfig()
    {
        return DalladexBusiSDK.GetSignInConfig();
    }

    public SigninData GetSignInVO()
    {
        // Parses the raw sign-in string with no empty check, unlike GetRotaryTableConfig.
        return SigninData.Parse(GetSignInConfig());
    }

    public void StartSignIn(System.Action<SignInRewardData> callback)
    {
        // The reward arrives through the "sign_in_reward" action; the callback fires once for a
        // parsed reply and is then cleared.
        onGetSignInRewardHandle = callback;
        DalladexBusiSDK.StartSignIn();
    }

    public bool CanTodaySign
    {
        get { return DalladexBusiSDK.CanTodaySign(); }
    }

    public int GetCashDayCount()
    {
        return DalladexBusiSDK.GetCashDayCount();
    }

    private void OnGetSignInReward(string json)
    {
        var data = SignInRewardData.Parse(json);
        if (data != null)
        {
            onGetSignInRewardHandle?.Invoke(data);
            onGetSignInRewardHandle = null;
        }
    }
    #endregion

    #region [UI Swith]
    public bool IsShowTask()
    {
        return DalladexBusiSDK.IsShowTask();
    }

    public bool IsShowSign()
    {
        return DalladexBusiSDK.IsShowSign();
    }

    public bool IsShowDraw()
    {
        return DalladexBusiSDK.IsShowDraw();
    }

    public bool IsShowClick()
    {
        return DalladexBusiSDK.IsShowClick();
    }

    public bool IsFloatRedPack()
    {
        return DalladexBusiSDK.IsFloatRedPack();
    }

    #endregion
}

/// <summary>
/// Text settings from the SDK, parsed by field name. ToString prints all five fields for logs.
/// </summary>
[System.Serializable]
public class GUIInfoData
{
    public int phase;
    public string firstValue;
    public string secondValue;
    public int showTime;
    public int intervalTime;

    public static GUIInfoData Parse(string json)
    {
        return JsonParser.ToObject<GUIInfoData>(json);
    }

    public override string ToString()
    {
        return string.Format("PHASE:{0}===FIRSTVALUE:{1}===SECONDVALUE:{2}===SHOWTIME:{3}===INTERVALTIME:{4}",
            phase, firstValue, secondValue, showTime, intervalTime);
    }
}


/// <summary>
/// Payload of both red dot actions; isShow is passed as is to the task or withdraw red dot
/// callback.
/// </summary>
[System.Serializable]
public class RedotData
{
    public bool isShow;

    public static RedotData Parse(string json)
    {
        return JsonParser.ToObject<RedotData>(json);
    }
}
/// <summary>
/// One entry of the "luckydraw_config" array. rewardValue is kept as a string, not a number.
/// </summary>
[System.Serializable]
public class LuckydrawData
{
    public int rewardId;
    public string info;
    public int rewardType;
    /// <summary>
    /// 金币
    /// </summary>
    public string rewardValue;
    public int expireTimeStamp;

    public static LuckydrawData[] GetLuckydrawList(string json)
    {
        return JsonParser.ToObject<LuckydrawData[]>(json);
    }
}

/// <summary>
/// Reply of "lucky_result", mapped by field name; its status fields come from JsonDataBase.
/// </summary>
[System.Serializable]
public class LuckydrawResult : JsonDataBase
{
    public int rewardId;
    public int rewardType;
    public string rewardValue;

    public static LuckydrawResult Parse(string json)
    {
        return JsonParser.ToObject<LuckydrawResult>(json);
    }
}

/// <summary>
/// Config of one red packet. ToString prints every field except realSource.
/// </summary>
[System.Serializable]
public class RedPacketConfig
{
    public string configId;           //红包ID
    public double value;              //红包金额
    public bool antiMode;             //是否反薅模式
    public int level;                 //用户等级
    public bool huanChongStatus;      //缓冲模式
    public int source;                //渠道
    public int realSource;            //真实渠道

    public override string ToString()
    {
        return string.Format("CONFIGID:{0}===VALUE:{1}===ANTIMODE:{2}==LEVEL:{3}===HUANCHONGSTATUS:{4}==SOURCE:{5}",
            configId, value, antiMode, level, huanChongStatus, source);
    }
}

/// <summary>
/// The "redpacket_config" reply. OnGetRedPacketConfigData passes config on only when Success is
/// true.
/// </summary>
[System.Serializable]
public class RedPacketData : JsonDataBase
{
    public RedPacketConfig config;

    public static RedPacketData Parse(string json)
    {
        return JsonParser.ToObject<RedPacketData>(json);
    }
}

/// <summary>
/// One task or achievement row from the task config, mapped by field name; amount is kept as a
/// string.
/// </summary>
[System.Serializable]
public class TaskItemData
{
    public int taskId;
    public string amount;
    public int status;
    public int taskTag;
    public int tagNum;
    public int alreadyNum;
    public int alreadyAllNum;
}

/// <summary>
/// GetTaskConfig passes this to its caller, holding both lists from the one SDK call.
/// </summary>
[System.Serializable]
public class TaskListData
{
    public TaskItemData[] taskList;
    public TaskItemData[] achievementList;
}
