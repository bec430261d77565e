/*
 * Holds Inspector-assigned references for a tutorial panel: its canvas group, OK button and two
 * arrow objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Lets Unity serialize and show these fields when this class is a field of a component.
/// </summary>
[Serializable]

public class Tutorial_Gui {

  // PANELS
  [Header("Canvas")]
  public GameObject thisPanel;
  [Header("Canvas Group")]
  public CanvasGroup thisCanvasGroup;
  [Header("Buttons")]
  public Button ok_Btn;
  [Header("GameObjects")]
  public GameObject openShopArrow;
  public GameObject quickBuyArrow;

}
