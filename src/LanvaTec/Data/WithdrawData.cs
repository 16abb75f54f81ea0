/*
 * Serializable shapes of the SDK's withdrawal and task answers, each filled by JsonParser.ToObject
 * from a JSON string. The response classes inherit code and msg from JsonDataBase, so Success
 * tells whether data or refresh came with code "0". The config answer nests a WithdrawConfig whose
 * withdrawConfigs are the WithdrawItem tiers, and the record answer holds an array of
 * WithdrawRecodeItem.
 */
using Game;

namespace LanvaTec.Data
{
    [System.Serializable]
    public class WithdrawConfig
    {
        public int daysLogin;
        public int level;
        /// <summary>
        /// A plain string array kept beside the tiers, separate from each tier's own tipBar1.
        /// </summary>
        public string[] tipBarList;
        public WithdrawItem[] withdrawConfigs;
    }

    [System.Serializable]
    public class WithdrawData : JsonDataBase
    {
        public WithdrawConfig data;

        public static WithdrawData Parse(string json)
        {
            return JsonParser.ToObject<WithdrawData>(json);
        }
    }

    /// <summary>
    /// refresh asks the caller to reload the withdrawal config, whether or not it succeeded.
    /// </summary>
    [System.Serializable]
    public class WithdrawResult : JsonDataBase
    {
        public bool refresh;

        public static WithdrawResult Parse(string json)
        {
            return JsonParser.ToObject<WithdrawResult>(json);
        }
    }

    /// <summary>
    /// status 1 paid, 2 failed, anything else under review; date is "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    [System.Serializable]
    public class WithdrawRecodeItem
    {
        public string amount;
        public string date;
        public int status;
    }

    [System.Serializable]
    public class WithdrawRecodeData : JsonDataBase
    {
        public WithdrawRecodeItem[] data;

        public static WithdrawRecodeData Parse(string json)
        {
            return JsonParser.ToObject<WithdrawRecodeData>(json);
        }
    }

    [System.Serializable]
    public class TaskData : JsonDataBase
    {
        public TaskListData data;

        public static TaskData Parse(string json)
        {
            return JsonParser.ToObject<TaskData>(json);
        }
    }
}
