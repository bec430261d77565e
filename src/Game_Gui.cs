/*
 * Holds references to a game screen's panels, canvas group and text labels, plus one integer, with
 * no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Being serializable lets Unity save these fields and edit them in the Inspector when this class
/// is a field of a serialized component.
/// </summary>
[System.Serializable]
public class Game_Gui
{    
    [Header("Panels")]
    public GameObject thisPanel;
    public GameObject boostPanel;
    public GameObject discountPanel;
    public GameObject earningsPanel;
    public GameObject goldenPresentsPanel;

    [Header("Canvas Groups")]
    public CanvasGroup thisCanvasGroup;

    [Header("Texts")]
    public Text gold_Txt;
    public Text production_Txt;
    public Text boost_Txt;
    public Text discount_Txt;
    public Text earnings_Txt;
    public Text goldenPresents_Txt;

    [Header("Values")]
    public int rateScore;
}
