/*
 * Holds Inspector-assigned references for a time-warp popup with three warp options; InitPrices
 * copies each configured gem price into the label of its matching button.
 */
using System;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using DG.Tweening;

[Serializable]
public class TimeWarp_Gui
{
    [Header("Panels")]
    public GameObject thisPanel;
    public GameObject warpPanel;

    [Header("Canvas Groups")]
    public CanvasGroup thisCanvasGroup;

    [Header("Buttons")]
    public Button warp4Hours_Btn;
    public Button warp1Day_Btn;
    public Button warp2Days_Btn;
    public Button background_Btn;
    public Button back_Btn;

    [Header("Texts")]
    public Text reward4Hours_Txt;
    public Text reward1Day_Txt;
    public Text reward2Days_Txt;

    [Header("Values")]
    public int price4Hours;
    public int price1Day;
    public int price2Days;

    /// <summary>
    /// Prices are written as plain integers with ToString, and each button needs a Text in its
    /// hierarchy or the assignment throws.
    /// </summary>
    public void InitPrices()
    {
        warp4Hours_Btn.GetComponentInChildren<Text>().text = price4Hours.ToString();
        warp1Day_Btn.GetComponentInChildren<Text>().text = price1Day.ToString();
        warp2Days_Btn.GetComponentInChildren<Text>().text = price2Days.ToString();
    }
}
