/*
 * Holds Inspector-assigned references for a consumables display: its panel, canvas groups, a gems
 * button and gold and gems texts.
 */
using System;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using DG.Tweening;

[Serializable]
public class Consumables_Gui
{
    [Header("Panels")]
    public GameObject thisPanel;

    [Header("Canvas Group")]
    public CanvasGroup thisCanvasGroup;
    public CanvasGroup goldGroup;

    [Header("Buttons")]
    public Button gems_Btn;

    [Header("Texts")]
    public Text gold_Txt;
    public Text gems_Txt;
}
