namespace Game
{
    public enum SignInRewardType
    {
        RewardType0 ,
        RewardType1 ,
    }

    public enum SignInTargetTag
    {
        TargetTag0 ,
        TargetTag1 ,
    }
}
