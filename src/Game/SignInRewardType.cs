/*
 * Sign-in reward kinds and target tags, each numbered 0 and 1.
 */
namespace Game
{
    public enum SignInRewardType
    {
        RewardType0 ,
        Money ,
    }

    public enum SignInTargetTag
    {
        TargetTag0 ,
        TargetTag1 ,
    }
}
