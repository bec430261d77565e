/*
 * Keeps a shared set of parking cells keyed "GridCell_N", lays them out in rows and fills them
 * with machines or presents. Start builds the grid before saved machines are loaded, and only then
 * places saved golden presents, so cell lookups succeed. Pointer input drags a machine and, on
 * release, moves, swaps, merges or trashes it, saving each cell's contents through
 * PlayerPrefs_Saves. Presents that cannot fit wait in adMachinePresent, goldenPresents or
 * givePresent and are placed when a cell frees up. Every change to cell contents ends in
 * UpdateGoldPerSec, which recomputes production. GridCell wraps one cell's GameObject, its
 * children and its contents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class GridController : MonoBehaviour
{
    /// <summary>
    /// Static, so one dictionary is shared by every GridController instance and outlives any one of
    /// them. Keys equal each cell GameObject's name, which lets raycast hits index straight into
    /// it.
    /// </summary>
    public static Dictionary<string, GridCell> grid = new Dictionary<string, GridCell>();

    [Header("REFERENCES")] 
    public Ui_Manager ui_Manager;
    public Game_Manager game_Manager;
    public TruckController truckController;
    public TutorialManager tutorialManager;
    public Audio_Manager audio_Manager;
    public Particles_Manager particleManager;
    public MergeAnimation mergeAnimation;
    public ExtraGiftManager extraGiftManager;
    public UnityAds_Manager unityAds_Manager;
    public MachineAdManager machineAdManager;

    [Header("PREFABS")] 
    public GameObject parkingSlotPrefab;
    public GameObject presentPrefab;
    public GameObject presentGiftPrefab;
    public GameObject presentGoldenGiftPrefab;
    public GameObject[] machinePrefabs;

    [Header("PARKING SLOTS")] 
    public Vector2 parkingSlotSize = new Vector2(2,2);
    public float gridOriginY = 0.0f;
    
    [Header("PRESENTS")] 
    public PresentSetup[] presentSetups;

    [Header("VALUES")] 
    public Sprite[] disabledSprites;
    public LayerMask parkingSlotMask;
    public LayerMask parkingSlotAndTruckMask;
    public Vector2 machineOffset;
    public Vector2 presentOffset;

    /// <summary>
    /// Level of one ad-machine present waiting for a free cell; 0 means none waiting, and a second
    /// waiting call overwrites it.
    /// </summary>
    [HideInInspector]
    public int adMachinePresent = 0;
    /// <summary>
    /// Count of golden presents waiting for a free cell; the UI panel mirrors it.
    /// </summary>
    [HideInInspector]
    public int goldenPresents = 0;
    /// <summary>
    /// Starts at 4 and is raised by SetParkingSlots; CreateGrid lays out exactly this many cells.
    /// </summary>
    private int parkingSlots = 4;
    /// <summary>
    /// Set by GetPresentSetup; null when no setup matches the highest machine level, which stops
    /// the present timer.
    /// </summary>
    private PresentSetup currentPresentSetup;
    /// <summary>
    /// Machine being dragged; set on pointer down over a machine and cleared at the end of
    /// OnPointerUp.
    /// </summary>
    private CustomMachine currentSelectedMachine;
    private Vector3 inputPoint;
    /// <summary>
    /// Set when a timed gift found no open cell; the next freed cell takes the gift and clears it.
    /// </summary>
    private bool givePresent;
    /// <summary>
    /// Becomes true only once a gift timer has been scheduled, so AddNewMachine retries scheduling
    /// until a setup matches.
    /// </summary>
    private bool givePresentHasStarted = false;

    private void Start()
    {
        SetParkingSlots();
        LoadParkingSlotSaves();
        
        GivePresentGoldenGift(PlayerPrefs_Saves.LoadGoldenPresents());
        // Presents that found a cell are no longer waiting, so the count is shown again.
        ui_Manager.SetGoldenPresentsPanel(goldenPresents);
    }

    private void CreateGrid()
    {
        // ceil(slots/2) rows, clamped to 2..5. With 7 slots there are 4 rows, and with 15 slots the
        // count clamps to 5.
        int rowCount = Mathf.Clamp(Mathf.CeilToInt((float)parkingSlots / 2), 2, 5);
        // Top row's Y, so the rows sit centred on gridOriginY: with 4 rows of height 2 it is 4*2/2
        // - 1 = 3, and rows fall at 3, 1, -1, -3.
        float tempPosY = rowCount * parkingSlotSize.y / 2 - parkingSlotSize.y / 2 + gridOriginY;
        // Number of leading rows that hold three cells instead of two. With 12 slots there are 5
        // rows, 12 - 10 = 2, so two rows of three and three rows of two.
        int remainingToFill = Mathf.Clamp(parkingSlots - rowCount * 2, 0, 5);
        // 1 when every row holds two cells and the count is odd, so the last index sits alone in
        // the centre. With 7 slots: 2,2,2 and then one centred cell.
        int oddNumberCounterAdd = remainingToFill == 0 && parkingSlots % 2 > 0 ? 1 : 0;
        // Cells in the current row (1, 2 or 3); starting at 0 equals columnCounter on the first
        // pass, so row one is chosen at once.
        int gridType = 0;
        int columnCounter = 0;
        float tempPosX = 0.0f;

        for (var index = 0; index < parkingSlots; index++)
        {
            // A row is full when columnCounter reaches gridType; pick the next row's width then.
            if (gridType == columnCounter)
            {
                columnCounter = 0;

                if (remainingToFill > 0)
                {
                    remainingToFill -= 1;
                    gridType = 3;
                }
                else if (oddNumberCounterAdd == 1 && index == parkingSlots - 1)
                {
                    oddNumberCounterAdd = 0;
                    gridType = 1;
                }
                else
                {
                    gridType = 2;
                }
            }

            if (gridType == 1)
            {
                tempPosX = 0;
            }
            else if (gridType == 3)
            {
                float totalWidth = 3 * parkingSlotSize.x - parkingSlotSize.x;
                // Three-cell rows span two cell widths; with width 2 this gives X = -2, 0, 2 for
                // columns 0, 1, 2.
                tempPosX = -totalWidth/2 + totalWidth/2 * columnCounter;
            }
            else if (gridType == 2)
            {
                // Two-cell rows put their cells half a width either side of centre: -1 and +1 for
                // width 2.
                tempPosX = parkingSlotSize.x / 2 * (columnCounter == 0 ? -1 : 1);
            }
            
            string id = "GridCell_" + index;
            // Cells are only ever added; a grid rebuilt with the same or more slots moves existing
            // cells and keeps their contents.
            if (!grid.ContainsKey(id))
            {
                GameObject tempGrid = Instantiate(parkingSlotPrefab);
                GridCell temp = new GridCell(id, tempGrid, new Vector2(tempPosX, tempPosY), machineOffset, ui_Manager.GetParkingBGSprite());
                grid.Add(temp.id, temp);
            }
            else
            {
                grid[id].SetPosition(new Vector2(tempPosX, tempPosY));
                if (grid[id].HasPresent() && grid[id].currentPresent.isAnimating)
                {
                    // A present still animating is re-aimed through SetPosition with the tween
                    // flag, so its move follows the new spot.
                    grid[id].currentPresent.SetPosition(grid[id].position + presentOffset, id, true);
                }
                // The cell moved any other present with the machine offset.
                else if (grid[id].HasPresent())
                {
                    grid[id].currentPresent.transform.position = grid[id].position + presentOffset;
                }
            }
            
            columnCounter++;
            // Step down one row after its last cell.
            if (gridType == columnCounter)
            {
                tempPosY -= parkingSlotSize.y;
            }
        }
    }
    
    private CustomMachine CreateMachine(int level, bool withAnimation)
    {
        // Levels past the last prefab are clamped: with 10 prefabs, level 12 builds the level-9
        // machine, and the sprite lookup below uses the clamped level.
        if (level > machinePrefabs.Length - 1)
        {
            level = machinePrefabs.Length - 1;
        }
        
        GameObject tempMachine = Instantiate(machinePrefabs[level]);
        CustomMachine temp = new CustomMachine(
            tempMachine, 
            level,
            game_Manager.MachinesValues[level].Machine_On_InGame_Sprite,
            withAnimation
        );
        
        return temp;
    }

    /// <summary>
    /// Picks the prefab by present type; any type other than GIFT and GOLDEN_GIFT uses the plain
    /// present prefab.
    /// </summary>
    private CustomPresent CreatePresent(int level, PresentType presentType)
    {
        GameObject tempGo;
        if (presentType == PresentType.GIFT)
        {
            tempGo = Instantiate(presentGiftPrefab);
        }
        else if (presentType == PresentType.GOLDEN_GIFT)
        {
            tempGo = Instantiate(presentGoldenGiftPrefab);
        }
        else
        {
            tempGo = Instantiate(presentPrefab);
        }
        
        CustomPresent temp = new CustomPresent(tempGo, level);
        
        return temp;
    }
    
    /// <summary>
    /// tempMachineID is 1-based: the machine or present placed is at level tempMachineID - 1. An ad
    /// purchase only records the button and shows a reward video here. Any other state leaves
    /// currency at 0, so only a cost of 0 or less passes.
    /// </summary>
    public void BuyMachine(int tempMachineID, BuyState buyState, double cost, bool withPresent)
    {
        double currency = 0;
        if (buyState == BuyState.Gems)
        {
            currency = game_Manager.gems;
        }
        else if (buyState == BuyState.Gold)
        {
            currency = game_Manager.gold;
        }
        else if (buyState == BuyState.Ad)
        {
            ui_Manager.Last_AdButton = LastPressed_AdButton.ShopMachine;
            unityAds_Manager.ShowRewardVideo();
            return;
        }

        bool foundSlot = false;
        
        if (cost <= currency)
        {
            // Currency is spent only once an empty cell is found, and only the first empty cell
            // the dictionary yields is used.
            foreach (var item in grid)
            {
                if (item.Value.IsEmpty())
                { 
                    foundSlot = true;
                    audio_Manager.Buy();
                    
                    if (buyState == BuyState.Gems)
                    {
                        game_Manager.AddGems(-cost);
                    }
                    else if (buyState == BuyState.Gold)
                    {
                        game_Manager.AddGold(-cost);
                    }
                
                    // Without a present the machine gets the drop-in animation; a present appears
                    // without it, and with no follow-up timer.
                    if (withPresent)
                    {
                        PutPresentOnCell(item.Key, tempMachineID - 1, false, PresentType.NORMAL);
                    }
                    else
                    {
                        AddNewMachine(item.Key, tempMachineID - 1, !withPresent, false);
                    }
                    
                    machineAdManager.PlayerMadeMove();
                    
                    PlayerPrefs_Saves.SaveMachineCost(tempMachineID, 1);
                    PlayerPrefs.Save();
                    break;
                }
            }
            
            // Enough currency but a full grid: error sound and an alert, nothing spent.
            if (!foundSlot)
            {
                audio_Manager.MenuBack();
                ui_Manager.OpenAlert();
            }
        }
        else
        {
            audio_Manager.MenuBack();
        }
        
        // Gold purchases also change the selected shop machine; the selected values refresh on
        // every non-ad path, even when nothing was bought.
        if (buyState == BuyState.Gold)
        {
            game_Manager.SetSelectedMachine(tempMachineID);
        }
        game_Manager.UpdateSelectedMachineValues();
        
    }

    /// <summary>
    /// Builds a machine, pairs it with a new truck of the same level, places it, and raises the
    /// highest machine to the 1-based level + 1. fromLoad skips the quest update so restoring saves
    /// counts as no merge.
    /// </summary>
    private void AddNewMachine(string cellID, int level, bool withAnimation, bool fromLoad)
    {
        CustomMachine machine = CreateMachine(level, withAnimation);
        machine.customTruck = truckController.AddTruck(level);
        
        PutMachineOnCell(cellID, machine, false);
        
        game_Manager.SetHighestMachine(level + 1);
        
        // First machine placed while no timer runs starts the present chain.
        if (!givePresentHasStarted)
        {
            InvokeNextPresent();
        }
        
        if (!fromLoad)
        {
            //daily quests
            game_Manager.MergeMachinesQuest(machine.GetIntID());
        }
    }

    /// <summary>
    /// use_tween is true when a dragged machine returns to its own cell; a direct placement instead
    /// hides the cell's ghost sprite and leaves sprite mode at once.
    /// </summary>
    private void PutMachineOnCell(string cell_id, CustomMachine machine, bool use_tween)
    {
        grid[cell_id].currentMachine = machine;
        machine.SetPosition(grid[cell_id].position + machineOffset, use_tween);
        if (!use_tween)
        {
            grid[cell_id].DisableSprite();
            machine.EnableSpriteMode(false);
        }
        grid[cell_id].SetTextLevel(machine.GetIntID() + string.Empty);
        
        if (machine.lastCellID != null)
        {
            // The old cell is cleared only if it still holds this machine. In a swap of A and B,
            // the first call puts B's machine in A, so when the selected machine then moves to B,
            // A is left holding B's machine.
            if (machine.lastCellID != cell_id && grid[machine.lastCellID].currentMachine == machine)
            {
                PlayerPrefs_Saves.SaveParkingSlot(grid[machine.lastCellID].GetIntID(), 0);
                PlayerPrefs.Save();
                grid[machine.lastCellID].DisableSprite();
                grid[machine.lastCellID].currentMachine = null;
                grid[machine.lastCellID].SetTextLevel(null);
            }
        }
        machine.lastCellID = cell_id;
        
        // Saves the machine's int id for this cell; LoadParkingSlotSaves reads any positive value
        // back as level value - 1, and 0 as empty.
        PlayerPrefs_Saves.SaveParkingSlot(grid[cell_id].GetIntID(), machine.GetIntID());
        PlayerPrefs.Save();

        UpdateGoldPerSec();
    }


    /// <summary>
    /// With no open cell, the level is kept until a cell is freed by trash, merge or slot growth.
    /// </summary>
    public void GivePresentAdMachine(int level)
    {
        string cellID = GetOpenCell();
        if (cellID == null)
        {
            adMachinePresent = level;
        }
        else
        {
            PutPresentOnCell(cellID, level, false, PresentType.GOLDEN_GIFT);
        }
    }

    /// <summary>
    /// Looks up a new open cell after each placement; once none is left, the rest of amount is
    /// counted into goldenPresents.
    /// </summary>
    public void GivePresentGoldenGift(int amount)
    {
        string cellID = GetOpenCell();
        for (int i = 0; i < amount; i++)
        {
            if (cellID == null)
            {
                goldenPresents++;
                ui_Manager.SetGoldenPresentsPanel(goldenPresents);
            }
            else
            {
                PutPresentOnCell(cellID, GetGoldenPresentLevel(), false, PresentType.GOLDEN_GIFT);
                cellID = GetOpenCell();
            }
        }
    }

    /// <summary>
    /// Runs from the timer set in InvokeNextPresent. If the grid is full the chain pauses via
    /// givePresent; the later placement passes withInvoke, which restarts it.
    /// </summary>
    private void GivePresentGift()
    {
        string cellID = GetOpenCell();
        if (cellID == null)
        {
            givePresent = true;
        }
        else
        {
            PutPresentOnCell(cellID, -1, true, PresentType.GIFT);
        }
    }
    
    /// <summary>
    /// drillLevel -1 asks currentPresentSetup for a random level. Each present gets its own
    /// auto-open coroutine, kept on the present so a tap can stop it.
    /// </summary>
    public void PutPresentOnCell(string cell_id, int drillLevel, bool withInvoke, PresentType presentType)
    {
        if (drillLevel == -1)
        {
            drillLevel = currentPresentSetup.GetRandomSpawnLevel();
        }
        CustomPresent present = CreatePresent(drillLevel, presentType);
        
        present.autoOpenPresentCR = AutoOpenPresentCR(cell_id);
        StartCoroutine(present.autoOpenPresentCR);

        grid[cell_id].currentPresent = present;
        present.SetPosition(grid[cell_id].position + presentOffset, cell_id, false);

        PlayerPrefs_Saves.SaveParkingSlot(grid[cell_id].GetIntID(), present.GetIntID());
        PlayerPrefs.Save();
        
        // Only timed gifts pass true, which schedules the next gift and keeps the chain going.
        if (withInvoke)
        {
            InvokeNextPresent();
        }
    }

    /// <summary>
    /// Re-reads the setup first, since the highest machine may have changed. With no match no timer
    /// is set and givePresentHasStarted stays as it was.
    /// </summary>
    private void InvokeNextPresent()
    {
        GetPresentSetup();
        if (currentPresentSetup != null)
        {
            givePresentHasStarted = true;

            // Called by name, so renaming GivePresentGift would break the timer silently; the
            // delay is random between the setup's minTime and maxTime.
            Invoke("GivePresentGift", Random.Range(
                currentPresentSetup.minTime,
                currentPresentSetup.maxTime
            ));
        }
    }
    
    /// <summary>
    /// A present left alone opens by itself after 8 seconds.
    /// </summary>
    private IEnumerator AutoOpenPresentCR(string id)
    {
        yield return new WaitForSeconds(8f);
        
        OpenPresent(id, false);
    }

    /// <summary>
    /// isOpening makes the tap and the timer open a present only once; stopCR is true only for
    /// taps, which also cancel the pending auto-open.
    /// </summary>
    private void OpenPresent(string cellID, bool stopCR)
    {
        CustomPresent present = grid[cellID].currentPresent;
        if (!present.isOpening)
        {
            present.isOpening = true;
            
            if (stopCR)
            {
                if (present.autoOpenPresentCR != null)
                {
                    StopCoroutine(present.autoOpenPresentCR);   
                }
            }
            
            // open sound
            audio_Manager.UnlockPresent();
    
            Transform tempPresent = present.transform;
            FirstOpenPresentAnim(tempPresent, cellID);
        }
    }

    #region Open Present Anim
    /// <summary>
    /// Sets a 5° tilt, then swings to -10° and back in four 0.05 s yoyo loops, about 0.2 s of
    /// shaking before the next step.
    /// </summary>
    private void FirstOpenPresentAnim(Transform tempPresent, string cellID)
    {
        tempPresent.rotation = Quaternion.Euler(new Vector3(0, 0, 5));
        tempPresent.DORotate(new Vector3(0, 0, -10), 0.05f)
            .SetEase(Ease.InOutSine)
            .SetLoops(4, LoopType.Yoyo)
            .OnComplete(() => { SecondOpenPresentAnim(tempPresent, cellID); });
    }
    
    private void SecondOpenPresentAnim(Transform tempPresent, string cellID)
    {
        // Shrinks the present to nothing in 0.1 s, then spawns the machine.
        tempPresent.DOScale(Vector3.zero, 0.1f)
            .SetEase(Ease.OutQuad)
            .OnComplete(() => { OpenPresentLogic(cellID); });
    }

    /// <summary>
    /// The machine is added while currentPresent is still set, so its save for this cell replaces
    /// the present's save before the present is destroyed.
    /// </summary>
    private void OpenPresentLogic(string cellID)
    {
        CustomPresent present = grid[cellID].currentPresent;
        //drop Machine
        AddNewMachine(cellID, present.present_level, false, false);
        
        //Destroy present
        Destroy(grid[cellID].currentPresent.gameObject);
        grid[cellID].currentPresent = null;

        //if tutorial -> next step
        if (tutorialManager.isTutorial)
        {
            tutorialManager.NextStep();
        }

        particleManager.PlayGlowParticle(grid[cellID].position + machineOffset);
    }
    
    #endregion

    /// <summary>
    /// Picks the first setup whose min..max range holds highestMachine; the last setup also takes
    /// any value above its max. With ranges 1-3 and 4-6, a highest of 9 gets the second, and a
    /// value below the first min gets none.
    /// </summary>
    public void GetPresentSetup()
    {
        int tempHighestMachine = game_Manager.highestMachine;
        currentPresentSetup = null;
        
        int length = presentSetups.Length;
        for (int i = 0; i < length; i++)
        {
            if ((tempHighestMachine >= presentSetups[i].minHighestMachineLevel &&
                tempHighestMachine <= presentSetups[i].maxHighestMachineLevel) ||
                i == length - 1 && tempHighestMachine > presentSetups[i].maxHighestMachineLevel)
            {
                currentPresentSetup = presentSetups[i];
                break;
            }
        }

        if (currentPresentSetup != null)
        {
            currentPresentSetup.currentMaxMachineLevel = tempHighestMachine;
        }    
    }

    public void OnDrag(Vector2 position)
    {
        if (currentSelectedMachine != null)
        {
            // Camera.main.ScreenToWorldPoint keeps the camera's z; only x and y are used for the
            // machine.
            inputPoint = Camera.main.ScreenToWorldPoint(position);
            currentSelectedMachine.SetPosition(new Vector2(inputPoint.x, inputPoint.y), false);

            EnableSelectedSprites();
        }
    }
    
    public void OnPointerDown(Vector2 position)
    {
        // A zero direction makes the raycast a point test at the touch position.
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.zero, 1f, parkingSlotAndTruckMask);
        if (hit)
        {
            if (hit.transform.CompareTag("ParkingSlot"))
            {
                // Cell GameObjects are named by their id, so the hit name is a grid key.
                string cell_id = hit.transform.name;
                // Locked cells are mid-merge and ignore taps.
                if (!grid[cell_id].isLocked)
                {
                    if (grid[cell_id].HasPresent())
                    {
                        OpenPresent(cell_id, true);
                    }
                    else
                    {
                        currentSelectedMachine = GetMachineOnCell(cell_id);
                        if (currentSelectedMachine != null)
                        {
                            // Shows a ghost of the lifted machine's level in its cell while it is
                            // dragged.
                            grid[cell_id].SetDisabledSprite(disabledSprites[currentSelectedMachine.machine_level]);
                            currentSelectedMachine.EnableSpriteMode(true);
                        }    
                    }
                }
            }
            else if (hit.transform.CompareTag("Truck"))
            {
                truckController.InstantSpeedBoost(hit.transform.name);
            }
        }
    }

    public void OnPointerUp(Vector2 position)
    {
        if (currentSelectedMachine != null)
        {
            // This mask is also used to find the trash, cells and extra gift by tag.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.zero, 1f, parkingSlotMask);
            if (hit)
            {
                if (hit.transform.CompareTag("Trush"))
                {
                    // Trashing clears the save, the truck, the cell and the object, then gives the
                    // freed cell to at most one waiting present: ad machine first, then golden,
                    // then timed gift.
                    PlayerPrefs_Saves.SaveParkingSlot(grid[currentSelectedMachine.lastCellID].GetIntID(), 0);
                    PlayerPrefs.Save();
                    truckController.RemoveTruck(currentSelectedMachine.machine_level);
                    
                    grid[currentSelectedMachine.lastCellID].DisableSprite();
                    grid[currentSelectedMachine.lastCellID].currentMachine = null;
                    grid[currentSelectedMachine.lastCellID].SetTextLevel(null);
                    
                    Destroy(currentSelectedMachine.gameObject);
                    UpdateGoldPerSec();

                    if (adMachinePresent > 0)
                    {
                        PutPresentOnCell(currentSelectedMachine.lastCellID, adMachinePresent, false, PresentType.GOLDEN_GIFT);
                        adMachinePresent = 0;
                    }
                    else if (goldenPresents > 0)
                    {
                        goldenPresents -= 1;
                        PutPresentOnCell(currentSelectedMachine.lastCellID, GetGoldenPresentLevel(), false, PresentType.GOLDEN_GIFT);
                        ui_Manager.SetGoldenPresentsPanel(goldenPresents);
                    }
                    else if (givePresent)
                    {
                        PutPresentOnCell(currentSelectedMachine.lastCellID, -1, true, PresentType.GIFT);
                        givePresent = false;
                    }
                    
                    // Refund is the machine's cost level divided by 100, capped at 100000; a cost
                    // of 5000000 pays 50000, and 20000000 pays 100000.
                    double tempTrashedMachineValue =
                        CalculationUtility.MachineCostLevel(currentSelectedMachine.GetIntID(),
                                PlayerPrefs_Saves.LoadMachineCost(currentSelectedMachine.GetIntID())) / 100d;
                    
                    if (tempTrashedMachineValue > 100000)
                    {
                        tempTrashedMachineValue = 100000;
                    }
                    
                    game_Manager.AddGold(tempTrashedMachineValue);
                    particleManager.PlayTrashParticle();
                    
                }
                else if (hit.transform.CompareTag("ParkingSlot"))
                {
                    string cell_id = hit.transform.name;
                    // Locked or present-holding cells send the machine back to its own cell.
                    if (grid[cell_id].isLocked)
                    {
                        PutMachineOnCell(currentSelectedMachine.lastCellID, currentSelectedMachine, true);
                    }
                    else if (grid[cell_id].HasPresent())
                    {
                        PutMachineOnCell(currentSelectedMachine.lastCellID, currentSelectedMachine, true);
                    }
                    else if (!grid[cell_id].HasMachine())
                    {
                        PutMachineOnCell(cell_id, currentSelectedMachine, false);
                    }
                    else if (currentSelectedMachine != grid[cell_id].currentMachine &&
                        grid[cell_id].currentMachine.machine_level == currentSelectedMachine.machine_level &&
                        currentSelectedMachine.machine_level < machinePrefabs.Length - 1)
                    {
                        // Both trucks go now; the merged machine's truck is added later by
                        // AddNewMachine.
                        string oldCellID = currentSelectedMachine.lastCellID;
                        grid[oldCellID].DisableSprite();
                        
                        truckController.RemoveTruck(grid[cell_id].currentMachine.machine_level);
                        truckController.RemoveTruck(currentSelectedMachine.machine_level);
                        
                        var cellMachine = grid[cell_id].currentMachine;
                        var currMachine = currentSelectedMachine;
                        
                        
                        cellMachine.SetPosition(grid[cell_id].position + machineOffset, false);
                        currMachine.SetPosition(grid[cell_id].position + machineOffset, false);
                        
                        // Both cells stay locked until CompleteMergeAnimation, so taps cannot
                        // touch either machine mid-animation.
                        grid[cell_id].isLocked = true;
                        grid[oldCellID].isLocked = true;
                        
                        // Captured because currentSelectedMachine is cleared before the tween
                        // callback runs.
                        CustomMachine selectedMachine = currentSelectedMachine;
                        cellMachine.transform.DOMoveX(cellMachine.transform.position.x + 0.7f, 0.2f)
                            .SetLoops(2, LoopType.Yoyo);

                        // The two machines push apart by 0.7 and return over two 0.2 s yoyo loops;
                        // only this tween's completion triggers the merge.
                        currMachine.transform.DOMoveX(cellMachine.transform.position.x - 0.7f, 0.2f)
                            .SetLoops(2, LoopType.Yoyo)
                            .OnComplete(() => CompleteMergeAnimation(cell_id, oldCellID, selectedMachine));
                    }
                    else
                    {
                        // Swap: the target's machine moves to the dragged machine's cell first,
                        // then the dragged machine moves in. Dropping a machine on its own cell
                        // also lands here and just puts it back.
                        PutMachineOnCell(
                            currentSelectedMachine.lastCellID,
                            grid[cell_id].currentMachine,
                            true);

                        PutMachineOnCell(
                            cell_id,
                            currentSelectedMachine,
                            false);
                    }
                }
                else
                {
                    PutMachineOnCell(
                        currentSelectedMachine.lastCellID,
                        currentSelectedMachine,
                        true);
                }
            }
            else
            {
                PutMachineOnCell(
                    currentSelectedMachine.lastCellID,
                    currentSelectedMachine,
                    true);
            }

            // Ending the drag before EnableSelectedSprites clears every highlight.
            currentSelectedMachine = null;
        }
        else
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.zero, 1f, parkingSlotMask);
            if (hit)
            {
                if (hit.transform.CompareTag("ExtraGift"))
                {
                    ui_Manager.OpenExtraGift(extraGiftManager.giftType);
                    extraGiftManager.DisableSprite();
                }
            }
        }

        EnableSelectedSprites();
    }

    /// <summary>
    /// exp is twice the machine's int id. The unlock animation plays only when the result is a new
    /// highest: merging two level-index 2 machines gives index 3, 1-based 4, and plays when
    /// highestMachine is 3 or less.
    /// </summary>
    private void CompleteMergeAnimation(string cell_id, string oldCellID, CustomMachine selectedMachine)
    {
        int expToAdd = selectedMachine.GetIntID() * 2;
        // exp
        
        if (game_Manager.highestMachine <= selectedMachine.machine_level + 1)
        {
            mergeAnimation.Animation1(
                    game_Manager.MachinesValues[selectedMachine.machine_level].Machine_On_Sprite,
                    game_Manager.MachinesValues[selectedMachine.machine_level + 1].Machine_On_Sprite,
                    grid[cell_id].position,
                    expToAdd,
                    selectedMachine.machine_level + 1
                );    
        }
        else
        {
            particleManager.PlayExpParticle(grid[cell_id].position, expToAdd);
        }
        
                                    
        Destroy(grid[cell_id].currentMachine.gameObject);
        Destroy(selectedMachine.gameObject);
                                    
        // The target cell's reference is left for AddNewMachine to replace; only the emptied cell
        // is cleared and saved as 0.
        grid[oldCellID].currentMachine = null;
        
        PlayerPrefs_Saves.SaveParkingSlot(grid[oldCellID].GetIntID(), 0);
        PlayerPrefs.Save();

        // Adding the merged machine also raises the highest machine when needed and starts the
        // present chain if idle.
        AddNewMachine(cell_id, selectedMachine.machine_level + 1, true, false);

        //present
        if (adMachinePresent > 0)
        {
            PutPresentOnCell(oldCellID, adMachinePresent, false, PresentType.GOLDEN_GIFT);
            adMachinePresent = 0;
        }
        else if (goldenPresents > 0)
        {
            goldenPresents -= 1;
            PutPresentOnCell(oldCellID, GetGoldenPresentLevel(), false, PresentType.GOLDEN_GIFT);
            ui_Manager.SetGoldenPresentsPanel(goldenPresents);
        }
        else if (givePresent)
        {
            PutPresentOnCell(oldCellID, -1, true, PresentType.GIFT);
            givePresent = false;
        }
                                    
        // Unlock only after the new machine and any present are in place.
        grid[cell_id].isLocked = false;
        grid[oldCellID].isLocked = false;
        grid[oldCellID].SetTextLevel(null);
        UpdateGoldPerSec();
        particleManager.PlayGlowParticle(grid[cell_id].position + machineOffset);

        //daily quest
        game_Manager.MergeMachineDailyQuest();

        //SoundEffect
        audio_Manager.Merge();
    }
    
    /// <summary>
    /// Runs after CreateGrid in Start; a saved value N restores a machine at level N - 1 without
    /// quest credit.
    /// </summary>
    private void LoadParkingSlotSaves()
    {
        foreach (var temp in grid)
        {
            int savedLevel = PlayerPrefs_Saves.LoadParkingSlot(temp.Value.GetIntID());
            
            if (savedLevel > 0)
            {
                AddNewMachine(temp.Key, savedLevel - 1, false, true);
            }
        }
    }

    /// <summary>
    /// Slots grow with player level as 3 + playerLevel, capped at 15: level 1 gives 4, level 12
    /// gives 15. At 15 the method returns without rebuilding.
    /// </summary>
    public void SetParkingSlots()
    {
        int tempParkingSlot = parkingSlots;
        
        if (parkingSlots < 15)
        {
            parkingSlots = 3 + game_Manager.playerLevel;
            if (parkingSlots > 15)
            {
                parkingSlots = 15;
            }
            
            CreateGrid();

            // When slots grew, one open cell takes at most one waiting present, in the same order
            // as trash and merge.
            if (tempParkingSlot != parkingSlots)
            {
                var cellID = GetOpenCell();
                if (cellID != null)
                {
                    if (adMachinePresent > 0)
                    {
                        PutPresentOnCell(cellID, adMachinePresent, false, PresentType.GOLDEN_GIFT);
                        adMachinePresent = 0;
                    }
                    else if (goldenPresents > 0)
                    {
                        goldenPresents -= 1;
                        PutPresentOnCell(cellID, GetGoldenPresentLevel(), false, PresentType.GOLDEN_GIFT);
                        ui_Manager.SetGoldenPresentsPanel(goldenPresents);
                    }
                    else if (givePresent)
                    {
                        PutPresentOnCell(cellID, -1, true, PresentType.GIFT);
                        givePresent = false;
                    }
                }
            }
        }
    }

    private CustomMachine GetMachineOnCell(string cell_id)
    {
        return grid[cell_id].currentMachine;
    }

    /// <summary>
    /// Returns the first empty cell the dictionary yields, or null when all hold a machine or
    /// present.
    /// </summary>
    private string GetOpenCell()
    {
        foreach (var temp in grid)
        {
            if (temp.Value.IsEmpty())
            {
                return temp.Value.id;
            }
        }

        return null;
    }

    /// <summary>
    /// Online rate adds each machine's truck boost: machines making 10 and 20 with the first truck
    /// boosted by 1 give 10*2 + 20 = 40 online and 30 offline, before the global multipliers.
    /// </summary>
    public void UpdateGoldPerSec()
    {
        double tempPreviousProductionOffline = game_Manager.goldProductionOffline;
        double goldProd = 0;
        double goldProdOffline = 0;
        CustomMachine temp;
        double machine_goldProd = 0;
        float tempInstantBoost = 0;
        
        foreach (var cell in grid)
        {
            temp = cell.Value.currentMachine;
            if (temp != null)
            {
                // Reset per machine, so a machine without a truck has no boost.
                tempInstantBoost = 0;
                if (temp.customTruck != null)
                {
                    tempInstantBoost = temp.customTruck.instantBoost;
                }
                
                machine_goldProd = CalculationUtility.MachineProductionLevel(cell.Value.currentMachine.GetIntID());
                goldProdOffline += machine_goldProd;
                
                goldProd += machine_goldProd * (1 + tempInstantBoost);
            }
        }
        
        // Online uses the earnings boost and both speed boosts; offline uses the offline boost and
        // only speedBoostSave.
        goldProd *= (1 + game_Manager.earningsBoost5X) * (1 + game_Manager.speedBoost2X + game_Manager.speedBoostSave);
        goldProdOffline *= (1 + game_Manager.offlineEarningsBoost) * (1 + game_Manager.speedBoostSave);
        
        game_Manager.goldProduction = goldProd;
        game_Manager.goldProductionOffline = goldProdOffline;
        ui_Manager.SetProductionText(goldProd);

        // Time-warp reward texts refresh only when the offline rate changed.
        if (tempPreviousProductionOffline != game_Manager.goldProductionOffline)
        {
            ui_Manager.SetTimeWarpsRewardTexts(false);
        }
    }

    /// <summary>
    /// The first two cells the dictionary yields keep their layer; every other cell gets "Default"
    /// in tutorial mode and "Obstacle" outside it.
    /// </summary>
    public void SetTutorialModeLayer(bool setTutorialMode)
    {
        var newLayerName = setTutorialMode ? "Default" : "Obstacle";
        var cellNr = 0;
        foreach (var cell in grid)
        {
            if (cellNr >= 2)
            {
                cell.Value.gameObject.layer = LayerMask.NameToLayer(newLayerName);    
            }
            
            cellNr += 1;
        }
    }

    /// <summary>
    /// Highlights cells whose machine matches the dragged machine's level, never the dragged
    /// machine's own cell; with nothing dragged every highlight is off.
    /// </summary>
    private void EnableSelectedSprites()
    {
        GridCell temp;
        foreach (var cell in grid)
        {
            temp = cell.Value;
            if (currentSelectedMachine == null || temp.currentMachine == null ||
                currentSelectedMachine == temp.currentMachine)
            {
                temp.EnableSelectedSprite(false);
            }
            else
            {
                temp.EnableSelectedSprite(temp.currentMachine.machine_level == currentSelectedMachine.machine_level);
            }
        }
    }

    public void ChangeBGParking(Sprite newBg)
    {
        foreach (var temp in grid)
        {
            temp.Value.SetParkingBGSprite(newBg);
        }
    }

    /// <summary>
    /// Returns 1 when no setup matches. From highest 10 on, the random level is raised by 1 or 2
    /// (the int max of Random.Range is exclusive), then capped at highestMachine - 1: with highest
    /// 12, a roll of 11 becomes 12 or 13 and is capped to 11.
    /// </summary>
    private int GetGoldenPresentLevel()
    {
        GetPresentSetup();

        if (currentPresentSetup == null)
        {
            return 1;
        }
        
        int randLevel = currentPresentSetup.GetRandomSpawnLevel();
        if (game_Manager.highestMachine >= 10)
        {
            randLevel += Random.Range(1, 3);
        }

        if (randLevel >= game_Manager.highestMachine)
        {
            randLevel = game_Manager.highestMachine - 1;
        }
                
        return randLevel;
    }
}

/// <summary>
/// Holds one cell's machine or present, which the cell treats as exclusive for IsEmpty, plus its
/// prefab children. isLocked is set by GridController during merges.
/// </summary>
public class GridCell
{
    public CustomMachine currentMachine;
    public CustomPresent currentPresent;

    public GameObject gameObject;
    public Vector2 position;
    public string id;
    public bool isLocked;

    private GameObject selectedSprite;
    private Transform transform;
    private Vector2 machineOffset;
    
    private SpriteRenderer disabledSprite;
    private SpriteRenderer bgParking;

    private Text levelTxt;

    /// <summary>
    /// Expects child 0 with a SpriteRenderer for the ghost, child 1 for the highlight, and a Text
    /// under child 2's first child; the root's SpriteRenderer is the background. Setting the name
    /// to id is what raycasts rely on.
    /// </summary>
    public GridCell(string id, GameObject gameObject, Vector2 position, Vector2 machineOffset, Sprite bgParkingSprite)
    {
        this.id = id;
        this.gameObject = gameObject;
        this.position = position;
        this.machineOffset = machineOffset;
        
        gameObject.name = id;
        transform = gameObject.GetComponent<Transform>();
        
        disabledSprite = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        disabledSprite.transform.localPosition = machineOffset;

        bgParking = transform.GetComponent<SpriteRenderer>();
        bgParking.sprite = bgParkingSprite;

        selectedSprite = transform.GetChild(1).gameObject;
        
        levelTxt = transform.GetChild(2).GetChild(0).GetComponent<Text>();

        SetPosition(position);
    }
    
    
    /// <summary>
    /// Contents follow the cell with machineOffset; GridController then places presents with its
    /// own offset.
    /// </summary>
    public void SetPosition(Vector2 newPos)
    {
        position = newPos;
        transform.position = newPos;
        if (currentMachine != null)
        {
            currentMachine.transform.position = (position + machineOffset);
        }
        else if (currentPresent != null)
        {
            currentPresent.transform.position = (position + machineOffset);
        }
    }

    public bool IsEmpty()
    {
        return currentMachine == null && currentPresent == null;
    }
    
    public bool HasMachine()
    {
        return currentMachine != null;
    }
    
    public bool HasPresent()
    {
        return currentPresent != null;
    }

    public void SetDisabledSprite(Sprite sprite)
    {
        disabledSprite.sprite = sprite;
        disabledSprite.gameObject.SetActive(true);
    }

    public void DisableSprite()
    {
        disabledSprite.gameObject.SetActive(false);
    }

    public void EnableSelectedSprite(bool enable)
    {
        selectedSprite.SetActive(enable);
    }
    
    public void SetParkingBGSprite(Sprite newSprite)
    {
        bgParking.sprite = newSprite;
    }

    /// <summary>
    /// Strips the prefix and parses the rest: "GridCell_7" gives 7, used as the save slot index.
    /// </summary>
    public int GetIntID()
    {
        return int.Parse(id.Replace("GridCell_", string.Empty));
    }

    /// <summary>
    /// null hides the label; any other string shows it.
    /// </summary>
    public void SetTextLevel(string level)
    {
        if (level == null)
        {
            levelTxt.gameObject.SetActive(false);
        }
        else
        {
            levelTxt.gameObject.SetActive(true);
            levelTxt.text = level;    
        }
        
    }
}
