/*
 * Holds Inspector-assigned references for an extra-gift popup and fills its labels: InitValues
 * writes the gem cost into the price text, and SetRewardValues picks a reward label and sprite for
 * the given gift.
 */
using System;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using DG.Tweening;

[Serializable]
public class ExtraGift_Gui
{
    [Header("Panels")]
    public GameObject thisPanel;
    public GameObject extraGiftPanel;

    [Header("Canvas Group")]
    public CanvasGroup thisCanvasGroup;

    [Header("Buttons")]
    public Button watchAds_Btn;
    public Button gems_Btn;
    public Button background_Btn;
    public Button back_Btn;

    [Header("Images")]
    public Image reward_Img;

    [Header("Texts")]
    public Text reward_Txt;
    public Text price_Txt;

    [Header("Values")]
    public Sprite earningsBoost;
    public Sprite PremiumBox;
    public int costGems;

    public void InitValues()
    {
        price_Txt.text = costGems + string.Empty;
    }

    /// <summary>
    /// Only the EarningsBoost and PremiumBox cases change anything; any other ExtraGift value
    /// leaves the previous text and sprite in place.
    /// </summary>
    public void SetRewardValues(ExtraGift tempGift)
    {
        if(tempGift == ExtraGift.EarningsBoost)
        {
            reward_Txt.text = "Earnings x5";
            reward_Img.sprite = earningsBoost;
        }
        else if(tempGift == ExtraGift.PremiumBox)
        {
            reward_Txt.text = "Premium Box x4";
            reward_Img.sprite = PremiumBox;
        }
    }
}
