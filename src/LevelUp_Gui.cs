/*
 * Holds the level-up popup's references and finds the reward entry for a given level.
 */
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class LevelUp_Gui
{

    [Header("Panels")]
    public GameObject thisPanel;

    [Header("Canvas Groups")]
    public CanvasGroup thisCanvasGroup;

    [Header("GameObjects")]
    public Image newParkingImg;
    public ParticleSystem confettiParticleSystem;
    public RectTransform levelRect;

    [Header("Buttons")]
    public Button background_Btn;

    [Header("Texts")]
    public Text levelText;

    [Header("Images")]
    public Image barImage;

    [Header("Reward Values")]
    public RewardValues[] RewardsValues;

	/// <summary>
	/// A linear scan returns the first entry whose levelIndex matches, or null if none does.
	/// Example: with entries for levels 2 and 5, ClaimReward(5) returns the second entry and
	/// ClaimReward(3) returns null.
	/// </summary>
	public RewardValues ClaimReward(int LevelIndex)
	{
		RewardValues tempRewards = null;

		for (int i = 0; i < RewardsValues.Length; i++)
		{
			if (LevelIndex == RewardsValues[i].levelIndex)
			{
				tempRewards = RewardsValues[i];
				break;
			}
		}
		return tempRewards;
	}

}
