using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Turns the spin wheel and grants the gift it stops on. The wheel holds the six SpinerGift
/// values in their listed order, clockwise, 60 degrees apart, with GOLDEN_BOX under the pointer at
/// rotation 0.
/// </summary>
public class SpinerManager : MonoBehaviour
{
    [Header("REFERENCES")]
    public Ui_Manager ui_Manager;
    public Game_Manager game_Manager;
    public GridController gridController;

    [Header("WHEEL")]
    public Transform spiner;
    public float spinTime = 4f;
    public int fullTurns = 5;

    [Header("REWARDS")]
    public int goldenBoxes = 2;
    public int earningsBoostSeconds = 60;
    public int gems = 10;
    // Seconds of offline production the two gold wraps are worth: 30 minutes and 2 hours.
    public double smallWrapSeconds = 1800;
    public double bigWrapSeconds = 7200;

    private float wheelAngle;

    /// <summary>
    /// An ad spin uses one of the ad spins. The first one used out of a full counter starts the
    /// reset countdown that Spin_Gui shows. A gem spin was already paid by the caller.
    /// </summary>
    public void RotateSpiner(bool fromAd)
    {
        if (fromAd)
        {
            int spins = PlayerPrefs_Saves.LoadSpinsCounter();
            if (spins == PlayerPrefs_Saves.spinsCounterStart)
            {
                PlayerPrefs_Saves.SaveSpinTime(DateTime.Now);
            }
            PlayerPrefs_Saves.SaveSpinsCounter(spins - 1);
            PlayerPrefs.Save();
            ui_Manager.spin_Gui.InitValues();
        }

        int giftCount = Enum.GetValues(typeof(SpinerGift)).Length;
        SpinerGift gift = (SpinerGift)UnityEngine.Random.Range(0, giftCount);
        StartCoroutine(Spin_CR(gift, 360f / giftCount));
    }

    /// <summary>
    /// The wheel turns clockwise (the angle falls) for the full turns and then on to the gift,
    /// slowing down to a stop.
    /// </summary>
    private IEnumerator Spin_CR(SpinerGift gift, float segmentAngle)
    {
        float startAngle = wheelAngle;
        float toGift = ((startAngle - (int)gift * segmentAngle) % 360f + 360f) % 360f;
        float endAngle = startAngle - fullTurns * 360f - toGift;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / spinTime;
            float eased = 1f - Mathf.Pow(1f - Mathf.Clamp01(t), 3);
            SetWheelAngle(Mathf.Lerp(startAngle, endAngle, eased));
            yield return null;
        }

        SetWheelAngle(endAngle % 360f);
        GiveGift(gift);
    }

    private void SetWheelAngle(float angle)
    {
        wheelAngle = angle;
        spiner.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }

    private void GiveGift(SpinerGift gift)
    {
        if (gift == SpinerGift.GOLDEN_BOX)
        {
            gridController.GivePresentGoldenGift(goldenBoxes);
            ui_Manager.OpenRewardGui(RewardGuiType.Golden_Box, goldenBoxes + string.Empty);
        }
        else if (gift == SpinerGift.EARNINGS_BOOST)
        {
            game_Manager.SetEarningsBoost5X(earningsBoostSeconds);
            ui_Manager.OpenRewardGui(RewardGuiType.Earnings_Boost, "+" + earningsBoostSeconds + " sec");
        }
        else if (gift == SpinerGift.SPEED_BOOST)
        {
            // AddExtraTime opens the reward panel itself.
            ui_Manager.boost_Gui.AddExtraTime();
        }
        else if (gift == SpinerGift.GEMS)
        {
            game_Manager.AddGems(gems);
            ui_Manager.OpenRewardGui(RewardGuiType.Gems, "+ " + gems);
        }
        else
        {
            double seconds = gift == SpinerGift.SMALL_WRAP ? smallWrapSeconds : bigWrapSeconds;
            double gold = game_Manager.CalculateOfflineProduction(seconds);
            game_Manager.AddGold(gold);
            ui_Manager.OpenRewardGui(RewardGuiType.Gold, "+ " + CalculationUtility.FormatNumber(gold));
            // Saved at once, as the time warp does, so the reward survives a quit.
            PlayerPrefs_Saves.SaveGold(game_Manager.gold);
            PlayerPrefs.Save();
        }
    }
}
