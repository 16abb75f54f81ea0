/*
 * Parses a JSON answer whose amount is kept as a string, not a number.
 */
using LanvaTec;

namespace Game
{
    [System.Serializable]
    public class TaskRewardData : JsonDataBase
    {
        public string amount;

        public static TaskRewardData Parse(string json)
        {
            return JsonParser.ToObject<TaskRewardData>(json);
        }
    }
}
