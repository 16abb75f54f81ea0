/*
 * Price kinds numbered from 1: Coin, Video, then Purchasing as 3.
 */
namespace Game
{
    public enum OriginalPriceType
    {
        Coin = 1 ,
        Video ,
        Purchasing ,
    }
}
