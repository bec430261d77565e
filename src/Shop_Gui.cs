/*
 * Manages the shop canvas and its boost rows. Each BoostValuesComponents row stands for one level
 * of a speed or cost-reduction boost, binds to the PlayerPrefs_Saves methods for that boost type,
 * and compares its own level with the saved level to show it as bought, buyable or locked.
 * Shop_Gui sets up rows, refreshes them all after a purchase, and toggles the canvas and default
 * items. Buying a row spends gold, saves the new level and has Game_Manager re-apply boosts and
 * refresh its panels.
 */
using System;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using DG.Tweening;

[Serializable]
public class Shop_Gui
{
    [Header("Canvas")]
    public Canvas thisCanvas;
    public GraphicRaycaster thisGraphicRaycaster;

    [Header("Canvas Groups")]
    public CanvasGroup thisCanvasGroup;

    [Header("Panels")]
    public GameObject shopPanel;
    public GameObject machinesPanel;
    public GameObject otherPanel;

    [Header("Quests GOs")]
    public BoostValuesComponents[] BoostsValuesComponents;

    [Header("Shop Default Items")]
    public GameObject[] defaultItems;

    [Header("Shop Machines Items")]
    public RectTransform machinesContent;
    public RectTransform machinePanel_Row1;
    public RectTransform machinePanel_Row2;

    [Header("Buttons")]
    public Button machines_Btn;
    public Button other_Btn;
    public Button background_Btn;
    public Button back_Btn;

    [Header("Values")]
    public Sprite buttonOn;
    public Sprite buttonOff;
    public int rewardSocialMedia;

    /// <summary>
    /// Disabling the raycaster with the canvas stops a hidden shop from receiving UI clicks.
    /// </summary>
    public void SetCanvas(bool state)
    {
        thisCanvas.enabled = state;
        thisGraphicRaycaster.enabled = state;
    }

    public void CloseDefault_Items()
    {
        foreach (var tempItem in defaultItems)
        {
            tempItem.SetActive(false);
        }
    }

    /// <summary>
    /// InitComponents must run first: InitValues writes to the texts and button it assigns.
    /// </summary>
    public void InitBoostsValuesComponents()
    {
        int tempArrayLenght = BoostsValuesComponents.Length;

        for (int i = 0; i < tempArrayLenght; i++)
        {
            BoostsValuesComponents[i].InitComponents();
            BoostsValuesComponents[i].InitValues();
        }
    }

    /// <summary>
    /// Each row reloads the saved level, so one purchase can unlock the next row of the same boost
    /// type.
    /// </summary>
    public void RefreshBoostsValues()
    {
        int tempArrayLength = BoostsValuesComponents.Length;

        for (int i = 0; i < tempArrayLength; i++)
        {
            BoostsValuesComponents[i].RefreshValues();
        }
    }

    /// <summary>
    /// Eight IDs share two saved values: the four speed rows read and write one speed level and the
    /// four cost rows one cost-reduction level, so buying level 2 marks levels 1 and 2 done and
    /// unlocks level 3.
    /// </summary>
    [Serializable]
    public class BoostValuesComponents
    {
        public delegate void SaveBoostDelegate(int tempLevel);
        public delegate int LoadBoostDelegate();
        public delegate float GetBoostValuesDelegate(int tempLevel);
        private SaveBoostDelegate SaveBoost;
        private LoadBoostDelegate LoadBoost;
        private GetBoostValuesDelegate GetBoostValues;

        [Serializable]
        public enum BoostID
        {
            Speed_Boost_LvL_1,
            Speed_Boost_LvL_2,
            Speed_Boost_LvL_3,
            Speed_Boost_LvL_4,
            Cost_Reduction_Lvl_1,
            Cost_Reduction_Lvl_2,
            Cost_Reduction_Lvl_3,
            Cost_Reduction_Lvl_4,
        }

        private Ui_Manager ui_Manager;
        private Game_Manager game_Manager;
        private Audio_Manager audio_Manager;

        [Header("Components")]
        public GameObject tempGO;
        [HideInInspector] public GameObject boostDoneGO;
        [HideInInspector] public Text bonus_Txt;
        [HideInInspector] public Text info_Txt;
        [HideInInspector] public Text price_Txt;
        [HideInInspector] public Button buy_Btn;
        [HideInInspector] public CanvasGroup buyButton_Group;

        [Header("Values")]
        public double price;
        public BoostID boostID;
        private int currentLevel;
        private int boostLevel;
        private bool boostUnlocked;
        private bool boostDone;

        /// <summary>
        /// Expects a fixed child layout under tempGO: child 0 is the buy button carrying the price
        /// text and canvas group, 2 the bonus text, 3 the info text and 4 the done marker.
        /// </summary>
        public void InitComponents()
        {
            boostDoneGO = tempGO.transform.GetChild(4).gameObject;
            bonus_Txt = tempGO.transform.GetChild(2).GetComponent<Text>();
            info_Txt = tempGO.transform.GetChild(3).GetComponent<Text>();
            price_Txt = tempGO.transform.GetChild(0).GetComponentInChildren<Text>();
            buy_Btn = tempGO.transform.GetChild(0).GetComponent<Button>();
            buyButton_Group = tempGO.transform.GetChild(0).GetComponent<CanvasGroup>();
        }

        public void InitValues()
        {
            ui_Manager = GameObject.FindWithTag("Ui_Manager").GetComponent<Ui_Manager>();
            game_Manager = GameObject.FindWithTag("Game_Manager").GetComponent<Game_Manager>();
            audio_Manager = GameObject.FindWithTag("Audio_Manager").GetComponent<Audio_Manager>();
            // The row's level comes from its ID before the delegates are chosen, since the labels
            // show the boost value at that level.
            int tempBoostLevel = SetBoostLevel();

            if (boostID == BoostID.Speed_Boost_LvL_1 
                || boostID == BoostID.Speed_Boost_LvL_2 
                || boostID == BoostID.Speed_Boost_LvL_3
                || boostID == BoostID.Speed_Boost_LvL_4)
            {
                SaveBoost = PlayerPrefs_Saves.SaveSpeedBoost;
                LoadBoost = PlayerPrefs_Saves.LoadSpeedBoost;
                GetBoostValues = PlayerPrefs_Saves.GetSpeedBoostValues;

                // The value is scaled by 100 and rounded: a return of 0.15 gives the labels +15%
                // and +15% Speed.
                var tempSavedBoost = Mathf.Round(GetBoostValues(tempBoostLevel) * 100);
                bonus_Txt.text = "+" + tempSavedBoost + "%";
                info_Txt.text = "All  Machines" + "\n" + "+" + tempSavedBoost + "%  Speed";
            }
            else if (boostID == BoostID.Cost_Reduction_Lvl_1
                || boostID == BoostID.Cost_Reduction_Lvl_2
                || boostID == BoostID.Cost_Reduction_Lvl_3
                || boostID == BoostID.Cost_Reduction_Lvl_4)
            {
                SaveBoost = PlayerPrefs_Saves.SaveCostReduction;
                LoadBoost = PlayerPrefs_Saves.LoadCostReduction;
                GetBoostValues = PlayerPrefs_Saves.GetCostReductionValues;

                var tempSavedBoost = Mathf.Round(GetBoostValues(tempBoostLevel) * 100);
                bonus_Txt.text = "" + tempSavedBoost + "%";
                info_Txt.text = "All  Machines" + "\n" + tempSavedBoost + "%  off";
            }

            price_Txt.text = CalculationUtility.FormatNumber(price);
            // LoadBoost is set only inside the branches above, and every BoostID value reaches one
            // of them.
            currentLevel = LoadBoost();
            boostLevel = tempBoostLevel;

            // A row is unlocked when it is at most one level above the saved one: saved level 1
            // unlocks levels 1 and 2 but not 3 or 4; it is done once the saved level reaches it.
            boostUnlocked = boostLevel - currentLevel <= 1 ? true : false;
            boostDone = currentLevel >= boostLevel ? true : false;

            // Each InitValues call adds another click listener.
            buy_Btn.onClick.AddListener(() => CheckCanBuy());
            RefreshValues();
        }

        public void RefreshValues()
        {
            currentLevel = LoadBoost();
            boostUnlocked = boostLevel - currentLevel <= 1 ? true : false;
            boostDone = currentLevel >= boostLevel ? true : false;

            SetComponents(boostDone, boostUnlocked);
        }

        /// <summary>
        /// Locked rows only log; unlocked rows buy when gold covers the price, deducting it through
        /// AddGold with a negative amount. PlayerPrefs.Save writes the new level to disk before all
        /// rows refresh and Game_Manager recomputes boosts, the selected machine and its panels.
        /// The click sound plays in every case, even when gold is short.
        /// </summary>
        public void CheckCanBuy()
        {
            if (boostUnlocked)
            {
                if (game_Manager.gold >= price)
                {
                    game_Manager.AddGold(-price);

                    SaveBoost(boostLevel);
                    PlayerPrefs.Save();

                    ui_Manager.shop_Gui.RefreshBoostsValues();

                    game_Manager.SetSpeedBoost(0);
                    game_Manager.SetCostReductionSave(PlayerPrefs_Saves.GetCostReductionValues(PlayerPrefs_Saves.LoadCostReduction()));

                    game_Manager.SetSelectedMachine(PlayerPrefs_Settings.LoadMainMachine());

                    game_Manager.SetMachinesValuesPanel();
                    game_Manager.SetMachinesValuesButton();
                    game_Manager.SetBoostsValuesButton();
                }
            }
            else
            {
                Debug.Log("Buy Previous Boost");
            }

            audio_Manager.MenuClick();
        }

        /// <summary>
        /// Uses the currentLevel cached at the last init or refresh rather than reloading it.
        /// </summary>
        public bool IsUnlocked()
        {
            return boostLevel - currentLevel <= 1 ? true : false;
        }

        /// <summary>
        /// Maps each ID to its level 1 to 4; 0 comes back only for a value outside the eight
        /// listed.
        /// </summary>
        private int SetBoostLevel()
        {
            if (boostID == BoostID.Speed_Boost_LvL_1
                || boostID == BoostID.Cost_Reduction_Lvl_1)
            {
                return 1;
            }
            else if (boostID == BoostID.Speed_Boost_LvL_2
                || boostID == BoostID.Cost_Reduction_Lvl_2)
            {
                return 2;
            }
            else if (boostID == BoostID.Speed_Boost_LvL_3
                || boostID == BoostID.Cost_Reduction_Lvl_3)
            {
                return 3;
            }
            else if (boostID == BoostID.Speed_Boost_LvL_4
                || boostID == BoostID.Cost_Reduction_Lvl_4)
            {
                return 4;
            }

            return 0;
        }

        /// <summary>
        /// Three states: done shows the done marker and hides the buy button; unlocked shows the
        /// gold sprite and formatted price; locked shows the locked sprite with no price.
        /// </summary>
        private void SetComponents(bool tempDone, bool tempUnlocked)
        {
            if (tempDone)
            {
                boostDoneGO.SetActive(true);
                buy_Btn.gameObject.SetActive(false);
                price_Txt.text = string.Empty;
            }
            else
            {
                boostDoneGO.SetActive(false);
                buy_Btn.gameObject.SetActive(true);

                if (tempUnlocked)
                {
                    buy_Btn.image.sprite = game_Manager.buttonGold;
                    price_Txt.text = CalculationUtility.FormatNumber(price);
                }
                else
                {
                    buy_Btn.image.sprite = game_Manager.buttonLocked;
                    price_Txt.text = string.Empty;
                }
            }
        }
    }
}
