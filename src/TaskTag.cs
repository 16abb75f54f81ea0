/// <summary>
/// 惠群任务领取标签
/// 后台配置
/// </summary>
public enum TaskTag
{
    Melon = 1 , //瓜子
    Luckydraw = 2 , //幸运领
    RedPacket = 3 , //红包
    UseItem = 4 , //使用道具
    WatchRV = 5 , //看视频
}
