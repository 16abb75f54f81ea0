/*
 * Pairs a numeric id with an array of lucky-draw entries.
 */
namespace Game {
    public class LuckyDrawVO {
        public long id;
        public LuckydrawData[] datas;
    }
}
