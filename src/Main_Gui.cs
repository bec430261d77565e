/*
 * Holds inspector-assigned references to the main panel, its canvas groups, buttons, images, texts
 * and glow objects, so other code can reach them through one serializable field. DisableGlows
 * hides all six glow objects.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable lets Unity show and save these fields when the class is a field of a component.
/// </summary>
[System.Serializable]
public class Main_Gui
{
    [Header("Panels")]
    public GameObject thisPanel;

    [Header("Canvas Groups")]
    public CanvasGroup thisCanvasGroup;

    public CanvasGroup buyMachineGroup;

    [Header("Buttons")]
    public Button career_Btn;

    public Button boost_Btn;
    public Button buyMachine_Btn;
    public Button shop_Btn;
    public Button timeWarp_Btn;
    public Button quests_Btn;
    public Button spin_Btn;
    public Button leaderBoard_Btn;
    public Button vip_Btn;

    [Header("Images")]
    public Image backgroundInfoFilled_Img;
    public Image buyMachine_Img;

    [Header("Text")]
    public Text buyMachine_Txt;
    public Text name_Txt;
    public Text level_Txt;

    [Header("Glow")]
    public GameObject boost_Glow;
    public GameObject vip_Glow;
    public GameObject quests_Glow;
    public GameObject timeWrap_Glow;
    public GameObject spin_Glow;
    public GameObject leaderboard_Glow;

    /// <summary>
    /// All six glow fields must be assigned in the inspector before this runs, or it throws on the
    /// first missing one.
    /// </summary>
    public void DisableGlows()
    {
        boost_Glow.SetActive(false);
        vip_Glow.SetActive(false);
        quests_Glow.SetActive(false);
        timeWrap_Glow.SetActive(false);
        spin_Glow.SetActive(false);
        leaderboard_Glow.SetActive(false);
    }
}
