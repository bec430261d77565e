/*
 * One serializable row of the machine shop, holding inspector-set sprites, name and level, plus UI
 * references and the computed price and production. InitializeValues must run before pricing,
 * since it finds Game_Manager and GridController by tag and wires the buy button. Game_Manager
 * then sets buyState and buttonUnlocked and calls SetCostLevel, SetSprites and CanBuy as the
 * player progresses.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MachineValues
{
    #region VARIABLES

    [HideInInspector] public Game_Manager game_Manager;
    [HideInInspector] public GridController gridController;

    // ------------ MACHINE UI GAME OBJECT
    [HideInInspector] public CanvasGroup panel_Group;
    [HideInInspector] public CanvasGroup buyButton_Group;
    [HideInInspector] public Image       panel_Img;
    [HideInInspector] public Image       machine_Img;
    [HideInInspector] public Image       truck_Img;
    [HideInInspector] public Text        name_Txt;
    [HideInInspector] public Text        production_Txt;
    [HideInInspector] public Text        id_Txt;
    [HideInInspector] public Text        buyCost_Txt;
    [HideInInspector] public Image       discount_Img;
    [HideInInspector] public Button      buy_Btn;

    // ------------ VALUES
    [HideInInspector] public bool buttonUnlocked;
    /// <summary>
    /// Chooses the currency in SetCostLevel and CanBuy and is passed to GridController.BuyMachine.
    /// </summary>
    [HideInInspector] public BuyState buyState;
    [HideInInspector] public double production;
    /// <summary>
    /// Price in gold or gems for the current buyState; left unchanged in the Ad state.
    /// </summary>
    [HideInInspector] public double costLevel;

    [Header("Sprites")]
    public Sprite Machine_On_InGame_Sprite;
    public Sprite Machine_On_Sprite;
    public Sprite Machine_Off_Sprite;
    public Sprite Truck_On_Sprite;
    public Sprite Truck_Off_Sprite;

    [Header("Values")]
    public string  name;
    public MachinesLevel machineLevel;
    #endregion


    #region FUNCTIONS
    public void InitializeValues()
    {
        game_Manager = GameObject.FindWithTag("Game_Manager").GetComponent<Game_Manager>();
        gridController = GameObject.FindWithTag("GridController").GetComponent<GridController>();

        // Button listeners
        buy_Btn.onClick.AddListener(() =>
        {
            // buyState and costLevel are read when the button is clicked, not when the listener is
            // added, so later changes by Game_Manager apply.
            gridController.BuyMachine((int)machineLevel, buyState, costLevel, true);

            // Save main machine
            if (buyState == BuyState.Gold)
            {
                // Only gold purchases become the main machine that Game_Manager restores in Awake.
                PlayerPrefs_Settings.SaveMainMachine((int)machineLevel);
            }
        });

        #region INIT_VALUES
        // Shows the machine level as its number.
        id_Txt.text = (int)machineLevel + string.Empty;

        SetProduction();
        SetCostLevel();
        #endregion
    }

    public void SetProduction()
    {
        production = CalculationUtility.MachineProductionLevel((int)machineLevel);
        production_Txt.text  = CalculationUtility.FormatNumber(production) + "/s";
    }
    /// <summary>
    /// Gold prices include the cost reduction through CalculateFinalCost, while gem prices do not;
    /// an ad row only clears the price text.
    /// </summary>
    public void SetCostLevel()
    {
        if (buyState == BuyState.Gold)
        {
            costLevel = game_Manager.CalculateFinalCost((int)machineLevel);
            buyCost_Txt.text = CalculationUtility.FormatNumber(costLevel); 
        }
        else if(buyState == BuyState.Gems)
        {
            costLevel = CalculationUtility.MachineCostLevelGems((int)machineLevel);
            buyCost_Txt.text = CalculationUtility.FormatNumber(costLevel);
        }
        else if (buyState == BuyState.Ad)
        {
            buyCost_Txt.text = string.Empty;
        }
    }

    public void SetSprites(bool unlocked)
    {
        if (unlocked)
        {
            machine_Img.sprite = Machine_On_Sprite;
            truck_Img.sprite = Truck_On_Sprite;
        }
        else
        {
            machine_Img.sprite = Machine_Off_Sprite;
            truck_Img.sprite = Truck_Off_Sprite;
        }
    }

    /// <summary>
    /// Ad rows are always buyable, and a state other than Gold, Gems or Ad gives false; a cost
    /// equal to the balance counts as affordable.
    /// </summary>
    public bool CanBuy(double gems, double gold)
    {
        bool res = false;

        if(buyState == BuyState.Gold)
        {
            res = costLevel <= gold;
        }
        else if(buyState == BuyState.Gems)
        {
            res = costLevel <= gems;
        }
        else if(buyState == BuyState.Ad)
        {
            return true;
        }

        return res;
    }
    #endregion

    #region DE_BUG_ONLY
    public void PrintInitValues()
    {
    }
    #endregion
}
