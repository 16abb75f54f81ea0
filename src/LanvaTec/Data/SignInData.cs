/*
 * Serializable data classes for the seven-day sign-in feature, filled from JSON. Each Parse goes
 * through JsonParser.ToObject, so it returns null when the JSON is null, empty or fails to map.
 */
using System;


namespace LanvaTec.Data
{
    /// <summary>
	/// 7日签到奖励
	/// </summary>
	[Serializable]
	public class SigninRewardConfig
	{
		/// <summary>奖励类型1金币2现金活动3现金提现4幸运抽奖4次</summary>
		public int rewardType;
		/// <summary>领取奖励：根据rewardType有不同的值 1.金币（金币数量）2.现金活动（单位） 3.现金提现 4.幸运抽奖4次</summary>
		public int targetTag;
	}

	/// <summary>
	/// 签到
	/// </summary>
	[Serializable]
	public class SigninData : JsonDataBase
	{
		public int allDays; //共签到天数
		public SigninRewardConfig[]  rewardConfList;
		
		public static SigninData Parse(string json) {
			return JsonParser.ToObject<SigninData>(json);
		}
	}
	
	public class SignInRewardData : JsonDataBase
	{
		public string amount;
		
		public static SignInRewardData Parse(string json) {
			return JsonParser.ToObject<SignInRewardData>(json);
		}
	}
}
