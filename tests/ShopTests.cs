// The shop (machines and boost tabs), the time warp, the x2 speed boost, the ad machine and the
// interstitial on shop close.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shop tests: Start writes fresh saves and loads the scene, the helpers read rows, sprites and
/// clickability, and each test checks prices, unlocks, boosts, ads and the time warp.
/// </summary>
public class ShopTests : GameTest
{
    /// <summary>
    /// The name text shown on rows above the highest machine.
    /// </summary>
    const string Unknown = "??????????????";

    /// <summary>
    /// Writes the saves, marks the tutorial done and saves it all to the file before the start
    /// reads it (a fresh scene reloads PlayerPrefs from the file).
    /// </summary>
    void Start(int highest = 1, double gold = 1500, int gems = 0, int level = 1, int tutorial = 6, Action saves = null, params int[] slots)
    {
        // Only when a scene is already loaded, as on a second Start in one test, are the earlier
        // saves wiped; the saves callback runs after this so its values survive.
        if (scene != null) PlayerPrefs.DeleteAll();
        saves?.Invoke();
        PlayerPrefs_Saves.SaveHighestMachine(highest);
        PlayerPrefs_Saves.SaveGold(gold);
        // The gem save adds to the stored count, so the difference from the loaded value is passed
        // to land on exactly gems; the level below works the same way.
        PlayerPrefs_Saves.SaveGems(gems - PlayerPrefs_Saves.LoadGems());
        if (level > 1) PlayerPrefs_Saves.SavePlayerLevel(level - PlayerPrefs_Saves.LoadPlayerLevel());
        for (int i = 0; i < slots.Length; i++) PlayerPrefs_Saves.SaveParkingSlot(i, slots[i]);
        PlayerPrefs_Settings.SaveTutorialProgress(tutorial);
        PlayerPrefs.Save();
        scene = Scene.Load(1);
        // 1.5 s lets start-up finish before the test acts.
        Engine.Run(1.5f);
    }

    /// <summary>
    /// Row names end with a space before the slash, and the path keeps it.
    /// </summary>
    static string Row(int machine) => "machinesContent/Machine " + machine + " Button /";
    string Cost(int machine) => Text(Row(machine) + "buy_Btn/cost_Txt");
    /// <summary>
    /// Null when the image has no sprite.
    /// </summary>
    string ButtonSprite(string path) => scene.Find(path).GetComponent<Image>().sprite?.name;
    bool Clickable(string path) => Engine.CanClick(scene.Find(path).GetComponent<Button>());
    string Gold => Text("goldGroup/gold_Txt");
    string Gems => Text("gems_Btn/gems_Txt");

    CustomPresent PresentOfLevel(int level) =>
        GridController.grid.Values.Select(c => c.currentPresent).FirstOrDefault(p => p != null && p.GetIntID() == level);

    int MachinesOfLevel(int level) =>
        GridController.grid.Values.Count(c => c.currentMachine != null && c.currentMachine.GetIntID() == level);

    void OpenShop() => Assert.Equal(string.Empty, Do("click shop_Btn", "wait 0.5"));

    /// <summary>
    /// The path length the first truck drives in the given time.
    /// </summary>
    float Travel(float seconds)
    {
        // The first active truck in the engine's object list.
        var truck = Engine.AllObjects.Select(o => o.GetComponent<Truck>()).First(t => t != null && t.gameObject.activeInHierarchy).transform;
        float distance = 0;
        var last = truck.position;
        // The engine is stepped 30 times per second of time, adding the distance covered in each
        // step, so curves count in full.
        for (int i = 0; i < Mathf.RoundToInt(seconds * 30); i++)
        {
            Engine.Step();
            distance += Vector3.Distance(last, truck.position);
            last = truck.position;
        }
        return distance;
    }

    [Fact]
    public void J12_ShopMachines_BuyWithGoldOrGems_LockedRows_DiscountBadges()
    {
        PlayerPrefs_Saves.SaveCostReduction(2);
        Start(highest: 10, gold: 30000, gems: 100);
        OpenShop();
        Assert.Equal(WhichGuiIsOpen.Shop_Gui, scene.ui.whichGuiIsOpen);

        // Gold row with the 25% discount and its badge; gem row at highest - 3 without a badge.
        Assert.Equal("6,075", Cost(5));
        Assert.True(Shown(Row(5) + "buy_Btn/discount_Img"));
        Assert.Equal("discount_25", ButtonSprite(Row(5) + "buy_Btn/discount_Img"));
        // With highest 10, rows 7 and 8 sell for gems at 5 × the row number: 35.
        Assert.Equal("35", Cost(7));
        Assert.False(Shown(Row(7) + "buy_Btn/discount_Img"));
        // An owned level above the gold rows is named but not for sale; above the highest all is hidden.
        Assert.Equal("Drill 9", Text(Row(9) + "name_Txt"));
        // Row 9 is owned and named but sits above the gold rows, so it has no price and can't be
        // pressed.
        Assert.Equal(string.Empty, Cost(9));
        Assert.Equal("not clickable: " + Row(9) + "buy_Btn", Do("click " + Row(9) + "buy_Btn"));
        Assert.Equal(Unknown, Text(Row(11) + "name_Txt"));
        Assert.Equal("not clickable: " + Row(11) + "buy_Btn", Do("click " + Row(11) + "buy_Btn"));

        Do("click " + Row(5) + "buy_Btn", "wait 0.5");
        // 30000 - 6075 = 23925, shown as 23.92K.
        Assert.Equal("23.92K", Gold);
        // One purchase raises the base to 8100 × 1.15 = 9315; 75% of that is 6986.25, shown as
        // 6,986.
        Assert.Equal("6,986", Cost(5));
        Assert.NotNull(PresentOfLevel(5));

        Do("click " + Row(7) + "buy_Btn", "wait 0.5");
        Assert.Equal("65", Gems);
        Assert.Equal("23.92K", Gold);
        Assert.NotNull(PresentOfLevel(7));

        // After 9 s both presents have opened into machines.
        Do("wait 9");
        Assert.Equal(1, MachinesOfLevel(5));
        Assert.Equal(1, MachinesOfLevel(7));
        Assert.Equal(65, PlayerPrefs_Saves.LoadGems());
    }

    [Fact]
    public void J13_ShopOther_BoostTiersBoughtInOrderWithGold()
    {
        Start(gold: 600000);
        OpenShop();
        Do("click Shop/other_Btn");
        Assert.True(Shown("otherPanel"));
        Assert.False(Shown("machinesPanel"));
        Assert.Equal("+10%", Text("Speed_Boost_LvL_1/bonus_Txt"));
        Assert.Equal("+60%", Text("Speed_Boost_LvL_3/bonus_Txt"));
        Assert.Equal("-45%", Text("Cost_Reduction_Lvl_3/bonus_Txt"));
        Assert.Equal("10K", Text("Speed_Boost_LvL_1/buy_Btn/price_Txt"));
        // A tier's price stays blank until the tier before it is bought.
        Assert.Equal(string.Empty, Text("Speed_Boost_LvL_2/buy_Btn/price_Txt"));

        // Tier 2 before tier 1 buys nothing.
        Do("click Speed_Boost_LvL_2/buy_Btn", "wait 0.5");
        Assert.Equal("600K", Gold);
        Assert.Equal(0, PlayerPrefs_Saves.LoadSpeedBoost());

        Do("click Speed_Boost_LvL_1/buy_Btn", "wait 0.5");
        Assert.Equal("590K", Gold);
        Assert.Equal(1, PlayerPrefs_Saves.LoadSpeedBoost());
        Assert.True(Shown("Speed_Boost_LvL_1/done"));
        Assert.False(Shown("Speed_Boost_LvL_1/buy_Btn"));
        Assert.Equal("+10%", Text("Game/boostPanel/boost_Txt"));
        // Buying tier 1 reveals tier 2's price.
        Assert.Equal("500K", Text("Speed_Boost_LvL_2/buy_Btn/price_Txt"));

        Do("click Speed_Boost_LvL_2/buy_Btn", "wait 0.5");
        // 590K - 500K = 90K.
        Assert.Equal("90K", Gold);
        Assert.Equal(2, PlayerPrefs_Saves.LoadSpeedBoost());
        Assert.Equal("+25%", Text("Game/boostPanel/boost_Txt"));

        Do("click Cost_Reduction_Lvl_1/buy_Btn", "wait 0.5");
        // The first cost reduction tier costs 25K.
        Assert.Equal("65K", Gold);
        Assert.Equal(1, PlayerPrefs_Saves.LoadCostReduction());
        Assert.Equal("-10%", Text("Game/discountPanel/discount_Txt"));
        Do("click Shop/machines_Btn");
        Assert.True(Shown(Row(1) + "buy_Btn/discount_Img"));
        Assert.Equal("discount_10", ButtonSprite(Row(1) + "buy_Btn/discount_Img"));
    }

    [Fact]
    public void J14_TimeWarp_GivesOfflineProductionForGems_TooFewOpensGemStore()
    {
        // One machine of level 3: 13 gold a second offline.
        Start(highest: 4, gems: 100, slots: 3);
        Do("click timeWarp_Btn", "wait 0.5");
        Assert.Equal("187.2K", Text("reward4Hours_Txt"));
        Assert.Equal("1.12M", Text("reward1Day_Txt"));
        Assert.Equal("2.24M", Text("reward2Days_Txt"));

        Do("click warp4Hours_Btn", "wait 0.5");
        // 1500 + 187200 = 188700; the four-hour warp costs 20 gems.
        Assert.Equal("188.7K", Gold);
        Assert.Equal("80", Gems);
        Assert.Equal("+ 187.2K Gold", Text("Reward/reward_Text"));
        Assert.Equal(188700, PlayerPrefs_Saves.LoadGold());

        // 2 days cost 150 gems: the gem store opens and nothing is paid.
        Do("click warp2Days_Btn", "wait 0.5");
        // Two days cost 150 gems, more than the 80 held, so the gem store opens instead.
        Assert.True(Shown("inAppPanel"));
        Assert.Equal(WhichGuiIsOpen.InApp_Gui, scene.ui.whichGuiIsOpen);
        Assert.Equal("80", Gems);
        Assert.Equal("188.7K", Gold);
    }

    [Fact]
    public void J15_SpeedBoost_AddTimeByGemsOrAd_CountsDown_TrucksFaster()
    {
        Advertisement.Shown.Clear();
        Start(highest: 3, gems: 100, slots: 1);
        Do("wait 2");
        // With no boost running, the button shows its label instead of a time.
        Assert.Equal("Speed x2", Text("boost_Btn/timeRemainingOut_Txt"));
        float normal = Travel(1);

        Do("click boost_Btn", "wait 0.5", "click Boost/gems_Btn");
        // One five-minute extra costs 10 gems.
        Assert.Equal("90", Gems);
        Assert.Equal("5:00", Text("boost_Btn/timeRemainingOut_Txt"));
        Assert.Equal(" Speed Boost X2", Text("Reward/reward_Text"));
        float boosted = Travel(1);
        // The boosted truck covers about twice the distance in the same second.
        Assert.InRange(boosted / normal, 1.8f, 2.2f);

        Do("click Boost/watchAds_Btn");
        Assert.Equal(new[] { "rewardedVideo" }, Advertisement.Shown);
        Assert.Equal("90", Gems);
        // 300 s, less the second driven, plus 300 s.
        Assert.Equal("9:59", Text("boost_Btn/timeRemainingOut_Txt"));
        Do("wait 2.1");
        // 2.1 s later the timer reads two seconds less.
        Assert.Equal("9:57", Text("boost_Btn/timeRemainingOut_Txt"));
    }

    [Fact]
    public void J21_AdMachine_AfterMovesRowSixBelowHighestGivesGoldenPresent()
    {
        Advertisement.Shown.Clear();
        Start(highest: 10, gold: 100000, level: 12);
        int moves = scene.Get<MachineAdManager>().movesForAd;
        // One purchase short of movesForAd leaves the badge off; the final purchase turns it on.
        for (int i = 0; i < moves - 1; i++) Do("click buyMachine_Btn");
        Assert.False(Shown("shop_Btn/AdBadge"));
        Do("click buyMachine_Btn");
        Assert.True(Shown("shop_Btn/AdBadge"));

        OpenShop();
        // With highest 10, the ad offer lands on row 5, whose index 4 is six below the highest.
        Assert.Equal("buttonAd", ButtonSprite(Row(5) + "buy_Btn"));
        Assert.Equal(string.Empty, Cost(5));
        string gold = Gold;
        Do("click " + Row(5) + "buy_Btn", "wait 0.5");
        Assert.Equal(new[] { "rewardedVideo" }, Advertisement.Shown);
        Assert.Equal("Drill 5", Text("Reward/reward_Text"));
        var present = PresentOfLevel(5);
        Assert.NotNull(present);
        Assert.StartsWith("PresentGoldenGift", present.gameObject.name);
        // The ad gives a golden present of that level without spending gold.
        Assert.Equal(gold, Gold);
        // The offer is used up: the row sells for gold again and the badge goes.
        Assert.False(Shown("shop_Btn/AdBadge"));
        Assert.Equal("buttonGold", ButtonSprite(Row(5) + "buy_Btn"));
        // Row 5 returns to its full gold price of 8,100.
        Assert.Equal("8,100", Cost(5));

        Do("wait 9");
        Assert.Equal(1, MachinesOfLevel(5));
    }

    [Fact]
    public void J25_Interstitial_OnEveryThirdShopClose()
    {
        Advertisement.Shown.Clear();
        Start();
        var shown = new bool[6];
        for (int i = 0; i < 6; i++)
        {
            int before = Advertisement.Shown.Count;
            OpenShop();
            Do("click Shop/back_Btn", "wait 0.2");
            Assert.Equal(WhichGuiIsOpen.Main_Gui, scene.ui.whichGuiIsOpen);
            // An ad counts as shown when the list has grown during that open and close.
            shown[i] = Advertisement.Shown.Count > before;
        }
        // Ads play on the first and fourth closes, every third close from the first.
        Assert.Equal(new[] { true, false, false, true, false, false }, shown);
        Assert.All(Advertisement.Shown, p => Assert.Equal("video", p));
    }

    [Fact]
    public void Interstitial_NotWithoutAdsNorInTheTutorial()
    {
        Advertisement.Shown.Clear();
        // With ads turned off in the saves, no shop close plays an ad.
        PlayerPrefs_Saves.SaveCanShowAds(false);
        Start();
        for (int i = 0; i < 4; i++) Do("click shop_Btn", "wait 0.5", "click Shop/back_Btn");
        Assert.Empty(Advertisement.Shown);

        // At the tutorial's shop step the close is no ad; the first close after it is.
        PlayerPrefs.DeleteAll();
        Start(tutorial: 3);
        // Tutorial progress 3 leaves the tutorial running at its shop step.
        Assert.True(scene.Get<TutorialManager>().isTutorial);
        Do("click shop_Btn", "wait 0.5", "click Shop/back_Btn");
        Assert.Empty(Advertisement.Shown);
        // Closing the shop at that step ends the tutorial; the next close is the first in the ad
        // cycle and plays one.
        Assert.False(scene.Get<TutorialManager>().isTutorial);
        Do("click shop_Btn", "wait 0.5", "click Shop/back_Btn");
        Assert.Equal(new[] { "video" }, Advertisement.Shown);
    }

    [Fact]
    public void ShopRows_UnlockByHighestMachine()
    {
        // Highests both below and above 8 are covered, since gem rows exist only from 8 upwards.
        foreach (int highest in new[] { 1, 5, 7, 8, 12 })
        {
            Start(highest: highest, gold: 1E+9);
            OpenShop();
            for (int m = 1; m <= highest + 2; m++)
            {
                int i = m - 1;
                string button = Row(m) + "buy_Btn", where = "highest " + highest + " row " + m;
                // Rows are 0-based here; with highest 12, rows 9 and 10 sell for gems, rows 1 to 8
                // for gold and row 11 stays locked.
                bool gems = highest >= 8 && (i == highest - 3 || i == highest - 4);
                // With highest 5 there are no gem rows, and only row 1 sells for gold; rows 2 to 5
                // are named but locked, and rows 6 and 7 show the unknown name.
                bool gold = !gems && i < highest && (i == 0 || i < highest - 4);
                string expected = gems ? "buttonGem" : gold ? "buttonGold" : "buttonLocked";
                Assert.True(expected == ButtonSprite(button), where + ": " + ButtonSprite(button));
                Assert.True((i < highest ? "Drill " + m : Unknown) == Text(Row(m) + "name_Txt"), where);
                // Gem rows cost 5 × the row number, gold rows their full level-0 cost, and locked
                // rows nothing.
                string cost = gems ? (5 * m).ToString() : gold ? CalculationUtility.FormatNumber(CalculationUtility.MachineCostLevel(m, 0)) : string.Empty;
                Assert.True(cost == Cost(m), where + ": " + Cost(m));
                // Gold buys with plenty of gold; gem rows need gems, and there are none.
                Assert.True(gold == Clickable(button), where);
            }
        }
    }

    [Fact]
    public void AdRow_NeedsHighest8_AndFollowsANewHighest()
    {
        // Below highest 8 no row turns into an ad, however many moves.
        Start(highest: 7, gold: 100000, level: 12);
        // Twelve purchases with highest 7 bring no ad offer.
        for (int i = 0; i < 12; i++) Do("click buyMachine_Btn");
        Assert.False(Shown("shop_Btn/AdBadge"));
        Assert.Equal("buttonGold", ButtonSprite(Row(1) + "buy_Btn"));

        // Highest 8 with two machines of level 8: the ad is on row 3; a merge to 9 moves it to row 4.
        Start(highest: 8, gold: 100000, level: 12, slots: new[] { 8, 8 });
        int moves = scene.Get<MachineAdManager>().movesForAd;
        for (int i = 0; i < moves; i++) Do("click buyMachine_Btn");
        // With highest 8, the ad sits on row 3, index 2 = 8 - 6.
        Assert.Equal("buttonAd", ButtonSprite(Row(2 + 1) + "buy_Btn"));
        var a = GridController.grid["GridCell_0"].position;
        var b = GridController.grid["GridCell_1"].position;
        // Drags between the two level-8 cells by their own positions to merge them into a 9.
        Do(FormattableString.Invariant($"down {a.x} {a.y}"), FormattableString.Invariant($"drag {b.x} {b.y}"), FormattableString.Invariant($"up {b.x} {b.y}"), "wait 3");
        Assert.Equal(9, scene.game.highestMachine);
        Assert.Equal("buttonGold", ButtonSprite(Row(3) + "buy_Btn"));
        // The new highest of 9 moves the ad to row 4, and row 3 returns to gold.
        Assert.Equal("buttonAd", ButtonSprite(Row(4) + "buy_Btn"));
        Assert.True(Shown("shop_Btn/AdBadge"));
    }

    [Fact]
    public void BoostTiers_NeedGoldAbovePrice()
    {
        // Price strictly below gold: with exactly the price the tier's button is off.
        Start(gold: 10000);
        OpenShop();
        Do("click Shop/other_Btn");
        // With exactly the 10000 price the button is off; 10001 buys the tier and leaves 1.
        Assert.False(Clickable("Speed_Boost_LvL_1/buy_Btn"));
        Assert.Equal("not clickable: Speed_Boost_LvL_1/buy_Btn", Do("click Speed_Boost_LvL_1/buy_Btn"));
        Assert.Equal(0, PlayerPrefs_Saves.LoadSpeedBoost());

        Start(gold: 10001);
        OpenShop();
        Do("click Shop/other_Btn", "click Speed_Boost_LvL_1/buy_Btn", "wait 0.5");
        Assert.Equal(1, PlayerPrefs_Saves.LoadSpeedBoost());
        Assert.Equal("1", Gold);
        // A later tier stays out of order even with the gold for it.
        Do("key UpArrow", "click Speed_Boost_LvL_3/buy_Btn", "click Cost_Reduction_Lvl_2/buy_Btn", "wait 0.5");
        Assert.Equal(1, PlayerPrefs_Saves.LoadSpeedBoost());
        Assert.Equal(0, PlayerPrefs_Saves.LoadCostReduction());
    }

    [Fact]
    public void CostReductionTiers_CutGoldPricesAndShowTheirBadge()
    {
        string[] badges = { "discount_10", "discount_25", "discount_45", "discount_70" };
        int[] percentOff = { 10, 25, 45, 70 };
        for (int tier = 1; tier <= 4; tier++)
        {
            // The cost reduction is written through the callback because Start wipes the saves on
            // every pass after the first.
            Start(highest: 10, saves: () => PlayerPrefs_Saves.SaveCostReduction(tier));
            OpenShop();
            foreach (int m in new[] { 1, 2 })
            {
                // For example, tier 2 on row 1 gives 100 × 75 / 100 = 75.
                double price = CalculationUtility.MachineCostLevel(m, 0) * (100 - percentOff[tier - 1]) / 100;
                Assert.True(CalculationUtility.FormatNumber(price) == Cost(m), "tier " + tier + " row " + m + ": " + Cost(m));
                Assert.Equal(badges[tier - 1], ButtonSprite(Row(m) + "buy_Btn/discount_Img"));
            }
            // Row 7 is a gem row with highest 10 and gets no badge.
            Assert.False(Shown(Row(7) + "buy_Btn/discount_Img"));
        }
    }

    [Fact]
    public void SpeedBoost_CapAndEnd()
    {
        Start(highest: 3, gems: 105);
        Do("click boost_Btn", "wait 0.5");
        // Ten clicks at 10 gems each; the first nine are accepted.
        for (int i = 0; i < 10; i++) Do("click Boost/gems_Btn");
        // Nine extras of 300 s make 2700 s; a tenth is refused while it would pass the cap of 3000.
        Assert.Equal("15", Gems);
        Assert.Equal("45:00", Text("boost_Btn/timeRemainingOut_Txt"));
        // A refusal at the cap doesn't open the gem store.
        Assert.False(Shown("inAppPanel"));

        // After 1.5 s, 2700 - 1.5 + 300 = 2998.5 s fits under 3000, so one more extra is accepted.
        Do("wait 1.5", "click Boost/gems_Btn");
        Assert.Equal("5", Gems);
        var boost = scene.Get<Boost_Gui>();
        Assert.InRange(boost.currentSeconds, 2990, 3000);
        // Another extra is not given, and the 5 gems stay.
        Do("click Boost/gems_Btn");
        Assert.Equal("5", Gems);

        // When the time of one extra runs out the boost ends.
        Start(highest: 3, gems: 10);
        Do("click boost_Btn", "wait 0.5", "click Boost/gems_Btn", "wait 299");
        // One second before its 300 s run out the boost is still on; after it ends, the button
        // shows its label again.
        Assert.Equal(1, scene.game.speedBoost2X);
        Do("wait 1.5");
        Assert.Equal("Speed x2", Text("boost_Btn/timeRemainingOut_Txt"));
        Assert.Equal(0, scene.game.speedBoost2X);
    }
}
