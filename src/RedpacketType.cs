public enum RedPacketType
{
    Unknown,
    Combine, // 红包雨
    Lucky, // 幸运红包
    Target, // 合成红包
    Float, // 漂浮红包
    CD, // 冷却红包
    Crab, // 螃蟹红包
    New, // 新手专享红包
    Click, // 点击领取
}
