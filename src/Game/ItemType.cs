/*
 * Item kinds and item codes. Coin, energy, prop, buff and ad codes sit in the thousands range
 * matching their ItemType number, such as props 2001 to 2003 under Prop = 2, bracketed by Start
 * and End markers.
 */
namespace Game
{
    public enum ItemType
    {
        Unknown = 0 ,

        Resource = 1 ,

        Prop = 2 ,

        Buff = 3 ,

        RemoveAds = 4 ,

        End = 5 ,
    }

    public enum ItemCode
    {
        Unknown = 0 ,

        Coin = 1001 ,
        Energy = 1002 ,

        PropStart = 2000 , //开始道具
        PropCache = 2001 , // 缓存道具
        PropUndo = 2002 , //撤销道具
        PropShuffle = 2003 , //重排道具
        PropEnd = 2004 ,

        BuffStart = 3000 ,
        BuffEnergy = 3001 ,
        BuffCoin = 3002 ,
        BuffEnd = 3003 ,

        RemoveAds = 4001 ,

        End = 4002 ,
    }
}
