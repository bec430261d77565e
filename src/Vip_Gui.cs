using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Lets Unity serialize these fields when this plain class is embedded. Holds the membership panel
/// and the backgrounds that the membership swaps.
/// </summary>
[Serializable]
public class Vip_Gui
{
    [Header("Panels")]
    public GameObject thisPanel;

    [Header("Canvas Group")]
    public CanvasGroup thisCanvasGroup;

    [Header("Buttons")]
    public Button subscription_Btn;
    public Button privacyPolicy_Btn;
    public Button termsOfUse_Btn;
    public Button close_Btn;

    [Header("Texts")]
    public Text subscriptionButton_Text;
    public Text subscriptionInfo_Text;

    [Header("Sprite Renderers")]
    public SpriteRenderer bg_SpriteRenderer;
    public SpriteRenderer mines_SpriteRenderer;

    [Header("Sprites")]
    public Sprite vipBG_Sprite;
    public Sprite originalBG_Sprite;
    public Sprite vipMines_Sprite;
    public Sprite originalMines_Sprite;
    public Sprite vipParking_Sprite;
    public Sprite originalParking_Sprite;

    /// <summary>
    /// Stops the subscription button's pulse and puts the button back at its normal size, so the
    /// pulse starts again from the beginning.
    /// </summary>
    public void ResetAnimations()
    {
        subscription_Btn.transform.DOKill();
        subscription_Btn.transform.localScale = Vector3.one;
    }
}
