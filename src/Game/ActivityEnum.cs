namespace Game
{
    #region 福利大厅

    /// <summary>
    /// 动作类型
    /// </summary>
    public enum ActionType
    {
        None = 0 ,

        /// <summary>
        /// 合成小球
        /// </summary>
        MergeBall = 1 ,

        /// <summary>
        /// 使用礼券
        /// </summary>
        UseLottery = 2 ,

        /// <summary>
        /// 领取红包雨计时奖励
        /// </summary>
        GetTimingBonus = 3 ,

        /// <summary>
        /// 使用道具或福利
        /// </summary>
        UseItem = 4 ,

        /// <summary>
        /// 看视频
        /// </summary>
        WatchRV = 5
    }


    /// <summary>
    /// 连击动效
    /// </summary>
    public enum BingoType
    {
        /// <summary>
        /// 连击
        /// </summary>
        Bingo = 2 ,

        /// <summary>
        /// 酷炫
        /// </summary>
        BingoCool = 3 ,

        /// <summary>
        /// 不错
        /// </summary>
        BingoNice = 4 ,

        /// <summary>
        /// 好爽
        /// </summary>
        BingoBang = 5 ,

        /// <summary>
        /// 超棒
        /// </summary>
        SupperBingo = 6
    }

    #endregion
}
