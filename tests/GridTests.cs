// The grid's jobs: tutorial, quick buy, presents, moves, merges, trash and golden presents, and the
// rules under them: the cell layout, the present setups and the tutorial's resume.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test writes the saves it needs on top of GameTest's blank ones and launches. It then drives
/// the scene with pointer, click, key and wait commands and checks both the live grid and what was
/// saved.
/// </summary>
public class GridTests : GameTest
{
    // Cell centres of the 4-cell grid (player level 1), the trash, and a point off the grid.
    const string C0 = "-1 1", C1 = "1 1", C2 = "-1 -1", C3 = "1 -1", TrashAt = "0 -7.4", OffGrid = "0 4";

    /// <summary>
    /// GridController.grid is keyed by cell name, so cell i is GridCell_i; being static, it holds
    /// whatever grid the last launch built.
    /// </summary>
    static GridCell Cell(int i) => GridController.grid["GridCell_" + i];
    /// <summary>
    /// 0 when the cell holds no machine, else the machine's GetIntID; the asserts compare it with
    /// the same 1-based levels SaveMachines writes.
    /// </summary>
    static int Level(int i) => Cell(i).currentMachine?.GetIntID() ?? 0;
    static bool HasPresent(int i) => Cell(i).currentPresent != null;
    static bool AnyPresent() => GridController.grid.Values.Any(c => c.currentPresent != null);
    static bool TruckThere(string name) => Engine.AllObjects.Any(o => o.name == name && o.GetComponent<Truck>() != null);
    /// <summary>
    /// Reads the saved slot rather than the live grid, so a move or merge passes only if it was
    /// also written to the saves.
    /// </summary>
    static int Slot(int i) => PlayerPrefs_Saves.LoadParkingSlot(i);

    /// <summary>
    /// One pointer gesture: press at the first point, then drag to and release at the second, with
    /// no wait between.
    /// </summary>
    void Drag(string from, string to) => Do("down " + from, "drag " + to, "up " + to);

    /// <summary>Saves machines of these 1-based levels on cells 0, 1, ... (0 leaves a cell empty).</summary>
    static void SaveMachines(params int[] levels)
    {
        // Entry i goes to slot i, so SaveMachines(0, 0, 1, 2) leaves cells 0 and 1 empty.
        for (int i = 0; i < levels.Length; i++) PlayerPrefs_Saves.SaveParkingSlot(i, levels[i]);
        // The highest machine is set to cover every saved level; a call with no levels would throw
        // here, since Max has nothing to compare.
        PlayerPrefs_Saves.SaveHighestMachine(levels.Max());
        PlayerPrefs.Save();
    }

    [Fact]
    public void J2_Tutorial_PlaysItsStepsSavesAndResumes()
    {
        // No tutorial progress is saved, so the game starts at step 0 with the quick-buy arrow.
        Launch(false);
        var tutorial = scene.Get<TutorialManager>();
        Assert.True(tutorial.isTutorial);
        Assert.True(Shown("quickBuyArrow"));
        Assert.False(Shown("Main/shop_Btn"));
        Assert.False(Shown("Main/quests_Btn"));

        Do("click buyMachine_Btn", "wait 1.5");
        Assert.Equal(1, Level(0));
        Assert.True(HasPresent(1));
        Assert.False(Shown("quickBuyArrow"));
        Assert.True(tutorial.unlockPresentArrow.activeSelf);
        // While the present waits to be opened, the buy button refuses the press, and
        // scene.Command reports that as text.
        Assert.Equal("not clickable: buyMachine_Btn", Do("click buyMachine_Btn"));

        Do("tap " + C1, "wait 1");
        Assert.Equal(1, Level(1));
        Assert.True(tutorial.mergeArrow.activeSelf);
        Assert.Equal(2, PlayerPrefs_Settings.LoadTutorialProgress());

        Drag(C0, C1);
        // The merge opens the upgrade panel, which has to be closed through its background before
        // the shop step is checked.
        Do("wait 3", "click MachineUpgrade/background_Btn", "wait 0.5");
        Assert.Equal(2, Level(1));
        Assert.False(tutorial.mergeArrow.activeSelf);
        Assert.True(Shown("openShopArrow"));
        Assert.True(Shown("Main/shop_Btn"));
        Assert.Equal(3, PlayerPrefs_Settings.LoadTutorialProgress());

        // Quit at the shop step: the next start resumes there, with the machine back on its cell.
        Relaunch();
        // Relaunch loads a new scene, so the TutorialManager fetched before it is stale.
        tutorial = scene.Get<TutorialManager>();
        Assert.True(tutorial.isTutorial);
        Assert.Equal(2, Level(1));
        Assert.True(Shown("openShopArrow"));
        Assert.True(Shown("Main/shop_Btn"));
        Assert.False(Shown("Main/quests_Btn"));

        Do("click Main/shop_Btn", "wait 1");
        Assert.False(Shown("openShopArrow"));
        Assert.Equal(4, PlayerPrefs_Settings.LoadTutorialProgress());
        Do("click Shop/back_Btn", "wait 0.5");
        // Leaving the shop ends the tutorial and saves step 6 straight after step 4.
        Assert.False(tutorial.isTutorial);
        Assert.Equal(6, PlayerPrefs_Settings.LoadTutorialProgress());
        Assert.True(Shown("Main/quests_Btn") && Shown("Main/leaderBoard_Btn") && Shown("Main/vip_Btn"));
        // An accepted click returns no text; cell 0, emptied by the merge, is the first free cell
        // and takes the machine.
        Assert.Equal(string.Empty, Do("click buyMachine_Btn"));
        Assert.Equal(1, Level(0));
    }

    [Fact]
    public void J3_QuickBuy_PriceRisesPoorBuysNothingFullGridAlerts()
    {
        PlayerPrefs_Saves.SaveGold(250);
        SaveMachines(3, 4);
        Launch();
        Assert.Equal("100", Text("buyMachine_Txt"));

        // Each buy puts a level-1 machine in the first free cell and raises the price, 100 → 115 →
        // 132; gold goes 250 − 100 − 115 = 35.
        Do("click buyMachine_Btn");
        Assert.Equal(1, Level(2));
        Assert.Equal("115", Text("buyMachine_Txt"));
        Do("click buyMachine_Btn");
        Assert.Equal(1, Level(3));
        Assert.Equal("132", Text("buyMachine_Txt"));
        Assert.Equal(35, scene.game.gold);

        // 35 gold for a 132 machine: the button does not take the press and nothing is bought.
        Assert.Equal("not clickable: buyMachine_Btn", Do("click buyMachine_Btn"));
        Assert.Equal(35, scene.game.gold);

        // Rich enough but the grid is full: the alert opens, nothing is charged; any press closes it.
        Do("key UpArrow");
        // Gold is read after the key press, so the compare below catches only a charge made by the
        // click.
        double gold = scene.game.gold;
        Do("click buyMachine_Btn", "wait 0.2");
        Assert.True(Shown("Canvas/Alert"));
        Assert.Equal(gold, scene.game.gold);
        Assert.Equal("132", Text("buyMachine_Txt"));
        // The tap lands at OffGrid's point, away from every cell.
        Do("tap 0 4");
        Assert.False(Shown("Canvas/Alert"));
    }

    [Fact]
    public void J4_Presents_ShopDropsOpenByTapOrTimeTimedGiftWaitsForACell()
    {
        // Cells 0 and 1 start empty and the highest machine is 2, which sets the timed gift's
        // delay below.
        SaveMachines(0, 0, 1, 2);
        Launch();

        Do("click Main/shop_Btn", "wait 1", "click Machine 1 Button /buy_Btn", "click Shop/back_Btn");
        Assert.True(HasPresent(0));
        // The shop's machine 1 takes 100 of the 1,500 starting gold.
        Assert.Equal(1400, scene.game.gold);
        // The present needs time to land before a tap opens it.
        Do("wait 1.2", "tap " + C0, "wait 0.5");
        Assert.False(HasPresent(0));
        Assert.Equal(1, Level(0));

        Do("click Main/shop_Btn", "wait 1", "click Machine 1 Button /buy_Btn", "click Shop/back_Btn");
        Assert.True(HasPresent(1));
        // Left alone, the second present is still closed after 7 s and has opened itself by 8.5 s.
        Do("wait 7");
        Assert.True(HasPresent(1));
        Do("wait 1.5");
        Assert.Equal(1, Level(1));

        // The timed gift (20 to 30 s for highest machine 2) finds the grid full and waits.
        Do("wait 20");
        Assert.False(AnyPresent());
        // The merge frees cell 0, and the waiting gift drops into it as a level-1 present.
        Drag(C0, C1);
        Do("wait 1");
        Assert.Equal(2, Level(1));
        Assert.True(HasPresent(0));
        Assert.Equal(1, Cell(0).currentPresent.GetIntID());
        Do("wait 9");
        Assert.Equal(1, Level(0));
    }

    [Fact]
    public void J5_Move_EmptyCellSwapAndBadDropsGoBack()
    {
        SaveMachines(1, 2);
        Launch();

        // A drop on an empty cell moves the machine, and both slots are rewritten.
        Drag(C0, C2);
        Do("wait 0.5");
        Assert.Equal(0, Level(0));
        Assert.Equal(1, Level(2));
        Assert.Equal(0, Slot(0));
        Assert.Equal(1, Slot(2));

        // Levels 1 and 2 don't merge, so the two machines trade cells.
        Drag(C2, C1);
        Do("wait 0.5");
        Assert.Equal(1, Level(1));
        Assert.Equal(2, Level(2));
        Assert.Equal(1, Slot(1));
        Assert.Equal(2, Slot(2));

        // A shop present falls into cell 0: dropped on it while it falls (locked), then once it lies there.
        Do("click Main/shop_Btn", "wait 1", "click Machine 1 Button /buy_Btn", "click Shop/back_Btn");
        Assert.True(Cell(0).isLocked);
        // The drop on the locked cell sends the machine back, and the present still lands.
        Drag(C1, C0);
        Do("wait 1.5");
        Assert.True(HasPresent(0));
        // A drop on the landed present and a drop off the grid also send the machine back to cell
        // 1.
        Drag(C1, C0);
        Do("wait 0.5");
        Assert.True(HasPresent(0));
        Drag(C1, OffGrid);
        Do("wait 0.5");
        Assert.Equal(1, Level(1));
        Assert.Equal(2, Level(2));
        Assert.Equal(1, Slot(1));
        // The machine is back at its resting point, 0.1 above C1's centre (1, 1).
        Assert.True(Vector3.Distance(new Vector3(1, 1.1f, 0), Cell(1).currentMachine.transform.position) < 0.01f);
    }

    [Fact]
    public void J6_Merge_NextLevelExpQuestsAndTrucks()
    {
        // Player level 2 gives 5 cells, since the layout test below maps player level cells − 3 to
        // that many cells.
        PlayerPrefs_Saves.SavePlayerLevel(2);
        PlayerPrefs_Saves.SaveParkingSlot(0, 3);
        PlayerPrefs_Saves.SaveParkingSlot(1, 3);
        PlayerPrefs_Saves.SaveHighestMachine(5);
        PlayerPrefs.Save();
        Launch();
        // The quest counters are read before the merge, so the change in each can be checked.
        string merges = PlayerPrefs_Quests.Load_Merge_Machines()[1], level4 = PlayerPrefs_Quests.Load_Get_LvL_4_Machines()[1];
        Do("wait 2");
        // With two machines saved, Truck_0 and Truck_1 are out after 2 s.
        Assert.True(TruckThere("Truck_0") && TruckThere("Truck_1"));

        // With 5 cells the first row is at y = 2.
        Drag("-1 2", "1 2");
        Do("wait 1");
        Assert.Equal(0, Level(0));
        Assert.Equal(4, Level(1));
        Assert.Equal(4, Slot(1));
        Assert.Equal(0, Slot(0));
        // Unlike the tutorial's first merge, this one, to level 4 under the saved highest of 5,
        // opens no upgrade panel.
        Assert.False(Shown("Canvas/MachineUpgrade"));
        Assert.Equal("0", merges);
        Assert.Equal("1", PlayerPrefs_Quests.Load_Merge_Machines()[1]);
        Assert.Equal("0", level4);
        Assert.Equal("1", PlayerPrefs_Quests.Load_Get_LvL_4_Machines()[1]);

        // After 14 s the merge has paid 6 exp, and both earlier trucks are gone, leaving Truck_2
        // as the only one.
        Do("wait 14");
        Assert.Equal(6, scene.game.playerExp);
        Assert.False(TruckThere("Truck_0") || TruckThere("Truck_1"));
        Assert.True(TruckThere("Truck_2"));
        Assert.Equal(1, Engine.AllObjects.Count(o => o.GetComponent<Truck>() != null));
    }

    [Fact]
    public void J8_Trash_PaysCostOverHundredCappedTruckLeavesWaitingPresentTakesCell()
    {
        // All four cells are full and the highest machine is 12.
        SaveMachines(12, 4, 2, 1);
        Launch();
        // The timed gift (40 to 60 s for highest machine 12) finds the grid full.
        Do("wait 61");
        Assert.False(AnyPresent());

        double gold = scene.game.gold;
        // Trashing the level-4 machine pays 27 gold, and the waiting gift takes the freed cell
        // with no wait.
        Drag(C1, TrashAt);
        Assert.Equal(27, scene.game.gold - gold);
        Assert.Equal(0, Level(1));
        Assert.True(HasPresent(1));

        gold = scene.game.gold;
        // The level-12 machine pays 100,000; no gift is left to fill cell 0, and its slot is saved
        // empty.
        Drag(C0, TrashAt);
        Assert.Equal(100000, scene.game.gold - gold);
        Assert.Equal(0, Level(0));
        Assert.False(HasPresent(0));
        Assert.Equal(0, Slot(0));

        Do("wait 12");
        Assert.False(TruckThere("Truck_0") || TruckThere("Truck_1"));
        Assert.True(TruckThere("Truck_2") && TruckThere("Truck_3"));
    }

    [Fact]
    public void J26_GoldenPresents_CountedHandedOutAsCellsFreeKeptOverQuit()
    {
        // All four cells are full, so neither golden present can be placed and the panel counts
        // both.
        SaveMachines(1, 2, 3, 4);
        PlayerPrefs_Saves.SaveGoldenPresents(2);
        PlayerPrefs.Save();
        Launch();
        Assert.True(Shown("goldenPresentsPanel"));
        Assert.Equal("x2", Text("goldenPresents_Txt"));
        Assert.False(AnyPresent());

        // The trash frees cell 3, a golden present takes it at once, and the count drops to x1.
        Drag(C3, TrashAt);
        Assert.True(HasPresent(3));
        Assert.Equal("x1", Text("goldenPresents_Txt"));

        // The 10 s wait lets that present open into a machine before the quit; the remaining count
        // of 1 survives the relaunch.
        Do("wait 10");
        Relaunch();
        Assert.Equal(1, PlayerPrefs_Saves.LoadGoldenPresents());
        Assert.Equal("x1", Text("goldenPresents_Txt"));
        Assert.True(Level(3) > 0);
        // The last golden present fills cell 0, and with none left the panel hides.
        Drag(C0, TrashAt);
        Assert.True(HasPresent(0));
        Assert.False(Shown("goldenPresentsPanel"));
    }

    [Fact]
    public void GoldenPresents_ThatAllFitAtStart_LeaveNoCountShown()
    {
        // With four empty cells, both golden presents are placed at start, on cells 0 and 1.
        PlayerPrefs_Saves.SaveGoldenPresents(2);
        PlayerPrefs.Save();
        Launch();
        Assert.True(HasPresent(0) && HasPresent(1));
        Assert.False(Shown("goldenPresentsPanel"));
    }

    [Fact]
    public void GridLayout_RowsOfTwoThreeWideRowsAndACentredSingle()
    {
        // Row widths from the top for 4..15 cells; rows are 2 apart and centred on y = 0.
        string[] rows = { "22", "221", "222", "2221", "2222", "22221", "22222", "32222", "33222", "33322", "33332", "33333" };
        // Player level cells − 3 gives that many cells; level 1 is the 4-cell grid.
        for (int cells = 4; cells <= 15; cells++)
        {
            // Every launch saves tutorial progress and game state, so the saves are wiped before
            // the next size.
            PlayerPrefs.DeleteAll();
            PlayerPrefs_Saves.SavePlayerLevel(cells - 3);
            Launch();
            var widths = rows[cells - 4];
            var expected = new List<Vector2>();
            for (int r = 0; r < widths.Length; r++)
            {
                int w = widths[r] - '0';
                // x is 0 for a single cell, −1 and 1 for two, and −2, 0 and 2 for three. With 5
                // cells, "221" gives (−1, 2), (1, 2), (−1, 0), (1, 0) and (0, −2).
                for (int c = 0; c < w; c++) expected.Add(new Vector2(w == 1 ? 0 : w == 2 ? 2 * c - 1 : 2 * c - 2, widths.Length - 1 - 2 * r));
            }
            Assert.Equal(cells, GridController.grid.Count);
            for (int i = 0; i < cells; i++) Assert.True(expected[i] == Cell(i).position, cells + " cells: GridCell_" + i + " at " + Cell(i).position);
            // Checking each size pins a logged error to the grid that caused it, rather than
            // leaving it to Dispose.
            Assert.Equal(0, Engine.ErrorCount);
        }
    }

    [Fact]
    public void PresentSetups_SpawnLevelsAndTheSetupForEachHighestMachine()
    {
        // min, max, distance, highest machine -> every 0-based level that comes out.
        var cases = new[] { (1, 1, 0, 2, "0"), (2, 6, 3, 12, "1 2 3 4 5"), (2, 6, 3, 8, "1 2 3 4"), (1, 3, 2, 4, "0 1") };
        // A fixed seed makes the 300 draws, and so the levels seen, the same on each run.
        UnityEngine.Random.InitState(1);
        // Between the second and third cases only the highest machine changes, 12 to 8, and the
        // top level drawn drops from 5 to 4.
        foreach (var (min, max, distance, highest, levels) in cases)
        {
            var setup = new PresentSetup { minSpawnLevel = min, maxSpawnLevel = max, minSpawnLevelDistance = distance, currentMaxMachineLevel = highest };
            // Keeps the distinct levels from 300 draws, sorted, so the join matches the expected
            // string.
            var seen = new SortedSet<int>(Enumerable.Range(0, 300).Select(_ => setup.GetRandomSpawnLevel()));
            Assert.Equal(levels, string.Join(" ", seen));
        }

        // A launch is needed to get the grid's own presentSetups.
        Launch();
        var grid = scene.grid;
        // Highest machine -> the setup chosen (-1: none); 60 lies above the last setup's range.
        var choices = new[] { (0, -1), (1, 0), (3, 0), (4, 1), (7, 1), (8, 2), (15, 2), (16, 3), (30, 3), (31, 4), (51, 4), (60, 4) };
        foreach (var (highest, index) in choices)
        {
            // Zeroing every setup lets FindIndex spot the one GetPresentSetup wrote the highest
            // machine into. With highest 0 all of them hold 0, so the highest > 0 guard yields −1.
            foreach (var s in grid.presentSetups) s.currentMaxMachineLevel = 0;
            scene.game.highestMachine = highest;
            grid.GetPresentSetup();
            // For example, highest 8 must mark setup 2, and highest 7 setup 1.
            Assert.Equal(index, Array.FindIndex(grid.presentSetups, s => s.currentMaxMachineLevel == highest && highest > 0));
        }
    }

    [Fact]
    public void Tutorial_ResumesFromEachSavedStep()
    {
        // Saved step -> arrow shown (q quick buy, p present, m merge, s shop, - none), shop and
        // quests buttons shown, tutorial running, step saved after the start, buy button usable.
        var steps = new[]
        {
            ("q", false, false, true, 0, true), ("p", false, false, true, 2, false), ("m", false, false, true, 2, false),
            ("s", true, false, true, 3, false), ("-", true, false, true, 4, true), ("-", true, true, false, 6, true),
            ("-", true, true, false, 6, true),
        };
        for (int step = 0; step <= 6; step++)
        {
            // Saved step 5 resumes as finished and saves 6, and saved step 4 runs on with no
            // arrow.
            var (arrow, shop, quests, running, saved, buy) = steps[step];
            PlayerPrefs.DeleteAll();
            PlayerPrefs_Settings.SaveTutorialProgress(step);
            // Before step 3, cell 0 has a level-1 machine and cell 1 gets a second one only at
            // step 2, the merge step. From step 3 on, cell 1 holds the merge's level 2; cell 2
            // always has level 1.
            SaveMachines(step >= 3 ? 0 : 1, step >= 3 ? 2 : step == 2 ? 1 : 0, 1);
            Launch(false);
            var tutorial = scene.Get<TutorialManager>();
            // Arrows are checked in this order, so only the first one shown is reported.
            string shown = Shown("quickBuyArrow") ? "q" : tutorial.unlockPresentArrow.activeSelf ? "p" : tutorial.mergeArrow.activeSelf ? "m" : Shown("openShopArrow") ? "s" : "-";
            string at = "saved step " + step;
            Assert.True(arrow == shown, at + ": arrow " + shown);
            Assert.True(shop == Shown("Main/shop_Btn"), at + ": shop button");
            Assert.True(quests == Shown("Main/quests_Btn"), at + ": quests button");
            Assert.True(running == tutorial.isTutorial, at + ": tutorial running");
            Assert.True(saved == PlayerPrefs_Settings.LoadTutorialProgress(), at + ": saved " + PlayerPrefs_Settings.LoadTutorialProgress());
            Assert.True(buy == scene.ui.main_Gui.buyMachine_Btn.enabled, at + ": buy button");
            // This parses as (step == 1) == HasPresent(1): only saved step 1 has an unopened
            // present on GridCell_1.
            Assert.True(step == 1 == HasPresent(1), at + ": present on GridCell_1");

            // Before the merge step is done, cells from GridCell_2 on ignore the pointer; after it they take it.
            Drag(C2, C3);
            Do("wait 0.5");
            // The level-1 machine on GridCell_2 reaches the empty GridCell_3 only from step 3 on.
            Assert.True((step >= 3) == (Level(3) == 1), at + ": a drag from GridCell_2 " + (Level(3) == 1 ? "moved" : "did nothing"));
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}
