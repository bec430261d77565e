/*
 * Holds Inspector-assigned references for an offline-earnings popup; InitValues writes priceGems
 * into the first Text found under the gems button.
 */
using System;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using DG.Tweening;

[Serializable]
public class OfflineEarnings_Gui
{
    [Header("Panels")]
    public GameObject thisPanel;
    public GameObject offlineEarningsPanel;

    [Header("Canvas Groups")]
    public CanvasGroup thisCanvasGroup;

    [Header("Buttons")]
    public Button watchAds_Btn;
    public Button gems_Btn;
    public Button background_Btn;
    public Button back_Btn;

    [Header("Texts")]
    public Text earnings_Txt;

    [Header("Values")]
    public int priceGems;

    /// <summary>
    /// The gems button needs a Text in its hierarchy, or the lookup yields null and this throws.
    /// </summary>
    public void InitValues()
    {
        gems_Btn.GetComponentInChildren<Text>().text = priceGems.ToString();
    }
}
