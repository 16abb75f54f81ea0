using LanvaTec;

namespace Game
{
    /// <summary>
    /// Answer to a red packet claim; realSource names the source the packet came from.
    /// </summary>
    [System.Serializable]
    public class RedPacketRewardData : JsonDataBase
    {
        public int realSource;
        public double amount;

        public static RedPacketRewardData Parse(string json)
        {
            return JsonParser.ToObject<RedPacketRewardData>(json);
        }
    }
}
