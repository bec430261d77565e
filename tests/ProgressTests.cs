// Progress: new highest machines and their unlocks, trucks, production and the game-screen panels,
// exp and level-ups, save and restore, the test keys, and the formulas they rest on.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Progress tests: each seeds the highest machine and grid slots, starts the scene, then checks
/// merges, unlocks, trucks, production, level-ups, saving and the number rules.
/// </summary>
public class ProgressTests : GameTest
{
    /// <summary>
    /// Writes saves before Launch: the highest machine, machine levels (1-based) on cells 0, 1, ...
    /// and any other saves the action writes; then saves them to the file the scene loads.
    /// </summary>
    static void Seed(int highest, params int[] cells)
    {
        PlayerPrefs_Saves.SaveHighestMachine(highest);
        // Cell levels go to slots 0, 1, … in the order given, so Seed(2, 2, 2) places two level-2
        // machines in the first two slots.
        for (int i = 0; i < cells.Length; i++) PlayerPrefs_Saves.SaveParkingSlot(i, cells[i]);
        PlayerPrefs.Save();
    }

    Vector3 At(string path) => scene.Find(path).transform.position;

    [Fact]
    public void J7_MergeToNewHighest_AnimatesOpensUpgradePanelAndUnlocks()
    {
        Seed(2, 2, 2);
        Launch();
        // The boost button stays hidden until machine 3 is reached.
        Assert.False(Shown("Main/boost_Btn"));
        Assert.Equal("??????????????", Text("machinesContent/Machine 3 Button /name_Txt"));

        // The drag merges the two level-2 machines into a level 3 that is higher than the saved
        // highest of 2.
        Do("down -1 1", "drag 1 1", "up 1 1", "wait 0.5");
        var anim = scene.Get<MergeAnimation>();
        Assert.True(anim.toSpriteRenderer.gameObject.activeInHierarchy);
        Assert.Equal("machine_3_on", anim.toSpriteRenderer.sprite.name);
        Assert.Equal("machine_2_on", anim.fromSpriteRenderer.sprite.name);

        // After the 3 s merge animation, the upgrade panel shows the new machine.
        Do("wait 3");
        Assert.True(Shown("MachineUpgrade"));
        Assert.Equal("Drill 3", Text("MachineUpgrade/machineTitleText"));
        Assert.Equal("13/sec", Text("MachineUpgrade/earningText"));
        // The next machine after Drill 3 is Drill 4.
        Assert.Equal("machine_4_off", scene.ui.machineUpgrade_Gui.nextSpriteImage.sprite.name);
        Assert.True(Shown("Main/boost_Btn"));
        // Time warp and spin open only at machines 4 and 5, as the next test shows.
        Assert.False(Shown("Main/timeWarp_Btn"));
        Assert.False(Shown("Main/spin_Btn"));
        Assert.Equal("Drill 3", Text("machinesContent/Machine 3 Button /name_Txt"));
        Assert.Equal("13/s", Text("machinesContent/Machine 3 Button /production_Txt"));
        Assert.Equal("??????????????", Text("machinesContent/Machine 4 Button /name_Txt"));
        Assert.Equal(3, PlayerPrefs_Saves.LoadHighestMachine());

        // An empty answer means the panel's background accepted the click that closes it.
        Assert.Equal(string.Empty, Do("click MachineUpgrade/background_Btn"));
        Assert.False(Shown("MachineUpgrade"));
        Assert.False(anim.toSpriteRenderer.gameObject.activeInHierarchy);
        Do("wait 1.5");
        // The merge of two Drill 2 gives 4 exp once the panel is closed and the exp has flown.
        Assert.Equal(4, PlayerPrefs_Saves.LoadPlayerExp());
        Assert.Equal("1", Text("Main/level_Txt"));
    }

    [Fact]
    public void J7_UnlockGroups_FollowTheSavedHighestMachine()
    {
        // Groups at or below the saved highest machine stay open at load; the others are locked.
        Seed(4, 4, 4);
        Launch();
        Do("click Vip/close_Btn");
        Assert.True(Shown("Main/boost_Btn"));
        Assert.True(Shown("Main/timeWarp_Btn"));
        Assert.False(Shown("Main/spin_Btn"));

        // Merging two level-4 machines reaches 5, which opens spin.
        Do("down -1 1", "drag 1 1", "up 1 1", "wait 3.5");
        Assert.True(Shown("Main/spin_Btn"));
        Assert.Equal("Drill 5", Text("MachineUpgrade/machineTitleText"));
    }

    [Fact]
    public void J7_TopMachines_UpgradePanelHasNoNextAndTopPairDoesNotMerge()
    {
        // Two machines one below the top level merge into the top machine.
        Seed(Scene.MachineCount - 1, Scene.MachineCount - 1, Scene.MachineCount - 1);
        Launch();
        Do("click Vip/close_Btn");
        Do("down -1 1", "drag 1 1", "up 1 1", "wait 3.5");
        Assert.Equal("Drill " + Scene.MachineCount, Text("MachineUpgrade/machineTitleText"));
        // With no machine after the top one, the next-drill part of the panel is hidden.
        Assert.False(scene.ui.machineUpgrade_Gui.nextDrillRect.gameObject.activeInHierarchy);
        Assert.Equal(string.Empty, Do("click MachineUpgrade/background_Btn"));

        // A top machine in slot 3, next to the one just made in slot 1.
        PlayerPrefs_Saves.SaveParkingSlot(3, Scene.MachineCount);
        PlayerPrefs.Save();
        Relaunch();
        Do("click Vip/close_Btn");
        // Dragging from cell 1 at (1, 1) to cell 3 at (1, -1) leaves both cells at the top level
        // and opens no panel.
        Do("down 1 1", "drag 1 -1", "up 1 -1", "wait 1");
        Assert.Equal(Scene.MachineCount, GridController.grid["GridCell_1"].currentMachine.GetIntID());
        Assert.Equal(Scene.MachineCount, GridController.grid["GridCell_3"].currentMachine.GetIntID());
        Assert.False(Shown("MachineUpgrade"));
    }

    [Fact]
    public void J9_Trucks_EnterLoopLoadPayBoostAndLeave()
    {
        Launch();
        Do("click buyMachine_Btn");
        var truck = scene.Find("Truck_0");
        // A new truck starts near (-6, 9).
        Assert.True(Vector2.Distance(truck.transform.position, new Vector2(-6, 9)) < 0.5f);
        var full = truck.transform.GetChild(0).GetComponent<SpriteRenderer>();

        Do("wait 2");
        // Child 0 is the loaded-truck sprite; after 2 s the truck has loaded, and the empty sprite
        // is off.
        Assert.True(full.enabled);
        Assert.False(truck.GetComponent<SpriteRenderer>().enabled);

        // A lap is 42 units at 4 units/s: Drill 1 makes 2 gold/s, so a lap pays 21.
        Do("wait 5.3");
        Assert.False(full.enabled);
        // 1500 starting gold, minus 100 for Drill 1, plus the 21 paid for the lap (42 / 4 = 10.5 s
        // at 2 gold/s) gives 1,421.
        Assert.Equal("1,421", Text("Game/gold_Txt"));
        Assert.True(Shown("GainGold1"));
        Assert.Equal("21", Text("GainGold1/gold_Txt"));

        Assert.Equal("2/sec", Text("Game/production_Txt"));
        var p = truck.transform.position;
        // Tapping the truck raises production from 2 to 3 a second for about two seconds and turns
        // on the trail in child 3.
        Do(FormattableString.Invariant($"tap {p.x} {p.y}"));
        Assert.Equal("3/sec", Text("Game/production_Txt"));
        Assert.True(truck.transform.GetChild(3).GetComponent<TrailRenderer>().enabled);
        Do("wait 2.1");
        Assert.Equal("2/sec", Text("Game/production_Txt"));
        Assert.False(truck.transform.GetChild(3).GetComponent<TrailRenderer>().enabled);

        // Without its machine the truck takes the exit within a lap.
        Do("down -1 1", "drag 0 -7.4", "up 0 -7.4", "wait 12");
        Assert.DoesNotContain("truck ", Do("show"));
    }

    [Fact]
    public void J10_ProductionAndGameScreenPanels()
    {
        PlayerPrefs_Saves.SaveSpeedBoost(2);
        PlayerPrefs_Saves.SaveCostReduction(1);
        PlayerPrefs_Saves.SaveGoldenPresents(5);
        Seed(1, 1, 1);
        Launch();
        // Two Drill 1 make 4 gold/s, with the +25% speed boost 5.
        Assert.Equal("5/sec", Text("Game/production_Txt"));
        Assert.True(Shown("Game/boostPanel"));
        Assert.Equal("+25%", Text("boostPanel/boost_Txt"));
        Assert.True(Shown("Game/discountPanel"));
        Assert.Equal("-10%", Text("discountPanel/discount_Txt"));
        // Drill 1 costs 100; 10% off gives 90.
        Assert.Equal("90", Text("BuyMachine/buyMachine_Txt"));
        // Two presents fit the two free cells, three wait.
        Assert.True(Shown("Game/goldenPresentsPanel"));
        Assert.Equal("x3", Text("goldenPresentsPanel/goldenPresents_Txt"));
        Assert.False(Shown("Game/earningsPanel"));

        // Five times earnings for 10 s: 5/sec becomes 25/sec.
        scene.game.SetEarningsBoost5X(10);
        Do("wait 0.1");
        Assert.True(Shown("Game/earningsPanel"));
        Assert.Equal("0:10", Text("earningsPanel/earnings_Txt"));
        Assert.Equal("25/sec", Text("Game/production_Txt"));

        // The boost runs out and the presents have opened into two more Drill 1.
        Do("wait 12");
        Assert.False(Shown("Game/earningsPanel"));
        Assert.Equal(4, scene.Show().Split("machine GridCell").Length - 1);
        // Four Drill 1 make 8 gold/s, and with +25% that is 10.
        Assert.Equal("10/sec", Text("Game/production_Txt"));
    }

    [Fact]
    public void J11_LevelUp_PanelMoreCellsAndGemRewardOnClose()
    {
        PlayerPrefs_Saves.SavePlayerExp(5);
        // Seed(2, 1, 1) places two Drill 1; merging them makes a Drill 2, not a new highest, so a
        // level-up panel opens instead of the upgrade panel.
        Seed(2, 1, 1);
        Launch();
        // The merge gives 2 exp: 5 + 2 = 7 passes the 6 needed for level 1, which leaves 1.
        Do("down -1 1", "drag 1 1", "up 1 1", "wait 2");
        Assert.False(Shown("MachineUpgrade"));
        Assert.True(Shown("LevelUp"));
        Assert.Equal("2", Text("LevelUp/levelText"));
        Assert.Equal("2", Text("Main/level_Txt"));

        // Five cells: two rows of two and a centred one, the block centred on the origin.
        Assert.Equal(5, GridController.grid.Count);
        Assert.Equal(new Vector2(-1, 2), GridController.grid["GridCell_0"].position);
        Assert.Equal(new Vector2(1, 2), GridController.grid["GridCell_1"].position);
        Assert.Equal(new Vector2(0, -2), GridController.grid["GridCell_4"].position);
        // A machine stands 0.1 above its cell's centre.
        Assert.True(Vector3.Distance(new Vector3(1, 2.1f, 0), GridController.grid["GridCell_1"].currentMachine.transform.position) < 0.01f);

        // The panel is given a second before the close is clicked.
        Do("wait 1");
        Do("click LevelUp/background_Btn");
        Assert.False(Shown("LevelUp"));
        Assert.Equal(WhichGuiIsOpen.Main_Gui, scene.ui.whichGuiIsOpen);
        Do("click Consumables/gems_Btn");
        Assert.True(Shown("Canvas/InApp"));
        // Closing the level-up panel grants 10 gems.
        Assert.Equal("10", Text("gems_Txt"));
        Assert.Equal(10, PlayerPrefs_Saves.LoadGems());
        Assert.Equal(2, PlayerPrefs_Saves.LoadPlayerLevel());
        Assert.Equal(1, PlayerPrefs_Saves.LoadPlayerExp());
    }

    [Fact]
    public void J28_PauseAndQuitSave_RelaunchRestores()
    {
        PlayerPrefs_Saves.SaveGoldenPresents(2);
        // Three Drill 1 in the first three slots; of the two saved presents one opens in the
        // fourth cell and one waits.
        Seed(1, 1, 1, 1);
        Launch();
        Assert.Equal("x1", Text("goldenPresentsPanel/goldenPresents_Txt"));
        Do("wait 8.5");
        // Three trucks have paid 21 each; the present in the fourth cell has opened.
        Assert.Equal(1563, scene.game.gold);

        Do("pause");
        // Pausing writes the gold and the quit time.
        Assert.Equal(1563, PlayerPrefs_Saves.LoadGold());
        Assert.True((DateTime.Now - PlayerPrefs_Saves.LoadQuitTime()).TotalSeconds < 5);

        Do("wait 8");
        var gold = scene.game.gold;
        Relaunch();
        // The relaunch restores the gold the scene held at that moment, not the amount saved at
        // the pause.
        Assert.Equal(gold, PlayerPrefs_Saves.LoadGold());
        Assert.Equal(CalculationUtility.FormatNumber(gold), Text("Game/gold_Txt"));
        var shown = Do("show");
        for (int i = 0; i < 4; i++)
        {
            Assert.Contains("machine GridCell_" + i + " level 1", shown);
            Assert.Contains("truck Truck_" + i + " ", shown);
        }
        // Four Drill 1 at 2 gold/s each.
        Assert.Equal("8/sec", Text("Game/production_Txt"));
        Assert.Equal(1, scene.grid.goldenPresents);
        Assert.Equal("x1", Text("goldenPresentsPanel/goldenPresents_Txt"));
    }

    [Fact]
    public void J29_TestKeys_UpAddsGold_DownForcesGiftOnMainScreen()
    {
        Seed(8);
        Launch();
        Assert.True(Shown("Vip"));
        // On the membership offer the DownArrow key forces no gift; on the main screen it does.
        Do("key DownArrow");
        Assert.False(scene.Get<ExtraGiftManager>().extraGiftGameObject.activeSelf);

        Do("click Vip/close_Btn", "key DownArrow");
        Assert.True(scene.Get<ExtraGiftManager>().extraGiftGameObject.activeSelf);

        Do("key UpArrow", "wait 0.5");
        // Each UpArrow press adds gold: the first shows 1ae, the second 3ae.
        Assert.Equal("1ae", Text("Game/gold_Txt"));
        Do("key UpArrow", "wait 0.5");
        Assert.Equal("3ae", Text("Game/gold_Txt"));
    }

    [Fact]
    public void Rules_CostProductionAndExpGrow()
    {
        // Drill 1 is affordable with the 1500 starting gold.
        Assert.True(CalculationUtility.MachineCostLevel(1, 0) < 1500);
        for (int id = 1; id < Scene.MachineCount; id++)
        {
            Assert.True(CalculationUtility.MachineCostLevel(id + 1, 0) > CalculationUtility.MachineCostLevel(id, 0), "cost by level " + id);
            Assert.True(CalculationUtility.MachineCostLevel(id, 5) > CalculationUtility.MachineCostLevel(id, 4), "cost by purchase " + id);
            // A merged machine must produce more than the two machines it replaces.
            Assert.True(CalculationUtility.MachineProductionLevel(id + 1) > 2 * CalculationUtility.MachineProductionLevel(id), "merge pays " + id);
            Assert.True(CalculationUtility.PlayerCostLevel(id + 1) > CalculationUtility.PlayerCostLevel(id), "exp " + id);
        }
        Assert.Equal(100, CalculationUtility.MachineCostLevel(1, 0));
        // One purchase raises Drill 1 from 100 to 115, 15% more.
        Assert.Equal(115, CalculationUtility.MachineCostLevel(1, 1));
        // Level 1 needs 6 exp.
        Assert.Equal(6, CalculationUtility.PlayerCostLevel(1));
    }

    [Fact]
    public void Rules_FormatNumber()
    {
        // Below 10000 values are whole numbers with group separators; above, they show a suffix
        // with at most two decimals, cut rather than rounded (12345 → 12.34K, 999999 → 999.99K),
        // and letter pairs follow T.
        var cases = new (double value, string text)[]
        {
            (0, "0"), (999.4, "999"), (1500, "1,500"), (9999.4, "9,999"), (10000, "10K"), (12345, "12.34K"),
            (999999, "999.99K"), (1E+6, "1M"), (2.5E+9, "2.5B"), (1E+12, "1T"), (1E+15, "1aa"), (1E+18, "1ab"),
            (1E+27, "1ae"), (1E+93, "1ba"), (double.MaxValue, "179.76dt"),
        };
        foreach (var (value, text) in cases) Assert.Equal(text, CalculationUtility.FormatNumber(value));
    }
}
