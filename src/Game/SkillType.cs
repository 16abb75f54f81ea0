namespace Game
{
    public enum SkillType
    {
        None = 0 ,

        /// <summary>
        /// 锤子  只能用于场景中心格子存放满时
        /// </summary>
        Hammer = 1 ,

        /// <summary>
        /// 炸弹  只能用于收集材料格子存放满时
        /// </summary>
        Bomb = 2 ,
    }
}
