/*
 * Central game state holder: it loads the player's gold, gems, level, experience, highest machine
 * and boost levels from PlayerPrefs_Saves in Awake and pushes them to Ui_Manager. It then keeps
 * them in public fields that other components read and change through its methods. Gold and gem
 * changes go through AddGold and AddGems, which refresh the machine and boost shop buttons so
 * their enabled state follows what the player can afford. The machine shop rows in MachinesValues
 * are rebuilt from highestMachine: lower rows cost gold, two rows near the top cost gems and one
 * row can be taken for an ad, and SetHighestMachine keeps the ad row across rebuilds. Timed boosts
 * run as coroutines that clear their multipliers and ask GridController to recompute gold per
 * second, while pause, resume and quit save gold and a quit time so offline earnings, capped at
 * four hours, can be credited.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game_Manager : MonoBehaviour
{
    #region VARIABLES

    /// <summary>
    /// At or above this value of highestMachine, two rows are sold for gems and one for an ad; with
    /// 8, the ad row index is 8 - 6 = 2.
    /// </summary>
    [HideInInspector] public int highestMachineIndex = 8;

    // ----------- REFERENCES
    [Header("References")]
    public Ui_Manager ui_Manager;
    public GridController gridController;
    public TruckController truckController;
    public Audio_Manager audio_Manager;
    public MergeAnimation mergeAnimation;
    public Particles_Manager particles_Manager;
    public Facebook_Manager facebook_Manager;

    // ----------- AUX VALUES
    [Header("Parking Slots")]
    public int parkingSlots;

    // ----------- MACHINES
    [Header("Machines")]
    public MachineValues[] MachinesValues;

    // ----------- VALUES
    [Header("Values")]
    public Sprite panelLocked;
    public Sprite panelUnLocked;

    /// <summary>
    /// Buy button faces, one per BuyState plus the locked face; SetMachinesValuesPanel and the ad
    /// helpers swap between them.
    /// </summary>
    public Sprite buttonLocked;
    public Sprite buttonGold;
    public Sprite buttonGem;
    public Sprite buttonAd;

    // ----------- DISCOUNT VALUES
    [Header("Discount Values")]
    public Sprite discount_10;
    public Sprite discount_25;
    public Sprite discount_45;
    public Sprite discount_70;

    // ------------ MAIN

    [HideInInspector] public int selectedMachine;
    /// <summary>
    /// Price of selectedMachine after cost reduction, set by SetSelectedMachine and shown on the
    /// main buy button.
    /// </summary>
    [HideInInspector] public double selectedCost;

    /// <summary>
    /// Number of open machine rows: rows with an index below it are open. It only grows, through
    /// SetHighestMachine, which also saves it.
    /// </summary>
    [HideInInspector] public int highestMachine;

    [HideInInspector] public int playerLevel;
    [HideInInspector] public double playerExp;

    [HideInInspector] public int gems;
    [HideInInspector] public double gold;

    [HideInInspector] public double goldProduction;
    [HideInInspector] public double goldProductionOffline;

    /// <summary>
    /// Permanent speed boost read from the saved upgrade level; SetSpeedBoost rebuilds it from the
    /// save plus an extra amount.
    /// </summary>
    [HideInInspector] public float speedBoostSave;
    /// <summary>
    /// Zero or a negative fraction that CalculateFinalCost adds to 1, so -0.25 makes prices 75% of
    /// their base.
    /// </summary>
    [HideInInspector] public float costReductionSave;

    /// <summary>
    /// Timed boost amounts, 0 when inactive; after each change UpdateGoldPerSec or UpdateSpeedBoost
    /// is called so the new value takes effect.
    /// </summary>
    [HideInInspector] public float earningsBoost5X;
    [HideInInspector] public float speedBoost2X;
    [HideInInspector] public float offlineEarningsBoost;

    IEnumerator resetEarningsBoostCR;
    IEnumerator resetSpeedBoostCR;

    /// <summary>
    /// Set when the app pauses, so offline earnings are credited only on a resume that follows a
    /// pause in this session.
    /// </summary>
    bool wasPaused;

    /// <summary>
    /// Press counter for the Up-arrow gold grant in Update.
    /// </summary>
    private int cnt;
    #endregion

    /// <summary>
    /// Saved state is loaded first because the UI calls below read these fields, and
    /// costReductionSave must be set before SetSelectedMachine, since CalculateFinalCost uses it.
    /// </summary>
    void Awake()
    {
        // ---------- LOAD SAVES VALUES
        highestMachine  = PlayerPrefs_Saves.LoadHighestMachine();
        playerLevel     = PlayerPrefs_Saves.LoadPlayerLevel();
        playerExp       = PlayerPrefs_Saves.LoadPlayerExp();
        gems            = PlayerPrefs_Saves.LoadGems();
        gold            = PlayerPrefs_Saves.LoadGold();

        speedBoostSave = PlayerPrefs_Saves.GetSpeedBoostValues(PlayerPrefs_Saves.LoadSpeedBoost());
        costReductionSave = PlayerPrefs_Saves.GetCostReductionValues(PlayerPrefs_Saves.LoadCostReduction());

        // ---------- SET INIT VALUES
        mergeAnimation.LockEverything(highestMachine);
        // Old and new value are both the current gold, as AddGold passes the previous and the new
        // amount in this array.
        ui_Manager.SetGoldText(new double[] { gold, gold });
        ui_Manager.SetConsumablesGoldText(gold);
        ui_Manager.SetConsumablesGemsText(gems);
        ui_Manager.SetBoostPanel(speedBoostSave);
        ui_Manager.SetDiscountPanel(costReductionSave);
        // -1 is the same value EarningsBoost5X_CR passes when a boost ends, so the panel starts in
        // its finished state.
        ui_Manager.SetEarningsPanel(-1);
        ui_Manager.SetGoldenPresentsPanel(PlayerPrefs_Saves.LoadGoldenPresents());
        ui_Manager.SetBackgroundInfoFilledImage(playerExp, playerLevel);
        ui_Manager.SetLevelText(playerLevel);

        // Restores the machine last bought with gold, saved by the MachineValues buy button, as
        // the main buy option.
        SetSelectedMachine(PlayerPrefs_Settings.LoadMainMachine());

        gridController.UpdateGoldPerSec();
    }
    /// <summary>
    /// Runs after every Awake, so the loaded gold, gems and cost reduction are in place before the
    /// shop rows and buttons are built.
    /// </summary>
    private void Start()
    {
        SetMachinesValuesPanel();
        SetMachinesValuesButton();
        SetBoostsValuesButton();
    
        ui_Manager.quests_Gui.CanClaimQuests();
}

    #region APPLICATION
    /// <summary>
    /// Gold is written only here and on pause, since AddGold keeps it in memory; the quit time is
    /// what CalculateOfflineEarnings measures from.
    /// </summary>
    private void OnApplicationQuit()
    {
        PlayerPrefs_Saves.SaveGoldenPresents(gridController.goldenPresents);
        PlayerPrefs_Saves.SaveQuitTime(System.DateTime.Now);
        PlayerPrefs_Saves.SaveGold(gold);
        PlayerPrefs.Save();
    }
    private void OnApplicationPause(bool pause)
    {
        // Going to the background marks the pause and saves gold plus the current time, which
        // starts the offline interval.
        if (pause)
        {
            wasPaused = true;

            PlayerPrefs_Saves.SaveQuitTime(System.DateTime.Now);
            PlayerPrefs_Saves.SaveGold(gold);
            PlayerPrefs.Save();
        }
        else if (wasPaused)
        {
            // On resume, gold for the time away is added and PlayerPrefs is flushed; the new gold
            // total itself is saved on the next pause or quit.
            wasPaused = false;
            AddGold(CalculateOfflineEarnings());
            PlayerPrefs.Save();
        }
    }
    #endregion

    #region TESTING
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Each Up-arrow press adds 1E+27 times the press count: 1E+27, then 2E+27, then 3E+27.
            AddGold(1E+27 * (++cnt));
        }
    }
    #endregion

    #region LEVEL & EXP
    /// <summary>
    /// Adds exp and gains at most one level per call: with a level cost of 100, exp 90 plus 30
    /// gives 120, so the level rises and 20 carries over, while exp beyond a second cost waits for
    /// the next call.
    /// </summary>
    public void IncreaseExp(double exp)
    {
        playerExp += exp;

        double tempCostLevel = CalculationUtility.PlayerCostLevel(playerLevel);

        if(tempCostLevel <= playerExp)
        {
            playerExp -= tempCostLevel;
            PlayerLevelUp();
            // Called after PlayerLevelUp, so playerLevel already holds the new level when the
            // parking slots are set.
            gridController.SetParkingSlots();
        }

        PlayerPrefs_Saves.SavePlayerExp(playerExp);
        PlayerPrefs.Save();

        ui_Manager.SetBackgroundInfoFilledImage(playerExp, playerLevel);
        ui_Manager.SetLevelText(playerLevel);
    }
    public void PlayerLevelUp()
    {
        playerLevel++;
        // SavePlayerLevel adds its argument to the saved level, so 1 is given for one level up.
        PlayerPrefs_Saves.SavePlayerLevel(1);
        PlayerPrefs.Save();

        audio_Manager.LevelUp();

        ui_Manager.OpenLevelUp(playerLevel);
    }
    #endregion

    #region BOOST

    #region SPEED BOOST
    /// <summary>
    /// Turns the timed 2x speed on and refreshes truck speed and gold rate at once;
    /// ResetSpeedBoost2X decides when it ends.
    /// </summary>
    public void SetSpeedBoost2X()
    {
        speedBoost2X = 1;
        truckController.UpdateSpeedBoost();
        gridController.UpdateGoldPerSec();
    }
    /// <summary>
    /// Stopping the previous coroutine makes a new call restart the countdown: calling with 60 s
    /// while 10 s remain ends the boost 60 s from now, not after 10.
    /// </summary>
    public void ResetSpeedBoost2X(float seconds)
    {
        if(resetSpeedBoostCR != null)
        {
            StopCoroutine(resetSpeedBoostCR);
        }

        resetSpeedBoostCR = ResetSpeedBoost2X_CR(seconds);
        StartCoroutine(resetSpeedBoostCR); 
    }
    /// <summary>
    /// After the delay, speedBoost2X goes back to 0 and the same two consumers as in
    /// SetSpeedBoost2X are refreshed.
    /// </summary>
    public IEnumerator ResetSpeedBoost2X_CR(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        speedBoost2X = 0;
        truckController.UpdateSpeedBoost();
        gridController.UpdateGoldPerSec();
    }
    public void SetSpeedBoost(float extraBoost)
    {
        // Rebuilt from the saved upgrade level each time rather than added to the current value,
        // so two calls with the same extraBoost give the same result.
        speedBoostSave = PlayerPrefs_Saves.GetSpeedBoostValues(PlayerPrefs_Saves.LoadSpeedBoost()) + extraBoost;
        truckController.UpdateSpeedBoost();
        gridController.UpdateGoldPerSec();

        ui_Manager.SetBoostPanel(speedBoostSave);
    }
    #endregion

    #region COST REDUCTION
    /// <summary>
    /// Only the field and the discount panel change here; prices follow when SetCostLevel or
    /// CalculateFinalCost next runs.
    /// </summary>
    public void SetCostReductionSave(float tempReduction)
    {
        costReductionSave = tempReduction;
        ui_Manager.SetDiscountPanel(costReductionSave);
    }
    #endregion

    #region 5_X_EARNINGS
    /// <summary>
    /// 4 is stored for a 5x boost, because production is multiplied by 1 + earningsBoost5X. Time
    /// adds to whatever remains, and only one countdown coroutine runs.
    /// </summary>
    public void SetEarningsBoost5X(int seconds)
    {
        earningsBoost5X = 4;
        gridController.UpdateGoldPerSec();

        // Time is added to what remains, so two 30 s grants in a row give 60 s.
        earningBoost5XRemainingTime += seconds;

        // A running countdown already reads earningBoost5XRemainingTime and picks up the added
        // time; a second coroutine would count the same seconds down twice as fast.
        if (!runningEarningBoost5XCR)
        {
            // Started by name, so the string must match the coroutine method.
            StartCoroutine("EarningsBoost5X_CR");
        }

        particles_Manager.PlayGoldRainParticle();
    }

    /// <summary>
    /// Seconds left on the 5x boost; a finished countdown leaves it at -1.
    /// </summary>
    private int earningBoost5XRemainingTime;
    /// <summary>
    /// Guard so only one EarningsBoost5X_CR runs at a time.
    /// </summary>
    private bool runningEarningBoost5XCR;

    IEnumerator EarningsBoost5X_CR()
    {
        runningEarningBoost5XCR = true;

        // Counts down once a second and shows each value down to 0; with 3 seconds the panel shows
        // 3, 2, 1, 0, then -1 after the loop, about 4 s in all.
        while (earningBoost5XRemainingTime >= 0)
        {
            ui_Manager.SetEarningsPanel(earningBoost5XRemainingTime);
            yield return new WaitForSeconds(1);
            earningBoost5XRemainingTime--;
        }

        ui_Manager.SetEarningsPanel(earningBoost5XRemainingTime);

        // The boost is cleared and gold per second recomputed before the gold rain fades out.
        earningsBoost5X = 0;
        gridController.UpdateGoldPerSec();

        particles_Manager.StopGoldRainParticle();

        // Cleared last, so a later SetEarningsBoost5X starts a fresh countdown.
        runningEarningBoost5XCR = false;
    }
    #endregion

    #region OFFLINE_EARNINGS
    /// <summary>
    /// Stores the offline boost and asks GridController to recompute gold per second.
    /// </summary>
    public void SetOfflineEarningsBoost(float offlineEarningsBoost)
    {
        this.offlineEarningsBoost = offlineEarningsBoost;
        gridController.UpdateGoldPerSec();
    }
    #endregion

    #endregion

    #region OFFLINE_EARNINGS
    /// <summary>
    /// Seconds since the saved quit time, clamped between 0 and 14400 (4 hours): a clock set back
    /// gives 0, and five hours away gives 14400.
    /// </summary>
    public double CalculateOfflineEarnings()
    {
        double _MAX_OFFLINE_TIME = 14400f;
        System.DateTime lastQuitTime = PlayerPrefs_Saves.LoadQuitTime();
        double totalTimeElapsed = (System.DateTime.Now - lastQuitTime).TotalSeconds;

        if (totalTimeElapsed < 0)
        {
            totalTimeElapsed = 0;
        }
        else if (totalTimeElapsed > _MAX_OFFLINE_TIME)
        {
            totalTimeElapsed = _MAX_OFFLINE_TIME;
        }

        double offlineProduction = CalculateOfflineProduction(totalTimeElapsed);
        return offlineProduction;
    }
    public double CalculateOfflineProduction(double sec)
    {
        // Gold per second is recomputed first, then goldProductionOffline is multiplied by the
        // seconds: 2 per second for 3600 s gives 7200.
        gridController.UpdateGoldPerSec();

        double production = goldProductionOffline * sec;
        return production;
    }
    #endregion

    #region GOLD & GEMS

    #region GEMS
    /// <summary>
    /// The amount is cast to int, so 2.9 becomes 2; gems are read back from the save so the field
    /// matches what was stored, and gem-priced buttons are refreshed.
    /// </summary>
    public void AddGems(double tempGems)
    {
        PlayerPrefs_Saves.SaveGems((int)tempGems);
        PlayerPrefs.Save();
        gems = PlayerPrefs_Saves.LoadGems();

        ui_Manager.SetConsumablesGemsText(gems);
        SetMachinesValuesButton();
    }
    #endregion

    #region GOLD

    /// <summary>
    /// Negative amounts spend gold. Machine and boost buttons are refreshed because affordability
    /// changes, and the gold text gets the old and new totals; gold is not saved here.
    /// </summary>
    public void AddGold(double tempGold)
    {
        double prevGold = gold;
        gold += tempGold;

        SetMachinesValuesButton();
        SetBoostsValuesButton();

        ui_Manager.SetGoldText(new double[] { prevGold, gold });
        ui_Manager.SetConsumablesGoldText(gold);
        ui_Manager.CanBuyMachine();

        // Spending is tallied as a positive amount: AddGold(-500) passes 500 to SaveTotalGold.
        if(tempGold < 0)
        {
            PlayerPrefs_Saves.SaveTotalGold(-tempGold);
        }
    }
    #endregion

    #endregion

    #region MACHINES

    /// <summary>
    /// Only a higher machine changes anything; equal or lower values are ignored.
    /// </summary>
    public void SetHighestMachine(int tempMachine)
    {
        if(tempMachine > highestMachine)
        {
            // Check whether watch ad button is activated to set on or off
            bool check = ResetMachineForWatchAd();

            // ResetMachineForWatchAd ran above on the old value, because the ad row index
            // highestMachine - 6 moves with it: going from 9 to 10 frees row 3, and row 4 becomes
            // the new ad row.
            highestMachine = tempMachine;
            SetMachinesValuesPanel();
            SetMachinesValuesButton();

            // Check whether watch ad button is activated to set on or off
            if (check)
            {
                CheckGetMachineForWatchAd();
            }

            PlayerPrefs_Saves.SaveHighestMachine(highestMachine);
            PlayerPrefs.Save();
        } 
    }

    /// <summary>
    /// Rebuilds every shop row from highestMachine. With 10, rows 0 to 9 are open, rows 0 to 5 get
    /// gold buttons (index below 10 - 4), rows 6 and 7 are then switched to gems, and rows 8 and 9
    /// keep locked buttons.
    /// </summary>
    public void SetMachinesValuesPanel()
    {
        int size = MachinesValues.Length;

        // -------------------------   MACHINES
        for (int i = 0; i < size; ++i)
        {
            MachinesValues[i].PrintInitValues();

            if (i < highestMachine)
            {
                MachinesValues[i].panel_Group.interactable = true;
                MachinesValues[i].panel_Img.sprite         = panelUnLocked;
                MachinesValues[i].buttonUnlocked           = (i < (highestMachine - 4));
                // Every open row is reset to gold here, which clears any ad state;
                // SetHighestMachine restores it afterward.
                MachinesValues[i].buyState                 = BuyState.Gold;

                // Row 0 always has a buy button, even when highestMachine - 4 is 0 or less.
                if (i == 0) MachinesValues[i].buttonUnlocked = true;

                MachinesValues[i].name_Txt.text            = MachinesValues[i].name + string.Empty;
                MachinesValues[i].SetProduction();

                MachinesValues[i].SetSprites(true);
            }
            else
            {
                MachinesValues[i].panel_Group.interactable = false;
                MachinesValues[i].panel_Img.sprite         = panelLocked;
                MachinesValues[i].buttonUnlocked           = false;
                MachinesValues[i].name_Txt.text            = "??????????????";
                MachinesValues[i].production_Txt.text      = "??????????????"; 

                MachinesValues[i].SetSprites(false);
            }

            // Button face, price and discount badge follow buttonUnlocked as the branch above just
            // set it.
            bool isMachineUnlocked = MachinesValues[i].buttonUnlocked;
            if (isMachineUnlocked)
            {
                MachinesValues[i].buy_Btn.image.sprite = buttonGold;
                MachinesValues[i].buy_Btn.interactable = true;
                MachinesValues[i].SetCostLevel();
            }
            else
            {
                MachinesValues[i].buy_Btn.image.sprite = buttonLocked;
                MachinesValues[i].buy_Btn.interactable = false;
                MachinesValues[i].buyCost_Txt.text = string.Empty;
            }

            SetDiscountImage(i, isMachineUnlocked);
        }

        // Gem rows are set after the loop so they override the gold or locked state it gave rows
        // highestMachine - 3 and highestMachine - 4.
        if (highestMachine >= highestMachineIndex)
        {
            int gemsMachineIndex = highestMachine - 3;
            int lowerGemsMachineIndex = highestMachine - 4;

            MachinesValues[gemsMachineIndex].buyState = BuyState.Gems;
            MachinesValues[gemsMachineIndex].buy_Btn.image.sprite = buttonGem;
            MachinesValues[gemsMachineIndex].buttonUnlocked = true;
            MachinesValues[gemsMachineIndex].buy_Btn.interactable = true;
            MachinesValues[gemsMachineIndex].SetCostLevel();

            MachinesValues[lowerGemsMachineIndex].buyState = BuyState.Gems;
            MachinesValues[lowerGemsMachineIndex].buy_Btn.image.sprite = buttonGem;
            MachinesValues[lowerGemsMachineIndex].buttonUnlocked = true;
            MachinesValues[lowerGemsMachineIndex].buy_Btn.interactable = true;
            MachinesValues[lowerGemsMachineIndex].SetCostLevel();

        }
    }
    /// <summary>
    /// Only unlocked rows are touched, and only when affordability differs from the button's
    /// current interactable state; unaffordable buttons are dimmed to half alpha.
    /// </summary>
    public void SetMachinesValuesButton()
    {
        int size = MachinesValues.Length;

        for (int i = 0; i < size; ++i)
        {
            bool isUnlocked = MachinesValues[i].buttonUnlocked;
            bool canBuy = MachinesValues[i].CanBuy(gems, gold);
            bool buttonState = MachinesValues[i].buy_Btn.interactable;

            if (isUnlocked)
            {
                if(canBuy && !buttonState)
                {
                    MachinesValues[i].buyButton_Group.alpha = 1;
                    MachinesValues[i].buy_Btn.interactable = true;
                }
                else if(!canBuy && buttonState)
                {
                    MachinesValues[i].buyButton_Group.alpha = 0.5f;
                    MachinesValues[i].buy_Btn.interactable = false;
                }
            }
        }

      
    }
    
    /// <summary>
    /// A boost whose IsUnlocked is false is always shown enabled; the others follow affordability,
    /// here with price strictly below gold, while machines allow a cost equal to gold.
    /// </summary>
    public void SetBoostsValuesButton()
    {
        int BoostSize = ui_Manager.shop_Gui.BoostsValuesComponents.Length;

        for (int i = 0; i < BoostSize; ++i)
        {
            bool canBuy = ui_Manager.shop_Gui.BoostsValuesComponents[i].price < gold;
            bool isUnlocked = ui_Manager.shop_Gui.BoostsValuesComponents[i].IsUnlocked();
            bool buttonState = ui_Manager.shop_Gui.BoostsValuesComponents[i].buy_Btn.interactable;

            if (!isUnlocked)
            {
                ui_Manager.shop_Gui.BoostsValuesComponents[i].buyButton_Group.alpha = 1;
                ui_Manager.shop_Gui.BoostsValuesComponents[i].buy_Btn.interactable = true;
            }
            else
            {
                if (canBuy && !buttonState)
                {
                    ui_Manager.shop_Gui.BoostsValuesComponents[i].buyButton_Group.alpha = 1;
                    ui_Manager.shop_Gui.BoostsValuesComponents[i].buy_Btn.interactable = true;
                }
                else if (!canBuy && buttonState)
                {
                    ui_Manager.shop_Gui.BoostsValuesComponents[i].buyButton_Group.alpha = 0.5f;
                    ui_Manager.shop_Gui.BoostsValuesComponents[i].buy_Btn.interactable = false;
                }
            }
        }


    }
    #region FUNCTIONS

    /// <summary>
    /// The badge is hidden first and shown again only for an unlocked gold row while
    /// costReductionSave is negative. A sprite is picked only for the exact values -0.1, -0.25,
    /// -0.45 and -0.7, so -0.25 picks discount_25.
    /// </summary>
    private void SetDiscountImage(int machineIndex, bool state)
    {
        MachinesValues[machineIndex].discount_Img.gameObject.SetActive(false);

        if (state)
        {
            Sprite img = null;
            if (costReductionSave == 0)
            {
                img = null;
            }
            else if (costReductionSave == -0.1f)
            {
                img = discount_10;
            }
            else if (costReductionSave == -0.25f)
            {
                img = discount_25;
            }
            else if (costReductionSave == -0.45f)
            {
                img = discount_45;
            }
            else if (costReductionSave == -0.7f)
            {
                img = discount_70;
            }

            if (costReductionSave < 0 && MachinesValues[machineIndex].buyState == BuyState.Gold)
            {
                MachinesValues[machineIndex].discount_Img.gameObject.SetActive(true);
            }

            MachinesValues[machineIndex].discount_Img.sprite = img;
        }
    }

    /// <summary>
    /// From highestMachineIndex on, row highestMachine - 6 is offered for an ad at full alpha,
    /// since CanBuy is true for Ad, and a child of the shop button is switched on; with
    /// highestMachine 8 this is row 2.
    /// </summary>
    public void CheckGetMachineForWatchAd()
    {
        if(highestMachine >= highestMachineIndex)
        {
            int adMachineIndex = highestMachine - 6;

            MachinesValues[adMachineIndex].buyState = BuyState.Ad;
            MachinesValues[adMachineIndex].buy_Btn.image.sprite = buttonAd;
            MachinesValues[adMachineIndex].buttonUnlocked = true;
            MachinesValues[adMachineIndex].buyButton_Group.alpha = 1;
            MachinesValues[adMachineIndex].buy_Btn.interactable = true;
            MachinesValues[adMachineIndex].SetCostLevel();

            SetDiscountImage(adMachineIndex, true);

            // Set color
            ui_Manager.main_Gui.shop_Btn.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public bool ResetMachineForWatchAd()
    {
        // Undoes CheckGetMachineForWatchAd for the current ad row index, making it a gold row with
        // its button state from CanBuy. It returns true only if that row was in the Ad state,
        // which tells SetHighestMachine to offer a new ad row.
        if (highestMachine >= highestMachineIndex)
        {
            int adMachineIndex = highestMachine - 6;

            // Check whether this machine is ad or not, cause we can merge to another than ad machine and in this function we shouldn't do anything
            if (MachinesValues[adMachineIndex].buyState == BuyState.Ad)
            {
                MachinesValues[adMachineIndex].buyState = BuyState.Gold;
                MachinesValues[adMachineIndex].buy_Btn.image.sprite = buttonGold;
                MachinesValues[adMachineIndex].SetCostLevel();

                bool canBuy = MachinesValues[adMachineIndex].CanBuy(gems, gold);

                if (canBuy)
                {
                    MachinesValues[adMachineIndex].buyButton_Group.alpha = 1;
                    MachinesValues[adMachineIndex].buy_Btn.interactable = true;
                }
                else
                {
                    MachinesValues[adMachineIndex].buyButton_Group.alpha = 0.5f;
                    MachinesValues[adMachineIndex].buy_Btn.interactable = false;
                }

                SetDiscountImage(adMachineIndex, true);

                // Set color
                ui_Manager.main_Gui.shop_Btn.transform.GetChild(0).gameObject.SetActive(false);

                // Return true: the last ad machine was an ad machine
                return true;
            }
        }

        // Return false: no ad machine was active
        return false;
    }

    #endregion

    #endregion

    #region GRID_CONTROLLER

    /// <summary>
    /// Machine IDs start at 1 while the array starts at 0, so ID 1 uses MachinesValues[0].
    /// </summary>
    public void SetSelectedMachine(int tempMachineID)
    {
        selectedMachine = tempMachineID;
        selectedCost = CalculateFinalCost(tempMachineID);

        Sprite sprite = MachinesValues[tempMachineID - 1].Machine_On_InGame_Sprite;
        ui_Manager.SetBuyMachineImage(sprite);
        ui_Manager.SetBuyMachineText(selectedCost);
        ui_Manager.CanBuyMachine();
    }

    /// <summary>
    /// Recomputes the cost only of the row whose machineLevel, cast to int, equals selectedMachine.
    /// </summary>
    public void UpdateSelectedMachineValues()
    {
        int size = MachinesValues.Length;
        for (int i = 0; i < size; ++i)
        {
            if ((int)MachinesValues[i].machineLevel == selectedMachine)
            {
                MachinesValues[i].SetCostLevel();
            }
        }
    }

    #endregion

    #region QUESTS

    /// <summary>
    /// Each merge adds 1 to the daily merge counter, then the quests panel rechecks what can be
    /// claimed.
    /// </summary>
    public void MergeMachineDailyQuest()
    {
        PlayerPrefs_Quests.Save_Merge_Machines(1);
        ui_Manager.quests_Gui.CanClaimQuests();
    }

    public void WatchAdsDailyQuest()
    {
        PlayerPrefs_Quests.Save_Watch_Ads(1);
        ui_Manager.quests_Gui.CanClaimQuests();
    }

    /// <summary>
    /// Only the five listed machine levels count toward their quests; any other level only triggers
    /// the claim check.
    /// </summary>
    public void MergeMachinesQuest(int tempMachineID)
    {
        MachinesLevel machineEnum = (MachinesLevel)tempMachineID;

        if (machineEnum == MachinesLevel.Machine_4)
        {
            PlayerPrefs_Quests.Save_Get_LvL_4_Machines(1);
        }
        else if(machineEnum == MachinesLevel.Machine_8)
        {
            PlayerPrefs_Quests.Save_Get_LvL_8_Machines(1);
        }
        else if (machineEnum == MachinesLevel.Machine_12)
        {
            PlayerPrefs_Quests.Save_Get_LvL_12_Machines(1);
        }
        else if (machineEnum == MachinesLevel.Machine_17)
        {
            PlayerPrefs_Quests.Save_Get_LvL_17_Machines(1);
        }
        else if (machineEnum == MachinesLevel.Machine_24)
        {
            PlayerPrefs_Quests.Save_Get_LvL_24_Machines(1);
        }

        ui_Manager.quests_Gui.CanClaimQuests();
    }

    #endregion

    #region EXTRA_FUNCTIONS
    /// <summary>
    /// The base cost comes from CalculationUtility for the level and its saved cost value, then is
    /// scaled by 1 + costReductionSave: a base of 1000 with -0.25 gives 750.
    /// </summary>
    public double CalculateFinalCost(int machineLevel)
    {
        return (1 + costReductionSave) * CalculationUtility.MachineCostLevel(machineLevel, PlayerPrefs_Saves.LoadMachineCost(machineLevel));
    }
    #endregion
}
