namespace Game
{
    /// <summary>
    /// 宣传类型
    /// </summary>
    public enum PropagandaType
    {
        /// <summary>
        /// 促销
        /// </summary>
        Sale = 1 ,
        /// <summary>
        /// 热门
        /// </summary>
        Hot ,
    }
}
