namespace Game
{
    /// <summary>
    /// 活动规则 or 提现说明
    /// </summary>
    public enum RulesType
    {
        /// <summary>
        /// 活动规则
        /// </summary>
        ActivityRules = 0,
        /// <summary>
        /// 提现说明
        /// </summary>
        CashoutInstructions,
    }
}
