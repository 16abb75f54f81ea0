using LanvaTec;

/// <summary>
/// A time-limited withdrawal offer: its amount and its end as a millisecond timestamp.
/// </summary>
[System.Serializable]
public class LuckyWithdrawConfig
{
    public string rewardValue;
    public long expireTimeStamp;

    public static LuckyWithdrawConfig[] ParseList(string json)
    {
        return JsonParser.ToObject<LuckyWithdrawConfig[]>(json);
    }
}
