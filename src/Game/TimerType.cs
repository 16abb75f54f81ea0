/*
 * Timer kinds, numbered 0 to 4 from Default through BuffCoin.
 */
namespace Game
{
    public enum TimerType
    {
        Default ,
        Second ,
        Energy ,
        BuffEnergy ,
        BuffCoin ,
    }
}
