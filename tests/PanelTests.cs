// The panels round the grid: quests, offline earnings, spin, extra gift, gem store, membership,
// career, leaderboard and the back key (J16-J20, J22-J24, J27), and the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Panel tests: each seeds saves through the PlayerPrefs helpers, starts the scene through
/// GameTest, drives input with Do scripts and checks panel texts, Shown flags and the open-panel
/// state.
/// </summary>
public class PanelTests : GameTest
{
    /// <summary>
    /// The panel the scene records as open; the tests compare it with WhichGuiIsOpen values after
    /// each click or key press.
    /// </summary>
    WhichGuiIsOpen Screen => scene.ui.whichGuiIsOpen;
    /// <summary>
    /// The gem count as text on the consumables button, so assertions compare strings such as "5"
    /// rather than numbers.
    /// </summary>
    string Gems => Text("Consumables/gems_Btn/gems_Txt");

    [Fact]
    public void J16_Quests_MergeProgress_ClaimGems_AlertBadge()
    {
        PlayerPrefs_Quests.Saves_Creation();
        // Nine of the ten merges are saved, so the single merge below completes the quest.
        PlayerPrefs_Quests.Save_Merge_Machines(9);
        PlayerPrefs_Saves.SaveParkingSlot(0, 2);
        PlayerPrefs_Saves.SaveParkingSlot(1, 2);
        PlayerPrefs_Saves.SaveHighestMachine(3);
        Launch();
        Assert.False(Shown("alertImg"));
        // Closes the membership offer shown at launch, then drags the machine at (-1, 1) onto the
        // one at (1, 1); two level-2 machines merge, bringing the quest from 9 to 10 merges and
        // lighting the alert badge.
        Do("click Vip/close_Btn", "down -1 1", "drag 0 1", "up 1 1", "wait 1");
        Assert.True(Shown("alertImg"));

        Do("click quests_Btn", "wait 0.5");
        Assert.Equal(WhichGuiIsOpen.Quests_Gui, Screen);
        // The bar reads progress over goal; 10/10 means the first merge goal is reached and
        // claimable.
        Assert.Equal("10/10", Text("Merge_Machines/bar/info_Txt"));
        Assert.True(Shown("Merge_Machines/claim_Btn"));
        // The ads quest has no progress, so it offers no claim.
        Assert.False(Shown("Watch_Ads/claim_Btn"));

        Do("click Merge_Machines/claim_Btn");
        // Gems start at zero, so the claim is worth exactly 5.
        Assert.Equal("5", Gems);
        Assert.Equal("+5 Gems", Text("Reward/reward_Text"));
        // A claim moves the quest to its next goal of 30 and starts progress again from zero.
        Assert.Equal("0/30", Text("Merge_Machines/bar/info_Txt"));
        Assert.Equal("Merge 30 Machines", Text("Merge_Machines/quest_Txt"));
        Assert.False(Shown("Merge_Machines/claim_Btn"));
        Assert.False(Shown("alertImg"));
        // The saved pair reads "1" after the single claim, and the progress is back at "0".
        Assert.Equal(new[] { "1", "0" }, PlayerPrefs_Quests.Load_Merge_Machines());
    }

    [Fact]
    public void J17_OfflineEarnings_PanelAtStart_DoubleByAd_ResumeCredits()
    {
        // A level-1 machine in slot 0 produces 2 gold a second.
        PlayerPrefs_Saves.SaveParkingSlot(0, 1); // 2 gold a second offline
        PlayerPrefs_Saves.SaveQuitTime(DateTime.Now.AddMinutes(-20));
        Launch();
        Assert.Equal(WhichGuiIsOpen.OfflineEarnings_Gui, Screen);
        // 20 minutes offline is 1200 s at 2 gold/s, which is 2400; the upper bound allows for the
        // seconds that pass while the scene starts.
        Assert.InRange(int.Parse(Text("OfflineEarnings/earnings_Txt").Replace(",", "")), 2400, 2405);

        // Watching the ad closes the panel and credits double the offer.
        Do("click OfflineEarnings/watchAds_Btn", "wait 1");
        Assert.False(Shown("Canvas/OfflineEarnings"));
        Assert.Equal(WhichGuiIsOpen.Main_Gui, Screen);
        // 1500 starting gold plus 2 × 2400, with the same small margin.
        Assert.InRange(scene.game.gold, 1500 + 4800, 1500 + 4810);
        // The watched ad also counts one step towards the ads quest.
        Assert.Equal("1", PlayerPrefs_Quests.Load_Watch_Ads()[1]);

        // The quit time is written while paused, so the resume below reads a 10-minute absence.
        Do("pause");
        PlayerPrefs_Saves.SaveQuitTime(DateTime.Now.AddMinutes(-10));
        double before = scene.game.gold;
        Do("resume", "wait 1");
        // 600 s at 2 gold/s gives 1200, credited on resume without the ad doubling.
        Assert.InRange(scene.game.gold - before, 1200, 1210);
        // 1500 + 4800 + 1200 = 7500, shown with a group separator.
        Assert.StartsWith("7,5", Text("Game/gold_Txt"));

        // A quit time saved under another culture's date format earns nothing at the next start.
        Do("quit");
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ko-KR");
        PlayerPrefs_Saves.SaveQuitTime(DateTime.Now.AddMinutes(-1));
        // The culture is restored at once, so only the saved time carries the other format and the
        // next launch parses it under the usual culture.
        System.Globalization.CultureInfo.CurrentCulture = culture;
        Launch();
        Assert.False(Shown("Canvas/OfflineEarnings"));
    }

    [Fact]
    public void J18_Spin_ThreeAdSpinsCountdownAndReset_GemSpin_RewardsGranted()
    {
        // Highest machine 5 is the level at which the spin button unlocks.
        PlayerPrefs_Saves.SaveHighestMachine(5);
        PlayerPrefs_Saves.SaveGems(20);
        Launch();
        Do("click Vip/close_Btn", "click spin_Btn", "wait 0.5");
        // Three ad spins are available at the start.
        Assert.Equal("3/3", Text("Spin/infoAd_Txt"));

        // The fixed seed turns the wheel to: speed boost, speed boost, gems; then earnings.
        Do("click Spin/watchAds_Btn", "wait 4.5");
        Assert.Equal("2/3", Text("Spin/infoAd_Txt"));
        // The first ad spin starts a countdown of about four hours; only the tens digit of the
        // seconds is checked, so a few elapsed seconds don't matter.
        Assert.StartsWith("Reset In : 3:59:5", Text("Spin/infoAdTime_Txt"));
        Assert.Equal(" Speed Boost X2", Text("Reward/reward_Text"));
        // The speed-boost reward sets the boost timer to five minutes.
        Assert.Equal("5:00", Text("timeRemainingOut_Txt"));
        // The reward panel is dismissed before each further spin so the spin button can be
        // reached.
        Do("click Reward/background_Btn", "click Spin/watchAds_Btn", "wait 4.5", "click Reward/background_Btn", "click Spin/watchAds_Btn", "wait 4.5");
        Assert.Equal("0/3", Text("Spin/infoAd_Txt"));
        Assert.Equal("+ 10 Gems", Text("Reward/reward_Text"));
        // The third spin's 10 gems come on top of the 20 saved.
        Assert.Equal("30", Gems);
        // With 0/3 left the ad button can't be pressed; Do answers with the "not clickable" text
        // instead of an empty string.
        Assert.Equal("not clickable: Spin/watchAds_Btn", Do("click Reward/background_Btn", "click Spin/watchAds_Btn"));

        Do("click Spin/gems_Btn", "wait 4.5");
        // The gem spin costs 20 gems: 30 - 20 = 10.
        Assert.Equal("10", Gems);
        Assert.Equal("+60 sec Earnings X5", Text("Reward/reward_Text"));
        // The earnings reward shows its panel on the game screen.
        Assert.True(Shown("earningsPanel"));

        // Four hours after the first ad spin the three spins come back.
        Do("quit");
        // A spin time just over four hours old lets the ad spins reset at the next launch.
        PlayerPrefs_Saves.SaveSpinTime(DateTime.Now.AddHours(-4).AddMinutes(-1));
        Launch(false);
        Do("click Vip/close_Btn", "click spin_Btn", "wait 0.5");
        Assert.Equal("3/3", Text("Spin/infoAd_Txt"));
        // An empty answer from Do means the ad button accepted the click.
        Assert.Equal(string.Empty, Do("click Spin/watchAds_Btn"));
    }

    [Fact]
    public void J19_ExtraGift_AppearsOnMainScreen_TapOpensPanel_GemsGiveReward()
    {
        // Highest machine 8 is required for the extra gift to appear.
        PlayerPrefs_Saves.SaveHighestMachine(8);
        PlayerPrefs_Saves.SaveGems(10);
        Launch();
        var gift = scene.Get<ExtraGiftManager>().extraGiftGameObject;
        Do("click Vip/close_Btn", "wait 20");
        // At 20 s after the offer closes, the gift has not appeared; by 30 s it has.
        Assert.False(gift.activeInHierarchy);
        Do("wait 10");
        Assert.True(gift.activeInHierarchy);

        // The tap at (3, 7.5) lands on the gift, which hides it and opens the gift panel.
        Do("tap 3 7.5", "wait 0.5");
        Assert.Equal(WhichGuiIsOpen.ExtraGift, Screen);
        Assert.False(gift.activeInHierarchy);
        Assert.Equal("Earnings x5", Text("ExtraGift/reward_Txt"));

        Do("click ExtraGift/gems_Btn", "wait 0.5");
        Assert.Equal(WhichGuiIsOpen.Main_Gui, Screen);
        // The gem option costs all 10 saved gems.
        Assert.Equal("0", Gems);
        Assert.Equal("+60 sec Earnings X5", Text("Reward/reward_Text"));
        // The five-times earnings run for 60 s, shown as 1:00.
        Assert.Equal("1:00", Text("earningsPanel/earnings_Txt"));
    }

    [Fact]
    public void J20_GemStore_PricesFromStore_UnpaidBuyNoGems_CounterOpensAndClosesByScreen()
    {
        // Only this pack gets a set price, so the price shown for the first pack must come from
        // the store.
        StandInStore.SetPrice("gempack_40", "$1.99");
        Launch();
        Do("click Consumables/gems_Btn", "wait 0.5");
        Assert.Equal(WhichGuiIsOpen.InApp_Gui, Screen);
        Assert.Equal("$1.99", Text("GemPack1/buyGemPack1_Btn/Price_Txt"));
        Assert.Equal("40", Text("GemPack1/Title_Txt"));
        // A pack with no price set through SetPrice shows $0.99.
        Assert.Equal("$0.99", Text("GemPack6/buyGemPack6_Btn/Price_Txt"));
        Assert.Equal("7600", Text("GemPack6/Title_Txt"));
        // The restore button stays hidden outside iOS; the next test shows it under iOS.
        Assert.False(Shown("iapRestore_Btn"));

        Do("click buyGemPack1_Btn", "wait 0.5");
        // Buying without a paid store entry grants no gems.
        Assert.Equal("0", Gems);
        // A second click on the gems button closes the store it opened.
        Do("click Consumables/gems_Btn");
        Assert.False(Shown("Canvas/InApp"));
        Assert.Equal(WhichGuiIsOpen.Main_Gui, Screen);

        // Over another panel the store opens at once and closing it gives that panel back.
        Do("click quests_Btn", "wait 0.5", "click Consumables/gems_Btn");
        Assert.Equal(WhichGuiIsOpen.InApp_Gui, Screen);
        // While the store is on top, the quests panel is faded to alpha 0 rather than closed;
        // closing the store restores alpha 1 and the quests state.
        Assert.Equal(0f, scene.ui.quests_Gui.thisCanvasGroup.alpha);
        Do("click Consumables/gems_Btn");
        Assert.Equal(WhichGuiIsOpen.Quests_Gui, Screen);
        Assert.Equal(1f, scene.ui.quests_Gui.thisCanvasGroup.alpha);
    }

    [Fact]
    public void GemStore_RestoreOnIos_BringsBackThePaidMembership()
    {
        // The store name and platform are switched to iOS; the finally block puts the platform
        // back to Android so the following tests run under it.
        StandInStore.Store = AppleAppStore.Name;
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            // Tutorial progress 6 marks the tutorial done, and saving writes it to the file the
            // new scene loads.
            PlayerPrefs_Settings.SaveTutorialProgress(6);
            PlayerPrefs.Save();
            scene = Scene.Load(1, App_Stores.IOS);
            // Running 1.5 s lets start-up finish before the first click.
            Engine.Run(1.5f);
            Do("click Consumables/gems_Btn", "wait 0.5");
            Assert.True(Shown("iapRestore_Btn"));
            Do("click iapRestore_Btn");
            // Restoring with nothing paid brings no membership gems.
            Assert.Equal("0", Gems);

            StandInStore.MarkPaid("membership");
            Do("click iapRestore_Btn");
            // After MarkPaid, restoring grants the membership's first day of 10 gems and its
            // background.
            Assert.Equal("10", Gems);
            Assert.Equal("vipBG_Sprite", scene.ui.vip_Gui.bg_SpriteRenderer.sprite.name);
        }
        finally
        {
            Application.platform = RuntimePlatform.Android;
        }
    }

    [Fact]
    public void J22_Vip_OfferAtStart_Links_UnpaidThenPaidSubscribe_PerksAndLapse()
    {
        PlayerPrefs_Saves.SaveHighestMachine(3);
        Launch();
        // The membership offer is the first panel at launch.
        Assert.Equal(WhichGuiIsOpen.Vip_Gui, Screen);
        Assert.Equal("3 days free trial, then $0.99 per week", Text("subscriptionButton_Text"));
        Do("click privacyPolicy_Btn");
        Assert.Equal("https://alviren.blogspot.com/p/privacy-policy.html", Engine.LastOpenedUrl);
        Do("click termsOfUse_Btn");
        Assert.Equal("https://alviren.blogspot.com/p/terms-of-use.html", Engine.LastOpenedUrl);

        Do("click subscription_Btn", "wait 0.5");
        // Unpaid, the subscribe click leaves the offer open and grants nothing.
        Assert.True(Shown("Canvas/Vip"));
        Assert.Equal("0", Gems);

        StandInStore.MarkPaid("membership");
        // Taken just before the purchase, so the saved date can be checked to within one second.
        DateTime purchased = DateTime.UtcNow;
        Do("click subscription_Btn", "wait 0.5");
        Assert.False(Shown("Canvas/Vip"));
        Assert.Equal("10", Gems);
        // The five daily golden boxes fill the four grid cells, and one waits, shown as "x1".
        Assert.Equal(4, GridController.grid.Values.Count(c => c.currentPresent != null));
        Assert.Equal("x1", Text("goldenPresents_Txt"));
        Assert.Equal("+50%", Text("boost_Txt"));
        Assert.Equal("vipBG_Sprite", scene.ui.vip_Gui.bg_SpriteRenderer.sprite.name);
        Assert.Equal("vipMines_Sprite", scene.ui.vip_Gui.mines_SpriteRenderer.sprite.name);
        // The membership turns ads off in the saves.
        Assert.False(PlayerPrefs_Saves.LoadCanShowAds());

        // The receipt's purchase date is saved and kept; a day later the next day is paid.
        DateTime saved = PlayerPrefs_Saves.LoadSubscriptionPurchaseDate();
        Assert.InRange(saved, purchased.AddSeconds(-1), purchased.AddSeconds(1));
        Relaunch();
        // Relaunching the same day keeps the purchase date and pays nothing more.
        Assert.Equal(saved, PlayerPrefs_Saves.LoadSubscriptionPurchaseDate());
        Assert.Equal("10", Gems);
        // Moving the purchase date back one day makes the next relaunch pay day two: 10 more gems
        // and 2 collected days.
        PlayerPrefs_Saves.SaveSubscriptionPurchaseDate(saved.AddDays(-1));
        Relaunch();
        Assert.Equal("20", Gems);
        Assert.Equal(2, PlayerPrefs_Saves.LoadSubscriptionCollectedDays());
        // Five more golden boxes join the one still waiting.
        Assert.Equal("x6", Text("goldenPresents_Txt"));

        // The store no longer holds the membership: the perks are taken away.
        StandInStore.Reset();
        Relaunch();
        // With the store no longer holding the membership, the background, boost panel and ads
        // revert and the offer shows again, while the gems already paid stay.
        Assert.Equal("originalBG_Sprite", scene.ui.vip_Gui.bg_SpriteRenderer.sprite.name);
        Assert.False(Shown("Game/boostPanel"));
        Assert.True(PlayerPrefs_Saves.LoadCanShowAds());
        Assert.Equal(WhichGuiIsOpen.Vip_Gui, Screen);
        Assert.Equal("20", Gems);
    }

    [Fact]
    public void J23_Career_Profile_ChangeName_SettingsSavedAndApplied_Rate()
    {
        PlayerPrefs_Saves.Saves_Creation();
        PlayerPrefs_Saves.SaveParkingSlot(0, 1);
        // The total saved here is added to the gold in hand.
        PlayerPrefs_Saves.SaveTotalGold(500);
        Launch();
        Do("click career_Btn", "wait 0.5");
        Assert.Equal(WhichGuiIsOpen.Career_Gui, Screen);
        Assert.Equal("Player", Text("profilePanel/name_Txt"));
        Assert.Equal("1", Text("profilePanel/level_Txt"));
        Assert.Equal("2/sec", Text("profilePanel/production_Txt"));
        // Total gold shows 1500 in hand plus the 500 saved.
        Assert.Equal("2,000", Text("profilePanel/totalGold_Txt"));

        // The new name is applied both on the main screen and in the profile.
        Do("click editName_Btn", "type enterName_ITxt Digger", "click confirmName_Btn");
        Assert.False(Shown("changeNamePanel"));
        Assert.Equal("Digger", Text("Main/name_Txt"));
        Assert.Equal("Digger", Text("profilePanel/name_Txt"));

        // The sound toggle drives AudioListener.volume and the music toggle the background music
        // volume; both go to 0.
        Do("click settings_Btn", "toggle music_Toggle", "toggle sound_Toggle", "click rate_Btn");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0f, scene.Get<Audio_Manager>().backgroundMusic.volume);
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.game", Engine.LastOpenedUrl);

        // After a relaunch the name, toggles and volumes come back from the saves.
        Relaunch();
        Assert.Equal("Digger", Text("Main/name_Txt"));
        Assert.False(scene.ui.career_Gui.music_Toggle.isOn);
        Assert.False(scene.ui.career_Gui.sound_Toggle.isOn);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0f, scene.Get<Audio_Manager>().backgroundMusic.volume);
        Do("click career_Btn", "wait 0.5", "click settings_Btn", "toggle sound_Toggle");
        // Switching sound on again sets the volume back to 1 and saves the setting as true.
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(PlayerPrefs_Settings.LoadSoundSetUp());
    }

    [Fact]
    public void J24_Leaderboard_Top100_PlayerRankRowAndGlow()
    {
        PlayerPrefs_Saves.Saves_Creation();
        // 2E+10 total gold is enough to place the player inside the top 100.
        PlayerPrefs_Saves.SaveTotalGold(2E+10);
        Launch();
        Do("click leaderBoard_Btn", "wait 0.5");
        Assert.Equal(WhichGuiIsOpen.Leaderboard_Gui, Screen);
        var gui = scene.ui.leaderboard_Gui;
        // Only active children named "Machine " count as board rows, so headers and pooled
        // inactive rows are left out.
        var rows = Enumerable.Range(0, gui.leaderboardContent.childCount).Select(i => gui.leaderboardContent.GetChild(i))
            .Where(r => r.gameObject.activeSelf && r.name.StartsWith("Machine ")).ToList();
        Assert.Equal(100, rows.Count);
        Func<Transform, int, string> cell = (row, i) => row.GetChild(i).GetComponent<Text>().text;
        // Child 1 of a row holds the rank, child 2 the name and child 3 the score; the rows read 1
        // to 100 in order.
        Assert.Equal(Enumerable.Range(1, 100).Select(i => i.ToString()), rows.Select(r => cell(r, 1)));
        var mine = rows.Single(r => cell(r, 2) == "Player");
        var rank = cell(mine, 1);
        Assert.True(int.Parse(rank) <= 100);
        // The same rank appears in the panel's info text, on the leaderboard button and in the
        // separate player row.
        Assert.Equal(rank, Text("Leaderboard/info_Txt"));
        Assert.Equal(rank, Text("leaderBoard_Btn/Text"));
        Assert.Equal(rank, cell(gui.leaderboard_Player, 1));
        Assert.Equal("Player", cell(gui.leaderboard_Player, 2));
        // 2E+10 plus the 1500 in hand formats as 20B.
        Assert.Equal("20B", cell(gui.leaderboard_Player, 3));
        Assert.True(gui.leaderboard_Glow.gameObject.activeSelf);
        // The glow sits on the player's own row.
        Assert.Equal(mine.localPosition, gui.leaderboard_Glow.localPosition);
        // Scores fall down the board.
        var scores = rows.Select(r => scene.Get<LeaberboardPopulator>().GetLeaderboard()[rows.IndexOf(r)].score).ToList();
        Assert.Equal(scores.OrderByDescending(s => s), scores);
    }

    [Fact]
    public void J27_EscapeKey_ClosesTheOpenPanel()
    {
        Launch();
        // Escape closes the top panel and returns to the main screen.
        Do("click quests_Btn", "wait 0.5", "key Escape");
        Assert.False(Shown("Canvas/Quests"));
        Assert.Equal(WhichGuiIsOpen.Main_Gui, Screen);

        // With the name panel open inside the career panel, the first Escape closes only the name
        // panel; the second closes the career panel.
        Do("click career_Btn", "wait 0.5", "click editName_Btn", "key Escape");
        Assert.False(Shown("changeNamePanel"));
        Assert.Equal(WhichGuiIsOpen.Career_Gui, Screen);
        Do("key Escape");
        Assert.False(Shown("Canvas/Career"));
        Assert.Equal(WhichGuiIsOpen.Main_Gui, Screen);
    }

    [Fact]
    public void QuestRules_ClaimZeroesProgress_DailyResetOnlyOfClaimedMergeAndAdsQuests()
    {
        PlayerPrefs_Quests.Saves_Creation();
        PlayerPrefs_Quests.Save_Merge_Machines(12);
        // Claiming at 12 merges zeroes the progress; the 2 above the goal of 10 are not carried
        // over.
        PlayerPrefs_Quests.Claim_Merge_Machines();
        Assert.Equal(new[] { "1", "0" }, PlayerPrefs_Quests.Load_Merge_Machines());

        // Yesterday: merge claimed once (reset), ads never claimed (progress kept), level quest claimed (kept).
        var yesterday = DateTime.Now.Date.AddDays(-1);
        PlayerPrefs_Quests.Save_Merge_Machines(4);
        // Start dates set to yesterday trigger the daily check at the next launch.
        PlayerPrefs_Quests.Save_Merge_Machines_Started(yesterday);
        PlayerPrefs_Quests.Save_Watch_Ads(2);
        PlayerPrefs_Quests.Save_Watch_Ads_Started(yesterday);
        PlayerPrefs_Quests.Claim_Get_LvL_4_Machines();
        // Three claims finish the level-8 quest for good.
        for (int i = 0; i < 3; i++) PlayerPrefs_Quests.Claim_Get_LvL_8_Machines();
        Launch();
        Do("click quests_Btn", "wait 0.5");
        // The merge quest was claimed, so the daily reset zeroes it and moves its start date to
        // today.
        Assert.Equal("0/10", Text("Merge_Machines/bar/info_Txt"));
        Assert.Equal(DateTime.Now.Date, PlayerPrefs_Quests.Load_Merge_Machines_Started().Date);
        // The ads quest was never claimed, so its progress of 2 survives the new day.
        Assert.Equal("2/3", Text("Watch_Ads/bar/info_Txt"));
        // The level quests are not reset daily: level 4, claimed once, shows its next goal of 3.
        Assert.Equal("0/3", Text("Get_LvL_4_Machines/bar/info_Txt"));
        Assert.Equal("Done", Text("Get_LvL_8_Machines/bar/info_Txt"));
        Assert.Equal("Completed - Level 8 Machines", Text("Get_LvL_8_Machines/quest_Txt"));
        // A finished quest shows "Done" and no claim button.
        Assert.False(Shown("Get_LvL_8_Machines/claim_Btn"));

        // Started yesterday and resumed today with nothing claimed: today's claims are kept, also
        // over a relaunch.
        PlayerPrefs_Quests.Save_Merge_Machines(10);
        PlayerPrefs_Quests.Save_Merge_Machines_Started(yesterday);
        // The ads quest showed 2/3, so this save brings it to its goal of 3 and the claim below
        // goes through.
        PlayerPrefs_Quests.Save_Watch_Ads(1);
        PlayerPrefs_Quests.Save_Watch_Ads_Started(yesterday);
        // The quests panel is closed and reopened before the two claims.
        Do("key Escape", "click quests_Btn", "wait 0.5", "click Merge_Machines/claim_Btn", "click Watch_Ads/claim_Btn");
        Relaunch();
        Do("click quests_Btn", "wait 0.5");
        // The claims made today survive the relaunch even though the start dates say yesterday:
        // merge moved on to 30, and ads show 0/5.
        Assert.Equal("Merge 30 Machines", Text("Merge_Machines/quest_Txt"));
        Assert.Equal("0/5", Text("Watch_Ads/bar/info_Txt"));
    }

    [Fact]
    public void OfflineEarnings_ClampedTo0To4Hours_PanelOnlyAfter5Minutes()
    {
        PlayerPrefs_Saves.SaveParkingSlot(0, 1); // 2 gold a second offline
        // Four minutes offline is under the five-minute threshold, so no panel is shown and no
        // gold is added.
        PlayerPrefs_Saves.SaveQuitTime(DateTime.Now.AddMinutes(-4));
        Launch();
        Assert.False(Shown("Canvas/OfflineEarnings"));
        Assert.Equal(1500, scene.game.gold);

        Do("pause");
        // Ten hours away is cut to four: 14400 s at 2 gold/s adds 28800.
        PlayerPrefs_Saves.SaveQuitTime(DateTime.Now.AddHours(-10));
        Do("resume");
        // The third argument is the number of decimal places compared for the double.
        Assert.Equal(1500 + 2 * 14400, scene.game.gold, 3);
        Do("pause");
        // A quit time in the future counts as zero, so the gold doesn't change.
        PlayerPrefs_Saves.SaveQuitTime(DateTime.Now.AddHours(1));
        Do("resume");
        Assert.Equal(1500 + 2 * 14400, scene.game.gold, 3);
    }

    [Fact]
    public void LeaderboardRules_RankTiersByTotalGold()
    {
        Launch();
        var gui = scene.ui.leaderboard_Gui;
        // Total gold held (1,500 in hand plus the saved total) -> rank shown.
        var cases = new (double total, string shown, string number, bool glow)[]
        {
            (1500, "999+", "92.5K", false),      // first tier: 100000 - 50000 * 0.15
            (505000, "999+", "30K", false),    // second tier, from 1E+4 gold: 50000 - 40000 * 0.5
            (5.05E+9, "551", "551", false),       // fourth tier, from 1E+8 gold: 1000 - 900 * 0.5
            (1E+12, "1", "1", true),              // last tier, above the top score
        };
        // The total-gold save adds to what is stored, so each case passes the difference from the
        // amount already saved.
        double saved = 0;
        foreach (var c in cases)
        {
            // For example, the second case stores 505000 - 1500 - 0 = 503500, and the third adds
            // 5.05E+9 - 1500 - 503500.
            PlayerPrefs_Saves.SaveTotalGold(c.total - 1500 - saved);
            saved = c.total - 1500;
            // The board is closed with its back button at the end of each case and reopened here,
            // so the rank is worked out again.
            Do("click leaderBoard_Btn", "wait 0.5");
            Assert.Equal(c.shown, Text("Leaderboard/info_Txt"));
            Assert.Equal(c.number, gui.leaderboard_Player.GetChild(1).GetComponent<Text>().text);
            // The glow is on only when the player's row is among the top 100; here that is only at
            // rank 1.
            Assert.Equal(c.glow, gui.leaderboard_Glow.gameObject.activeSelf);
            Do("click Leaderboard/back_Btn");
        }
    }

    [Fact]
    public void VipRules_DaysSincePurchaseLessCollectedDays_PaidOncePerDay()
    {
        StandInStore.MarkPaid("membership");
        PlayerPrefs_Saves.SaveHasGoogleSubscription(true);
        // Three days and one hour ago is day 4 of the membership; with one day collected, three
        // days are unpaid.
        PlayerPrefs_Saves.SaveSubscriptionPurchaseDate(DateTime.Now.AddDays(-3).AddHours(-1));
        PlayerPrefs_Saves.SaveSubscriptionCollectedDays(1);
        Launch();
        // Day 4 of the membership, 1 already collected: 3 days of 10 gems and 5 golden boxes.
        Assert.Equal("30", Gems);
        int onCells = GridController.grid.Values.Count(c => c.currentPresent != null);
        // 3 days × 5 golden boxes = 15, counted on the cells plus the number waiting.
        Assert.Equal(15, onCells + int.Parse(Text("goldenPresents_Txt").Substring(1)));
        Assert.Equal(4, PlayerPrefs_Saves.LoadSubscriptionCollectedDays());

        Relaunch();
        // A second launch on the same day pays nothing more.
        Assert.Equal("30", Gems);
        Assert.Equal(4, PlayerPrefs_Saves.LoadSubscriptionCollectedDays());
    }

    [Fact]
    public void VipRules_MembershipOwnedOnFreshSaves_GivesOneDay()
    {
        // A reinstall: the store already holds the membership, the saves hold no purchase date.
        StandInStore.MarkPaid("membership");
        Launch();
        Assert.Equal("vipBG_Sprite", scene.ui.vip_Gui.bg_SpriteRenderer.sprite.name);
        Assert.Equal("10", Gems);
        // A membership held by the store with no saved purchase date pays exactly one day.
        Assert.Equal(1, PlayerPrefs_Saves.LoadSubscriptionCollectedDays());
    }
}
