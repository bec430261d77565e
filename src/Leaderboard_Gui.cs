/*
 * Holds the leaderboard canvas, its row templates, buttons and medal sprites. SetCanvas shows or
 * hides the screen, and CloseDefault_Items hides the placeholder rows. LeaderboardPanelValues
 * groups the parts of one leaderboard row.
 */
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class Leaderboard_Gui
{

    [Header("Canvas")]
    public Canvas thisCanvas;
    public GraphicRaycaster thisGraphicRaycaster;

    [Header("Canvas Group")]
    public CanvasGroup thisCanvasGroup;

    [Header("Panels")]
    public GameObject leaderboardPanel;

    [Header("Leaderboard Default Items")]
    public GameObject[] defaultItems;

    [Header("Leaderboard Items")]
    public RectTransform leaderboardContent;
    public RectTransform leaderboard_Row1;
    public RectTransform leaderboard_Row2;
    public RectTransform leaderboard_Player;
    public RectTransform leaderboard_Glow;

    [Header("Buttons")]
    public Button background_Btn;
    public Button back_Btn;

    [Header("Texts")]
    public Text info_Txt;

    [Header("Values")]
    public Sprite leaderboardGold;
    public Sprite leaderboardSilver;
    public Sprite leaderboardBronze;
    public Sprite leaderboardOther;
    public Sprite leaderboardPlayer;

    public void SetCanvas(bool state)
    {
        // The canvas and its raycaster are switched together, so a hidden leaderboard neither
        // draws nor takes clicks, and its GameObject stays active.
        thisCanvas.enabled = state;
        thisGraphicRaycaster.enabled = state;
    }

    public void CloseDefault_Items()
    {
        // An empty array does nothing here; a null element throws.
        foreach (GameObject obj in defaultItems)
            obj.SetActive(false);
    }

}

public class LeaderboardPanelValues
{
    public RectTransform panel_Rect;
    public Image panel_Img;
    public Image player_Img;
    public Text number_Txt;
    public Text name_Txt;
    public Text gold_Txt;
}
