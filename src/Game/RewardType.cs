/*
 * Reward kinds numbered from 1, Hammer through Money as 5.
 */
namespace Game
{
    public enum RewardType
    {
        Hammer = 1 ,
        Bomb ,
        Cash ,
        CashOut ,
        Money ,
    }
}
