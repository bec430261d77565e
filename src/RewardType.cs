/// <summary>
/// The kind of a level-up reward. gem is 0, so an unset reward is a gem reward.
/// </summary>
public enum RewardType
{
    gem
}
