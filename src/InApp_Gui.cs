/*
 * Groups the Unity scene references for an in-app purchase screen: its panels, a canvas group, a
 * restore button, six gem-pack buttons, and background and back buttons.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable lets these fields appear in the Inspector when this class is a field of a
/// component.
/// </summary>
[System.Serializable]
public class InApp_Gui
{
    [Header("Panels")]
    public GameObject thisPanel;
    public GameObject inAppPanel;

    [Header("Canvas Group")]
    public CanvasGroup thisCanvasGroup;

    [Header("Buttons")]
    public Button iapRestore_Btn;
    public Button buyGemPack1_Btn;
    public Button buyGemPack2_Btn;
    public Button buyGemPack3_Btn;
    public Button buyGemPack4_Btn;
    public Button buyGemPack5_Btn;
    public Button buyGemPack6_Btn;
    public Button background_Btn;    
    public Button back_Btn;
}
