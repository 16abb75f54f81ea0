/*
 * Parses JSON into a daily limit and an array of draw items, each holding only an integer reward
 * type.
 */
using LanvaTec;
namespace Game {
    [System.Serializable]
    public class RotaryTableConfigVO {
        public int dailyLimit;
        public RotaryDrawItem[] luckyDrawList;

        public static RotaryTableConfigVO Parse(string json) {
            return JsonParser.ToObject<RotaryTableConfigVO>(json);
        }
    }
    [System.Serializable]
    public class RotaryDrawItem {
        public int rewardType;
        
    }
}
