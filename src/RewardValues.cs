/// <summary>
/// One level-up reward, filled in the Inspector: reaching player level levelIndex gives
/// rewardValue of rewardType.
/// </summary>
[System.Serializable]
public class RewardValues
{
    public int levelIndex;
    public RewardType rewardType;
    public int rewardValue;
}
