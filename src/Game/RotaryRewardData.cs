/*
 * Serializable reward record with a type code and a string value, built from JSON by Parse through
 * JsonParser.
 */
using LanvaTec;

namespace Game
{

    [System.Serializable]
    public class RotaryRewardData: JsonDataBase
    {
        public int rewardType;
        public string rewardValue;

        public static RotaryRewardData Parse(string json)
        {
            return JsonParser.ToObject<RotaryRewardData>(json);
        }
    }
}
