/*
 * GalroZa.Init creates the native callback receiver, installs the Android core wrapper, and then
 * initialises the ad and business facades. Native callbacks arrive as JSON on XSSDKObject, and
 * GalroZa.OnSDKCallback routes them by their action field. Actions starting with ad_ go to
 * DalladexAdSDK, and any other non-empty action goes to DalladexBusiSDK.OnBusinessCallback.
 * DalladexBusiSDK exposes the business wrapper through static methods that return a fixed default
 * when the wrapper is null. GalroZa also owns a persistent SDKObject, created on first access to
 * its singleton, which relays Unity update, pause and quit events and fires OnSecond once a
 * second; timestamp helpers sit alongside.
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// SDK版本：0.9.1
/// </summary>
namespace LanvaTec
{
	/// <summary>
	/// Static front for the business features. Every member reads Wrapper, and a null check guards
	/// each call, so without a wrapper queries return the default each method picks (0, false, an
	/// empty string or null).
	/// </summary>
	public class DalladexBusiSDK : JSingleton<DalladexBusiSDK>
	{
		/// <summary>
		/// Receives the raw JSON of every native callback whose action does not start with "ad_",
		/// as routed by GalroZa.OnSDKCallback.
		/// </summary>
		public static Action<string> OnBusinessCallback;

		/// <summary>
		/// Read again on every access; JSingleton creates the DalladexBusiSDKAndroid instance on
		/// the first read.
		/// </summary>
		private static IBusiSdkWrapper Wrapper => DalladexBusiSDKAndroid.Instance;

		/// <summary>
		/// Called from GalroZa.Init after DalladexAdSDK.Init; when no wrapper is available it only
		/// logs.
		/// </summary>
		public static void Init() {
			if (null != Wrapper) {
				Wrapper.Install();
				return;
			}
			Log.D("<color=red>Install Busi Wrapper failed.</color>");
		}

		/// <summary>
		/// Entry point used by GalroZa.OnSDKCallback; nothing happens when no handler is
		/// subscribed.
		/// </summary>
		internal static void OnSDKCallback(string json) {
			OnBusinessCallback?.Invoke(json);
		}
		
		#region 业务相关

		/// <summary>
		/// 业务功能是否可用
		/// </summary>
		public static bool IsBusinessOpen => null != Wrapper && Wrapper.IsBusinessOpen();
		/// <summary>
		/// 插屏广告是否可用
		/// </summary>
		public static bool IsInterstitialEnabled => null != Wrapper && Wrapper.IsInterstitialAdEnabled();
		
		/// <summary>
		/// 获取用户的TFRP
		/// </summary>
		public static float GetUserMoney() {
			// Stays 0 when there is no wrapper, the string is empty or it does not parse, because
			// TryParse writes 0 on failure. For example, 1,234.5 parses to 1234.5 since thousands
			// separators are allowed.
			float value = 0;
			// The balance has a dot decimal, whatever the device culture.
			float.TryParse(GetUserMoneyString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
			return value;
		}

		/// <summary>
		/// 获取用户的TRFP余额
		/// </summary>
		public static string GetUserMoneyString() {
			// An empty string rather than null when there is no wrapper; GetUserMoney then parses
			// it to 0.
			if (null == Wrapper) return "";
			return Wrapper.GetUserMoney();
		}

		/// <summary>
		/// 获取当前环境的红包配置
		/// </summary>
		/// <param name="sourceId">环境索引</param>
		public static void  GetRedPacketConfig(int sourceId) {
			Wrapper?.GetRedPacketConfig(sourceId);
		}

		/// <summary>
		/// 领取红包
		/// </summary>
		/// <param name="id">红包ID</param>
		/// <param name="playVideo">领取方式是否为看视频</param>
		public static void GetRedPacketReward(string id , bool playVideo= false) {
			Wrapper?.GetRedPacketReward(id , playVideo);
		}
		
		/// <summary>
		/// 用户是否有过提现
		/// </summary>
		public static bool HasWithdraw() {
			return null != Wrapper && Wrapper.HasWithdraw();
		}

		/// <summary>
		/// 获取提现信息配置
		/// </summary>
		public static void GetWithdrawConfig() {
			Wrapper?.GetNewWithdrawConfig();
		}

		/// <summary>
		/// 开启提现
		/// </summary>
		/// <param name="id">提现ID</param>
		public static void GetWithdraw(int id) {
			Wrapper?.GetWithdraw(id);
		}

		/// <summary>
		/// 读取提现记录
		/// </summary>
		/// <param name="maxId">记录索引</param>
		public static void GetWithdrawRecord(int maxId = 0) {
			Wrapper?.GetWithdrawRecord(maxId);
		}

		/// <summary>
		/// 获取两块钱提现获得方式
		/// </summary>
		public static LuckyWithdrawConfig[] GetLuckyWithdrawList() {
			// Null when there is no wrapper or the native side returns an empty string; otherwise
			// LuckyWithdrawConfig.ParseList builds the array.
			var json = Wrapper?.GetLuckyWithdrawList();
			if (string.IsNullOrEmpty(json)) {
				return null;
			}
			return LuckyWithdrawConfig.ParseList(json);
		}
		
		/// <summary>
		/// 是否已经绑定了微信账号
		/// </summary>
		public static bool IsWXBind => null != Wrapper && Wrapper.IsWXBind();

		/// <summary>
		/// 弹出绑定微信账户对话框
		/// </summary>
		public static void WXBind() {
			Wrapper?.WXBind();
		}

		/// <summary>
		/// 解绑微信账户
		/// </summary>
		public static void WXUnbind() {
			Wrapper?.WXUnbind();
		}
		
		/// <summary>
		/// 获取当前任务完成进度
		/// </summary>
		/// <returns>json</returns>
		public static string GetTaskConfig() {
			// The null-conditional call yields null without a wrapper, unlike GetRotaryTableConfig
			// and GetSignInConfig, which return an empty string.
			return Wrapper?.GetTaskList();
		}

		/// <summary>
		/// 上报任务（保证初始化完成后调用）
		/// </summary>
		/// <param name="taskType">任务类型</param>
		/// <param name="taskTag">上报任务值</param>
		public static void ReportTask(int taskType , int taskTag) {
			Wrapper?.ReportTask(taskType , taskTag);
		}

		/// <summary>
		/// 领取任务奖励
		/// </summary>
		/// <param name="taskType">任务类型</param>
		/// <param name="taskId">任务id</param>
		public static void GetTaskReward(int taskType , int taskId) {
			Wrapper?.GetTaskReward(taskType , taskId);
		}

		/// <summary>
		/// 查询当前是否有任务红点可以领取
		/// </summary>
		public static bool HasTaskRedot() {
			// The native side returns a count of claimable tasks; any value above 0 turns the red
			// dot on.
			return null != Wrapper && Wrapper.GetTaskReceive() > 0;
		}

		/// <summary>
		/// 是否存在大转盘延时红点
		/// </summary>
		/// <returns>true 有</returns>
		public static bool HasFinalRewardRedot() {
			// Reads the same GetCanLucky flag as GetCanLucky below, so both methods always answer
			// alike.
			return null != Wrapper && Wrapper.GetCanLucky();
		}

		/// <summary>
		/// 上报西瓜游戏结束
		/// </summary>
		public static void ReportWatermelon() {
			Wrapper?.ReportWatermelon();
		}


		/// <summary>
		/// 合成道具检查结果
		/// </summary>
		public static int ReportSynthetic() {
			// Falls back to 1, not 0, when there is no wrapper.
			return Wrapper?.SyntheticCheck() ?? 1;
		}
		
		/// <summary>
		/// 是否可以大转盘抽奖
		/// </summary>
		/// <returns>返回抽奖转盘是否有机会</returns>
		public static bool GetCanLucky() {
			return null != Wrapper && Wrapper.GetCanLucky();
		}

		/// <summary>
		/// 获取大转盘配置
		/// </summary>
		public static void GetLuckyDrawConfig() {
			Wrapper?.GetLuckyDrawConfig();
		}
		
		/// <summary>
		/// 大转盘抽奖
		/// </summary>
		public static void LuckyDraw(long id) {
			Wrapper?.LuckDraw(id);
		}

		/// <summary>
		/// 获取大转盘数据
		/// </summary>
		public static string GetLuckyDrawData() {
			return Wrapper?.GetLuckyData();
		}

		/// <summary>
		/// 获取新手引导文案
		/// </summary>
		public static string GetGuideText() {
			return Wrapper?.GetGuideText();
		}

		/// <summary>
		/// 获取西瓜提示文案
		/// </summary>
		public static string GetFruitTipText() {
			return Wrapper?.GetFruitTipText();
		}

		/// <summary>
		/// 获取首页红包浮动抖动开始时间配置
		/// </summary>
		public static int GetFloatRewardCD() {
			// Returns 0 without a wrapper; otherwise the native long is narrowed to int.
			int cd = 0;
			if(null != Wrapper) {
				long? configCd = Wrapper?.GetFloatRewardCD();
				cd = (int)configCd.Value;
			}
			return cd;
		}

		/// <summary>
		/// 限时红包cd (多少秒后首页限时红包按钮开始抖动)
		/// </summary>
		public static int GetCDRewardCD() {
			int cd = 0;
			if(null != Wrapper) {
				long? configCd = Wrapper?.GetCDRewardCD();
				cd = (int)configCd.Value;
			}
			return cd;
		}

		/// <summary>
		/// 获取螃蟹红包cd (多少秒后首页螃蟹红包按钮开始抖动)
		/// </summary>
		public static int GetCrabRewardCD() {
			// Same pattern as GetFloatRewardCD, but calls the wrapper directly instead of through
			// a nullable.
			int cd = 0;
			if (null != Wrapper) {
				cd = (int)Wrapper.GetCrabRewardCD();
			}
			return cd;
		}

		/// <summary>
		/// 获取当前西瓜数量
		/// </summary>
		public static int GetTotalWatermelon() {
			int count = 0;
			if (null != Wrapper) {
				count = Wrapper.GetWatermelon();
			}
			return count;
		}
		
		/// <summary>
		/// 本轮需要获取的西瓜数量
		/// </summary>
		public static int GetNextDrawWatermelon() {
			int count = 0;
			if (null != Wrapper) {
				count = Wrapper.GetNextDrawWatermelon();
			}
			return count;
		}

		/// <summary>
		/// 每轮跨度
		/// </summary>
		public static int GetNextDrawGap() {
			int count = 0;
			if (null != Wrapper) {
				count = Wrapper.GetNextDrawGap();
			}
			return count;
		}

		/// <summary>
		/// 获取静态int
		/// </summary>
		public static int GetStaticInt(string key) {
			int count = 0;
			if (null != Wrapper) {
				count = Wrapper.GetStaticInt(key);
			}
			return count;
		}

		/// <summary>
		/// 获取静态string
		/// </summary>
		public static string GetStaticString(string key) {
			string value = "";
			if (null != Wrapper) {
				value = Wrapper.GetStaticString(key);
			}
			return value;
		}

		/// <summary>
		/// 首次体现额度
		/// </summary>
		public static int GetFirstWithdraw() {
			// Defaults to 99 without a wrapper, unlike the counters around it, which default to 0.
			int firstWithdraw = 99;
			if (null != Wrapper) {
				firstWithdraw = Wrapper.GetFirstWithdraw();
			}
			return firstWithdraw;
		}

		/// <summary>
		/// 获取红包合成次数    (dtsucc)
		/// </summary>
		public static int GetTotalRedpacketCount() {
			int count = 0;
			if (null != Wrapper) {
				count = Wrapper.GetDTSUCCCount();
			}
			return count;
		}


		/// <summary>
		/// 获取二次提现额度   (tstwo)
		/// </summary>
		public static int GetWithdrawSecondLimit() {
			int limit = 0;
			if (null != Wrapper) {
				limit = Wrapper.GetWithdrawSecondLimit();
			}
			return limit;
		}

		/// <summary>
		/// 已经提现时间     (tsttext)
		/// </summary>
		public static int GetPropsTime() {
			int time = 0;
			if (null != Wrapper) {
				time = Wrapper.GetPropsTime();
			}
			return time;
		}

		/// <summary>
		/// 每日提现 次数 现金:金币 (提现0~10%)  tscash
		/// </summary>
		public static int GetDailyRedPacketCount() {
			int count = 0;
			if (null != Wrapper) {
				count = Wrapper.GetDailyRedPacketCount();
			}
			return count;
		}
		
		//提现宣传开关
		public static bool GetWithdrawHintEnabled() {
			return Wrapper?.GetWithdrawHintEnabled()?? false;
		}

		public static bool GetRedpacketRateEnabled() {
			return Wrapper?.GetRedpacketRateEnabled() ?? false;
		}

		/// <summary>
		/// 获取领取金币/TFRP  控制领取间隔
		/// </summary>
		public static int GetClickRewardCount() {
			int count = 0;
			if (null != Wrapper) {
				int? configCount = Wrapper?.GetClickRewardCount();
				count = configCount.Value;
			}
			return count;
		}


		/// <summary>
		/// 获取转盘配置
		/// </summary>
		public static string GetRotaryTableConfig() {
			// An empty string rather than null when there is no wrapper.
			string config = "";
			if (null != Wrapper) {
				config = Wrapper.GetRotaryTableConfig();
			}
			return config;
		}

		/// <summary>
		/// 开始转盘抽奖
		/// </summary>
		public static void StartRotaryTableLucky() {
			Wrapper?.StartRotaryTableLucky();
		}

		/// <summary>
		/// 获取转盘可抽奖次数
		/// </summary>
		public static int CanRotaryLuckyCount() {
			int count = 0;
			if (null != Wrapper) {
				count = Wrapper.CanRotaryLuckyCount();
			}
			return count;
		}


		/// <summary>
		/// 获取七日签到配置信息接口，返回的数据结构
		/// </summary>
		public static string GetSignInConfig() {
			string config = "";
			if (null != Wrapper) {
				config = Wrapper.GetSignInConfig();
			}
			return config;
		}

		/// <summary>
		/// 开始七日签到接口 用于统计
		/// </summary>
		public static void StartSignIn() {
			Wrapper?.StartSignIn();
		}

		/// <summary>
		/// 今天是否可以签到
		/// </summary>
		public static bool CanTodaySign() {
			// Defaults to true, so without a wrapper callers see today as signable.
			bool state = true;
			if (null != Wrapper) {
				state = Wrapper.CanTodaySign();
			}
			return state;
		}

		/// <summary>
		/// 获取现金提现天数
		/// </summary>
		public static int GetCashDayCount() {
			int count = 0;
			if (null != Wrapper) {
				count = Wrapper.GetCashDayCount();
			}
			return count;
		}

		/// <summary>
		/// 跳转隐私
		/// </summary>
		public static void OpenPrivacy() {
			Wrapper?.OpenPrivacy();
		}

		/// <summary>
		/// 跳转用户服务协议
		/// </summary>
		public static void OpenUserService() {
			Wrapper?.OpenUserService();
		}

		/// <summary>
		/// 是否显示任务icon
		/// </summary>
		public static bool IsShowTask() {
			// The icon flags below all default to false, so without a wrapper every icon is
			// hidden.
			bool state = false;
			if (null != Wrapper) {
				state = Wrapper.IsShowTask();
			}
			return state;
		}

		/// <summary>
		/// 是否显示签到icon
		/// </summary>
		public static bool IsShowSign() {
			bool state = false;
			if (null != Wrapper) {
				state = Wrapper.IsShowSign();
			}
			return state;
		}

		/// <summary>
		/// 是否显示幸运转盘icon
		/// </summary>
		public static bool IsShowDraw() {
			bool state = false;
			if (null != Wrapper) {
				state = Wrapper.IsShowDraw();
			}
			return state;
		}

		/// <summary>
		/// 是否显示点击任务icon
		/// </summary>
		public static bool IsShowClick() {
			bool state = false;
			if (null != Wrapper) {
				state = Wrapper.IsShowClick();
			}
			return state;
		}

		/// <summary>
		/// 是否显示首页红包
		/// </summary>
		public static bool IsFloatRedPack() {
			bool state = false;
			if (null != Wrapper) {
				state = Wrapper.IsFloatRedPack();
			}
			return state;
		}


		#endregion //业务相关
	}

	/// <summary>
	/// Singleton whose constructor sets up the shared SDKObject; most members are static and reach
	/// instance state through GalroZa.Instance.
	/// </summary>
	public class GalroZa : JSingleton<GalroZa>
	{
		public const string VERSION = "0.9.1.0";
		
		#region 静态成员-Application基础函数及cache
		
		/// <summary> 应用程序的版本号 </summary>
		public static string AppVersionName => Application.version;
		/// <summary> 应用程序的包名 </summary>
		public static string AppBundleID => Application.identifier;
		
		/// <summary>
		/// 返回应用是否处于Debug/调试状态
		/// </summary>
		public static bool IsDebug => Debug.isDebugBuild;
		
		#endregion
		


		/// <summary>
		/// Always the Android implementation. Static members reach it through GalroZa.Instance,
		/// whose first access runs the constructor.
		/// </summary>
		private ISdkWrapper Wrapper => Android.GalroZaAndroid.Instance;

		/// <summary>
		/// Static, so the guard covers every GalroZa object: a second construction does not create
		/// another SDKObject or start another coroutine.
		/// </summary>
		private static bool _initOnce;  // 静态构造始终只会被调用一次,其他的克隆类实例的构造均不会再次调用
		
		/// <summary>
		/// Runs on the first GalroZa.Instance access. It creates the persistent SDKObject, starts
		/// the once-a-second coroutine on it, binds its Unity events to the static actions, and
		/// records the start timestamp that GetRunningSeconds measures from.
		/// </summary>
		public GalroZa()
		{
			if (_initOnce) {
				return;
			}
			_initOnce = true;

			_object = SDKObject.Create();
			_object.StartCoroutine(SecondEvent());
			// The lambdas read the static actions when they are invoked, so handlers added after
			// construction still receive events.
			_object.OnQuit = () => { OnQuit?.Invoke(); };
			_object.OnUpdate = () => { OnUpdate?.Invoke(); };
			_object.OnPause = state => { OnPause?.Invoke(state); };
			tsSinceAppStart = TimeStampNow;
		}
		
		/// <summary>
		/// Replaced on each Init call; holds the component that receives native callbacks.
		/// </summary>
		private static XSSDKObject xssdkObject;
		// 初始化SDK
		public static void Init()
		{
			// The callback receiver is created and hooked before any wrapper is installed. The
			// GalroZa.Instance access below also runs the constructor on first use.
			xssdkObject = XSSDKObject.Create();
			xssdkObject.OnSDKCallback = OnSDKCallback;
			Log.D("CallbackObject: " + xssdkObject.name);
			
			if (null != GalroZa.Instance.Wrapper) {
				GalroZa.Instance.Wrapper.Install();
			}
			
			// Ad and business facades are initialised after the core wrapper, in that order.
			DalladexAdSDK.Init();
			DalladexBusiSDK.Init();
		}
		
		// SDK回调
		private static void OnSDKCallback(string jsonData) {
			Log.D("--[SDK] get callback: " + jsonData);
			// Parsed with JsonMapper directly, so invalid JSON raises an exception here instead of
			// producing null as JsonParser.ToObject would.
			Dalladex.LitJson.JsonData message = Dalladex.LitJson.JsonMapper.ToObject(jsonData);
			string action = "";
			if (message.ContainsKey("action")) {
				action = message["action"].ToString();
			}
			
			// For example, {"action":"ad_reward"} goes to the ad SDK and {"action":"withdraw"}
			// goes to the business callback. A message with no action, or an empty one, is only
			// logged as a warning.
			if (!string.IsNullOrEmpty(action)) {
				if (action.StartsWith("ad_")) {
					DalladexAdSDK.OnSDKCallback(jsonData);
				} else {
					//业务回调
					DalladexBusiSDK.OnSDKCallback(jsonData);
				}
				return;
			}
			Log.W("无法解析回调中的action字段!!");
			return;
		}

		public static void TraceUmengEvent(string eventName, System.Collections.Generic.Dictionary<string, object> dataDict) {
			// A null dictionary is sent as {}.
			string json =  dataDict != null ? Dalladex.LitJson.JsonMapper.ToJson(dataDict) : "{}";
			GalroZa.Instance.Wrapper?.UmengEvent(eventName, json);
		}

		//埋点统计
		private static System.Collections.Generic.Dictionary<string, string> CopyStringDict(System.Collections.Generic.Dictionary<string, object> dataDict) {
			// Values are flattened to their ToString text, null values stay null, and keys are
			// copied as they are.
			var d = new System.Collections.Generic.Dictionary<string, string>(dataDict.Count);
			foreach(var key in dataDict.Keys) {
				d[key] = dataDict[key]?.ToString();
			}
			return d;
		}
		
		/// <summary>
		/// Each event goes out twice: first through UmengEvent with the original object values,
		/// then through TraceEvent with every value turned into a string. A null dictionary becomes
		/// {} for both.
		/// </summary>
		public static void TraceEvent(string eventName, System.Collections.Generic.Dictionary<string, object> dataDict = null) {
			
			//将之前的打点迁移过来
			TraceUmengEvent(eventName , dataDict);
			
			//upGamePlayEvent数据埋点使用
			string json = "{}";
			if(dataDict != null) {
				json = Dalladex.LitJson.JsonMapper.ToJson(CopyStringDict(dataDict));
			}
			GalroZa.Instance.Wrapper?.TraceEvent(eventName , json);
		}
		
		#region 基于时间的SDK事件的发送
		
		/// <summary> 记录首次打开应用的时间戳 </summary>
		private static int tsSinceAppStart = 0;
		
		/// <summary>
		/// Local seconds timestamp taken in the GalroZa constructor; it stays 0 until
		/// GalroZa.Instance is first accessed.
		/// </summary>
		public static int TimeStampSinceAppStart => tsSinceAppStart;

		/// <summary> 获取系统当前时间戳 </summary>
		public static int TimeStampNow => DateToTimeStamp(DateTime.Now);

		/// <summary>
		/// 返回游戏启动至今的秒数
		/// </summary>
		public static int GetRunningSeconds() {
			// Clamped to 0 if the clock has moved behind the start stamp.
			if(TimeStampNow < TimeStampSinceAppStart) return 0;
			return TimeStampNow - TimeStampSinceAppStart;
		}
		
		/// <summary>
		/// 返回指定秒级时间戳（UTC）至今的秒数
		/// </summary>
		public static int GetRunningSeconds(DateTime startDate) {
			// startDate goes through DateToTimeStamp, so it is measured on the same local clock as
			// DateTime.Now.
			return GetRunningSeconds(DateToTimeStamp(startDate));
		}
		
		/// <summary>
		/// 返回指定秒级时间戳（UTC）至今的秒数
		/// </summary>
		public static int GetRunningSeconds(int startStamp) {
			if(TimeStampNow < startStamp) return 0;
			return TimeStampNow - startStamp;
		}
		
		/// <summary>
		/// 转换时间类型为时间戳（秒）
		/// </summary>
		public static int DateToTimeStamp(DateTime time) {
			// The Unix epoch converted into the local zone, so a local DateTime gives standard
			// Unix seconds. For example, in UTC+8 the epoch reads as 08:00 local, and a local time
			// 10 seconds past it yields 10.
			DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
			return (int)(time - epoch).TotalSeconds;
		}
		
		/// <summary>
		/// 转换时间类型为时间戳（decimal - 毫秒级）
		/// </summary>
		public static long DateToTimeStampMilliseconds(DateTime time) {
			DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
			return (long)(time - epoch).TotalMilliseconds;
		}
		
		/// <summary>
		/// 时间戳转换时间
		/// </summary>
		public static DateTime TimeStampToDate(int seconds) {
			// Widened to long before multiplying by 1000, so the product cannot overflow int; for
			// example, 90 seconds becomes 90000 milliseconds.
			return TimeStampToDate((long)seconds * 1000);
		}
		
		/// <summary>
		/// 时间戳转换时间
		/// </summary>
		public static DateTime TimeStampToDate(long milliseconds) {
			// Local time, as DateToTimeStamp and the fallback DateTime.Now read it.
			DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return startTime.AddMilliseconds(milliseconds).ToLocalTime(); 
		}
		
		/// <summary>
		/// SDK 初始化完成后才能获取这个值
		/// </summary>
		public static WXUserInfo GetWXUserInfo() {
			// The raw user-info string from the wrapper is handed to WXUserInfo.Parse unchanged.
			return WXUserInfo.Parse(GalroZa.Instance.Wrapper?.GetUserInfo());
		}

		/// <summary>
		/// 获取服务器时间
		/// </summary>
		public static DateTime GetServerTime() {
			// A stamp of 0 or less, such as the 0 returned when there is no wrapper, falls back to
			// the device clock.
			var stamp = GetServerTimeStamp();
			if (stamp > 0) {
				return TimeStampToDate(stamp);
			}
			return System.DateTime.Now;
		}
		
		//如果没有获取 直接返回0
		public static long GetServerTimeStamp() {
			if (null != GalroZa.Instance.Wrapper) {
				return GalroZa.Instance.Wrapper.GetCurrentTime();
			}
			return 0;
		}
		#endregion
		
		#region 回调事件
		/// <summary>
		/// Period for OnSecond. WaitForSeconds uses scaled time, so the ticks slow down or stop
		/// along with Time.timeScale.
		/// </summary>
		private static readonly float SECOND_INTERVAL = 1f;

		public static Action<bool> OnPause;
		public static Action OnQuit;
		public static Action OnUpdate;
		public static Action OnSecond;
		
		/// <summary>
		/// Endless loop hosted on the SDKObject; it ends only if that object is destroyed or its
		/// GameObject is deactivated. OnSecond fires at once on start, then after each interval.
		/// </summary>
		private System.Collections.IEnumerator SecondEvent() {
			while (true) {
				OnSecond?.Invoke();
				yield return new WaitForSeconds(SECOND_INTERVAL);
			}
		}
		#endregion
		
		#region SDK Game Object And Components Operation

		public const string K_SDK_OBJECT_NAME = "GalroZa";

		private SDKObject _object;

		/// <summary>
		/// 返回当前SDK的容器GameObject
		/// </summary>
		public static GameObject GameObject => JSingleton<GalroZa>.Instance._object != null
			? JSingleton<GalroZa>.Instance._object.gameObject
			: null;
		
		/// <summary>
		/// Reading GameObject goes through GalroZa.Instance, so this also creates the persistent
		/// container on first use; the added component survives scene loads along with it.
		/// </summary>
		public static T Attach<T>() where T : Component {
			return GameObject.AddComponent<T>();
		}


		
		#endregion
			
		#region 应用评价
		
		/// <summary>
		/// 打开官方隐私政策网页
		/// </summary>
		public static void OpenPrivacyUrl() {
			Application.OpenURL(XS_PRIVACT_URL);
		}
		/// <summary>
		/// 打开官方用户协议网页
		/// </summary>
		public static void OpenTermsUrl() {
			Application.OpenURL(XS_TERMS_URL);
		}
		/// <summary>
		/// 显示应用商店评论对话框
		/// </summary>
		public static void ShowStoreReview() {
			Log.D(" 非iOS平台暂时没有实现接口");
		}
		#endregion
			
		#region URL
		
			public const string DALLADEX_PRIVACY_URL = "http://www.studio.example/games/Policy.html";
			public const string DALLADEX_TERMS_URL = "http://www.studio.example/games/Term.html";
			public const string XS_PRIVACT_URL = "http://www.publisher.example/game/privacy.html";
			public const string XS_TERMS_URL = "http://www.publisher.example/game/service.html";
		#endregion
	}
}
