/*
 * A MonoBehaviour drives the spin panel. It shows how many ad spins are left out of
 * PlayerPrefs_Saves.spinsCounterStart and disables the ad button when none remain. While the count
 * is below full, a coroutine counts down four hours from the saved spin time, updating a label
 * each second. When the countdown ends, it resets the saved counter and turns the button back on.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections;


[Serializable]
public class Spin_Gui : MonoBehaviour
{

    [Header("Panels")]
    public GameObject thisPanel;
    public GameObject spinPanel;

    [Header("Canvas Group")]
    public CanvasGroup thisCanvasGroup;

    [Header("Buttons")]
    public Button watchAds_Btn;
    public Button gems_Btn;
    public Button background_Btn;
    public Button back_Btn;

    [Header("Texts")]
    public Text infoAd_Txt;
    public Text infoAdTime_Txt;
    public Text price_Txt;

    [Header("Values")]
    public int costGems;

    private readonly WaitForSeconds waitTime = new WaitForSeconds(1);

    public void InitValues()
    {
        int spinsCount = PlayerPrefs_Saves.LoadSpinsCounter();
        price_Txt.text = costGems.ToString();
        infoAd_Txt.text = spinsCount + "/" + PlayerPrefs_Saves.spinsCounterStart;
        infoAdTime_Txt.text = string.Empty;
        watchAds_Btn.interactable = true;
        if (spinsCount == 0)
            watchAds_Btn.interactable = false;
        // Below a full count of spins, the reset countdown starts.
        if(spinsCount < PlayerPrefs_Saves.spinsCounterStart)
            SetSpinsCounter();
    }

    public void SetSpinsCounter()
    {
        // Stopping by name before starting keeps a second call from running two countdowns at
        // once, and stopping by string only works because the coroutine is started by string too.
        StopCoroutine("SetSpinsCounter_CR");
        StartCoroutine("SetSpinsCounter_CR");
    }

    private IEnumerator SetSpinsCounter_CR()
    {
        // Reset is due four hours after the saved spin time; if that moment has already passed,
        // the loop is skipped and the reset happens at once.
        DateTime spinTime = PlayerPrefs_Saves.LoadSpinTime().AddHours(4);
        DateTime currentTime = DateTime.Now;
        TimeSpan difference = spinTime.Subtract(currentTime);

        while (spinTime > currentTime)
        {
            // The remaining span is shown as a time of day built from its ticks, e.g. 1 h 5 min 3
            // s gives "1:05:03".
            if (difference.Ticks > 0)
                infoAdTime_Txt.text = "Reset In : " + new DateTime(difference.Ticks).ToString("H:mm:ss");
            // One cached one-second wait is reused on every pass.
            yield return waitTime;
            currentTime = DateTime.Now;
            difference = spinTime.Subtract(currentTime);
        }

        PlayerPrefs_Saves.ResetSpinsCounter();
        int currentSpins = PlayerPrefs_Saves.LoadSpinsCounter();
        infoAd_Txt.text = currentSpins + "/" + PlayerPrefs_Saves.spinsCounterStart;
        infoAdTime_Txt.text = string.Empty;
        watchAds_Btn.interactable = true;
    }

}
