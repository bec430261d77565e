/*
 * A serializable holder of inspector references for the career screen: its panels, the music and
 * sound toggles, the profile, settings and rename controls, the name input field, and the level,
 * name, production and gold texts. There is no logic. The screen code that uses it reads these
 * fields.
 */
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class Career_Gui
{

    [Header("Canvas")]
    public GameObject thisPanel;
    public GameObject careerPanel;
    public GameObject profilePanel;
    public GameObject settingsPanel;
    public GameObject changeNamePanel;

    [Header("Canvas Group")]
    public CanvasGroup thisCanvasGroup;

    [Header("Toggles")]
    public Toggle music_Toggle;
    public Toggle sound_Toggle;

    [Header("Buttons")]
    public Button profile_Btn;
    public Button settings_Btn;
    public Button editName_Btn;
    public Button confirmName_Btn;
    public Button rate_Btn;
    public Button background_Btn;
    public Button back_Btn;
    public Button background_ChangeName_Btn;
    public Button back_ChangeName_Btn;

    [Header("InputField")]
    public InputField enterName_ITxt;

    [Header("Texts")]
    public Text level_Txt;
    public Text name_Txt;
    public Text production_Txt;
    public Text totalGold_Txt;

    /// <summary>
    /// Each pair is an on and an off sprite for a toggle or a tab button.
    /// </summary>
    [Header("Values")]
    public Sprite toggleOn;
    public Sprite toggleOff;
    public Sprite profileOn;
    public Sprite profileOff;
    public Sprite settingsOn;
    public Sprite settingsOff;

}
