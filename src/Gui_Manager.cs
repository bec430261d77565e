/*
 * Serializable data classes, each grouping the inspector-assigned references for one interface
 * panel: its root GameObject, a CanvasGroup and, where a panel needs them, buttons, texts, images,
 * transforms, sprites or values. None has behavior of its own. As [Serializable] classes, they
 * appear as nested foldouts when used as fields of a MonoBehaviour, and their Header attributes
 * label each group of fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;
using Spine.Unity;

#region MachineUpgrade_Gui
[Serializable]
public class MachineUpgrade_Gui
{
    [Header("Panels")] public GameObject thisPanel;

    [Header("Canvas Groups")] public CanvasGroup
        thisCanvasGroup,
        earningsCanvasGroup,
        unlocksCanvasGroup;

    [Header("Transforms")] public RectTransform
        nextDrillRect,
        closeButtonRect,
        earningsRect,
        middleEarningsRect;

    [Header("Buttons")] public Button
        background_Btn;

    [Header("Texts")] public Text
        earningText,
        machineTitleText;

    [Header("Images")] public Image nextSpriteImage;


    /// <summary>
    /// Positions rather than scene references, hidden from the inspector, so they are meant to be
    /// filled by code rather than by hand.
    /// </summary>
    [HideInInspector]
    public Vector2
        topEarningPos,
        middleEarningPos;
}
#endregion
#region Alert_Gui
[Serializable]
public class Alert_Gui
{
    [Header("Panels")] public GameObject thisPanel;

    [Header("Canvas Groups")] public CanvasGroup
        thisCanvasGroup;
}
#endregion
#region Reward_Gui
[Serializable]
public class Reward_Gui
{
    [Header("Panels")] public GameObject thisPanel;

    [Header("Canvas Groups")] public CanvasGroup
        thisCanvasGroup;

    [Header("Buttons")] public Button background_Btn;

    [Header("Images")] public Image reward_Image;

    [Header("Texts")] public Text reward_Text;

    /// <summary>
    /// Five sprite assets kept beside reward_Image and reward_Text on the same panel.
    /// </summary>
    [Header("Sprites")] public Sprite 
        Speed_Boost_Sprite,
        Earnings_Boost_Sprite,
        Golden_Box_Sprite,
        Gems_Sprite,
        Gold_Sprite;
}
#endregion
#region Animation_Gui
[Serializable]
public class Animation_Gui
{
    [Header("Panels")] public GameObject thisPanel;

    [Header("Canvas Groups")] public CanvasGroup
        thisCanvasGroup;
}
#endregion
#region Loading_Gui
[Serializable]
public class Loading_Gui
{
    [Header("Panels")] public GameObject thisPanel;

    [Header("Canvas Groups")] public CanvasGroup
        thisCanvasGroup;

    /// <summary>
    /// A plain number set in the inspector; this class itself never reads it.
    /// </summary>
    [Header("Values")]
    public float Loading_Delay;
}
#endregion
