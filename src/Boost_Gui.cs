/*
 * A MonoBehaviour runs a speed-boost countdown, shows the remaining time as minutes:seconds with a
 * fill bar, and lets the player add time with gems or a rewarded ad. Update gathers frame time
 * and, once a full second has built up, takes it off currentSeconds and calls RefreshValues.
 * RefreshValues turns the component off when the time reaches zero, which stops Update, and
 * AddExtraTime turns it back on. InitValues should run before any refresh, because it sets
 * maxSeconds, the divisor for the bar's fill.
 */
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class Boost_Gui : MonoBehaviour
{

    [Header("References")]
    public Ui_Manager ui_Manager;
    public Game_Manager game_Manager;

    [Header("Panels")]
    public GameObject thisPanel;
    public GameObject boostPanel;
    public GameObject clockCenter;

    [Header("Canvas Group")]
    public CanvasGroup thisCanvasGroup;

    [Header("Buttons")]
    public Button watchAds_Btn;
    public Button gems_Btn;
    public Button background_Btn;
    public Button back_Btn;

    [Header("Images")]
    public Image bar_Img;

    [Header("Texts")]
    public Text timeRemaining_Txt;
    public Text timeRemainingOut_Txt;
    public Text extraTitle_Txt;
    public Text price_Txt;

    [Header("Values")]
    public int costGems;
    public float extraSeconds;
    [HideInInspector] public float currentSeconds;
    [HideInInspector] public float maxSeconds;

    private float tempTime;

    private void Update()
    {
        tempTime += Time.deltaTime;
        if (tempTime >= 1)
        {
            // The whole built-up time is subtracted, not exactly one second, so frame overshoot
            // such as 1.02 s is not lost.
            currentSeconds -= tempTime;
            if (currentSeconds <= 0)
                currentSeconds = 0;
            tempTime = 0;
            RefreshValues(false);
        }
    }

    public void InitValues()
    {
        timeRemainingOut_Txt.text = "Speed x2";
        extraTitle_Txt.text = "Add  Exrtra  " + extraSeconds + "  Seconds";
        price_Txt.text = costGems.ToString();
        // The cap is ten purchases' worth, e.g. extraSeconds 30 gives maxSeconds 300.
        maxSeconds = 10 * extraSeconds;
    }

    public void RefreshValues(bool forceRefresh)
    {
        // Example: 125 seconds gives minutes "2" and seconds "05", shown as "2:05".
        string minutes = Mathf.Floor(currentSeconds / 60).ToString("0");
        string seconds = Mathf.Floor(currentSeconds % 60).ToString("00");
        // The panel text and bar change only while the panel is visible or a refresh is forced;
        // the outside label below always changes.
        if (thisPanel.activeInHierarchy || forceRefresh)
        {
            timeRemaining_Txt.text = minutes + ":" + seconds;
            bar_Img.fillAmount = currentSeconds / maxSeconds;
        }
        if(currentSeconds > 0)
            timeRemainingOut_Txt.text = minutes + ":" + seconds;
        else
        {
            timeRemainingOut_Txt.text = "Speed x2";
            this.enabled = false;
        }
    }

    public void ClockCenterAnimation()
    {
        if (thisPanel.activeInHierarchy)
        {
            if(currentSeconds > 0)
            {

            }
        }
    }

    public void CheckCanAddExtraTime(BoostButtonPressed tempBtn)
    {
        // Time is added only if the new total stays under the cap: with max 300 and extra 30, 269
        // is allowed (giving 299) but 270 is refused.
        if(currentSeconds < maxSeconds - extraSeconds)
        {
            if(tempBtn == BoostButtonPressed.WatchAds_Btn)
            {
                // The ad target is recorded before the ad logic runs.
                ui_Manager.Last_AdButton = LastPressed_AdButton.SpeedBoost2X;
                ui_Manager.RewardedVideoAdLogic();
            }
            else if(tempBtn == BoostButtonPressed.Gems_Btn)
            {
                if (game_Manager.gems >= costGems)
                {
                    // A negative amount deducts the price.
                    game_Manager.AddGems(-costGems);
                    AddExtraTime();
                }
                else
                    ui_Manager.OpenInAppInstant();
            }
        }
    }

    public void AddExtraTime()
    {
        // Turning the component back on restarts the Update countdown after it stopped at zero.
        this.enabled = true;
        currentSeconds += extraSeconds;
        RefreshValues(true);
        game_Manager.SetSpeedBoost2X();
        // The game manager gets the new remaining total, not just the added seconds.
        game_Manager.ResetSpeedBoost2X(currentSeconds);
        ui_Manager.OpenRewardGui(RewardGuiType.Speed_Boost, string.Empty, null);
    }

}
