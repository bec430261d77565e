using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows rewarded and interstitial videos through the Unity Ads SDK. A rewarded video watched to
/// the end raises rewardedEvent; a skipped or failed one gives nothing.
/// </summary>
public class UnityAds_Manager : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners add themselves without a reference to this manager (Ui_Manager does in
    /// OnEnable).
    /// </summary>
    public static event Action rewardedEvent;

    [Header("Unity Ads")]
    public string gameId;
    public bool testMode;

    [Header("Placements")]
    public string rewardedPlacementId = "rewardedVideo";
    public string interstitialPlacementId = "video";

    private void Awake()
    {
        Advertisement.Initialize(gameId, testMode);
    }

    public bool HasRewardedVideo()
    {
        return Advertisement.IsReady(rewardedPlacementId);
    }

    public void ShowRewardVideo()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleRewardedResult;
        Advertisement.Show(rewardedPlacementId, options);
    }

    public bool HasInterstitial()
    {
        return Advertisement.IsReady(interstitialPlacementId);
    }

    /// <summary>
    /// An interstitial gives no reward, so its result is not looked at.
    /// </summary>
    public void ShowInterstitial()
    {
        Advertisement.Show(interstitialPlacementId, new ShowOptions());
    }

    private void HandleRewardedResult(ShowResult result)
    {
        if (result == ShowResult.Finished && rewardedEvent != null)
        {
            rewardedEvent();
        }
    }
}
