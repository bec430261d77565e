// The start, continued: the parts of the scene that the scripts index by child order, find by name
// or tag, or hit with a raycast, and the Inspector values as plain data.
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene
{
    // The road around the grid: the loop, its entry from the top left and its exit to the left.
    static readonly Vector2[] Loop = { new Vector2(-4, 6.5f), new Vector2(4, 6.5f), new Vector2(4, -6.5f), new Vector2(-4, -6.5f), new Vector2(-4, 6.5f) };
    /// <summary>
    /// Entry ends on the loop's first point (-4, 6.5), so a truck joins the loop where the loop
    /// starts and ends.
    /// </summary>
    static readonly Vector2[] Entry = { new Vector2(-6, 9), new Vector2(-5, 7.5f), new Vector2(-4, 6.5f) };
    /// <summary>
    /// Exit starts at (-4, -1) on the loop's left edge, where the ExitPoint trigger is placed in
    /// BuildWorld.
    /// </summary>
    static readonly Vector2[] Exit = { new Vector2(-4, -1), new Vector2(-5, -1.5f), new Vector2(-7, -2) };

    /// <summary>
    /// Build runs this before BuildWorld, SetValues and its Fill pass; Fill skips any field that is
    /// already set, so every part made here stays and only the empty fields are filled later.
    /// </summary>
    void BuildGuis()
    {
        // Main screen: the buy button sits in its canvas group, the shop button's first child is
        // the ad badge, the quest button holds the quests' alert.
        var m = ui.main_Gui = new Main_Gui();
        var main = Root(m, "Main");
        // This CanvasGroup object holds the buy button, image and text, and BuildGuis also uses it
        // as the tutorial's quick-buy target.
        var buy = Ui("BuyMachine", main, typeof(CanvasGroup));
        m.buyMachineGroup = buy.GetComponent<CanvasGroup>();
        m.buyMachine_Btn = Btn("buyMachine_Btn", buy.transform);
        m.buyMachine_Img = Img("buyMachine_Img", buy.transform);
        m.buyMachine_Txt = Txt("buyMachine_Txt", buy.transform);
        // The shop button is built by hand instead of with Btn, so its child 0 is AdBadge rather
        // than a Text; SetStartStates hides that child.
        var shopButton = Ui("shop_Btn", main, typeof(Image), typeof(Button));
        Ui("AdBadge", shopButton.transform);
        m.shop_Btn = shopButton.GetComponent<Button>();
        m.shop_Btn.image = shopButton.GetComponent<Image>();
        // Each name must match a public field of Main_Gui exactly, because GetField looks it up by
        // that string.
        foreach (var name in new[] { "career_Btn", "boost_Btn", "timeWarp_Btn", "quests_Btn", "spin_Btn", "leaderBoard_Btn", "vip_Btn" })
        {
            typeof(Main_Gui).GetField(name).SetValue(m, Btn(name, main));
        }

        // Game screen: each info panel holds its text.
        var g = ui.game_Gui = new Game_Gui();
        var gameRoot = Root(g, "Game");
        // Each text is a child of its panel, so Show stops listing the text whenever its panel is
        // inactive.
        g.boostPanel = Ui("boostPanel", gameRoot);
        g.boost_Txt = Txt("boost_Txt", g.boostPanel.transform);
        g.discountPanel = Ui("discountPanel", gameRoot);
        g.discount_Txt = Txt("discount_Txt", g.discountPanel.transform);
        g.earningsPanel = Ui("earningsPanel", gameRoot);
        g.earnings_Txt = Txt("earnings_Txt", g.earningsPanel.transform);
        g.goldenPresentsPanel = Ui("goldenPresentsPanel", gameRoot);
        g.goldenPresents_Txt = Txt("goldenPresents_Txt", g.goldenPresentsPanel.transform);

        var c = ui.consumables_Gui = new Consumables_Gui();
        var consumables = Root(c, "Consumables");
        c.goldGroup = Ui("goldGroup", consumables, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        // At alpha 0, Visible treats gold_Txt as hidden, so Show leaves it out until the group's
        // alpha is raised.
        c.goldGroup.alpha = 0;
        c.gold_Txt = Txt("gold_Txt", c.goldGroup.transform);
        c.gems_Btn = Btn("gems_Btn", consumables, "gems_Txt");
        // The button's own label is named gems_Txt by Btn, so that label serves as the gems text.
        c.gems_Txt = c.gems_Btn.GetComponentInChildren<Text>();

        // Shop: the two template rows of the machines list, and the boost rows of the other tab.
        var s = ui.shop_Gui = new Shop_Gui();
        var shop = Root(s, "Shop");
        s.shopPanel = Ui("shopPanel", shop);
        s.machinesPanel = Ui("machinesPanel", s.shopPanel.transform);
        s.otherPanel = Ui("otherPanel", s.shopPanel.transform);
        s.machinesContent = Rect("machinesContent", s.machinesPanel.transform, 900, 1200);
        // The template rows are 100 high at y -100 and -210, leaving 10 between them; defaultItems
        // holds both.
        s.machinePanel_Row1 = ShopRow("Row1", s.machinesContent, -100);
        s.machinePanel_Row2 = ShopRow("Row2", s.machinesContent, -210);
        s.defaultItems = new[] { s.machinePanel_Row1.gameObject, s.machinePanel_Row2.gameObject };
        // Index i gives both the BoostID value and its price, so this array needs one price for
        // each of the eight ids 0 to 7 that Range produces.
        double[] boostPrices = { 10000, 500000, 5E+7, 5E+9, 25000, 1E+6, 1E+8, 1E+10 };
        s.BoostsValuesComponents = Enumerable.Range(0, 8).Select(i => new Shop_Gui.BoostValuesComponents
        {
            boostID = (Shop_Gui.BoostValuesComponents.BoostID)i,
            price = boostPrices[i],
            tempGO = BoostRow(((Shop_Gui.BoostValuesComponents.BoostID)i).ToString(), s.otherPanel.transform),
        }).ToArray();

        // Quests: one row for each quest, with its tiers.
        var q = ui.quests_Gui = new Quests_Gui();
        var quests = Root(q, "Quests");
        q.questsPanel = Ui("questsPanel", quests);
        // The alert is parented to the quests button on the main screen, not to the quests panel.
        q.alertImg = Img("alertImg", m.quests_Btn.transform).gameObject;
        // There is one entry for each QuestID in declaration order; a value named Get_LvL_5 would
        // get the name "Level 5", and any other underscores become spaces.
        q.QuestsValuesComponents = Enum.GetValues(typeof(Quests_Gui.QuestID)).Cast<Quests_Gui.QuestID>().Select(id => new Quests_Gui.QuestValuesComponents
        {
            questID = id,
            questName = id.ToString().Replace("Get_LvL_", "Level ").Replace("_", " "),
            questValues = new Quests_Gui.QuestValues { RewardsValues = QuestTiers(id) },
            tempGO = QuestRow(id.ToString(), q.questsPanel.transform),
        }).ToArray();

        // Leaderboard: the template rows, the player's row and its glow.
        var l = ui.leaderboard_Gui = new Leaderboard_Gui();
        var board = Root(l, "Leaderboard");
        l.leaderboardPanel = Ui("leaderboardPanel", board);
        l.leaderboardContent = Rect("leaderboardContent", l.leaderboardPanel.transform, 900, 1200);
        // These rows are 80 high, placed at -60 and -150.
        l.leaderboard_Row1 = LeaderboardRow("Row1", l.leaderboardContent, -60);
        l.leaderboard_Row2 = LeaderboardRow("Row2", l.leaderboardContent, -150);
        l.defaultItems = new[] { l.leaderboard_Row1.gameObject, l.leaderboard_Row2.gameObject };
        // The player's row sits in the panel, outside leaderboardContent, so it is not one of the
        // defaultItems templates.
        l.leaderboard_Player = LeaderboardRow("Player", l.leaderboardPanel.transform, -700);
        l.leaderboard_Glow = Rect("leaderboard_Glow", l.leaderboardContent, 900, 90);

        // Gem store: each pack button holds its price, and its title stands beside it.
        var a = ui.inApp_Gui = new InApp_Gui();
        var store = Root(a, "InApp");
        a.inAppPanel = Ui("inAppPanel", store);
        // The packs are numbered 1 to 6, so InApp_Gui needs public fields buyGemPack1_Btn through
        // buyGemPack6_Btn.
        for (int i = 1; i <= 6; i++)
        {
            var pack = Ui("GemPack" + i, a.inAppPanel.transform);
            // The button's label is named Price_Txt, while Title_Txt is added to the pack itself,
            // beside the button.
            typeof(InApp_Gui).GetField("buyGemPack" + i + "_Btn").SetValue(a, Btn("buyGemPack" + i + "_Btn", pack.transform, "Price_Txt"));
            Txt("Title_Txt", pack.transform);
        }

        // Career: profile, settings and change-name panels.
        var k = ui.career_Gui = new Career_Gui();
        var career = Root(k, "Career");
        k.careerPanel = Ui("careerPanel", career);
        k.profilePanel = Ui("profilePanel", k.careerPanel.transform);
        k.settingsPanel = Ui("settingsPanel", k.careerPanel.transform);
        k.changeNamePanel = Ui("changeNamePanel", career);
        // Filling now creates the Career parts under careerPanel so the loops below can move them;
        // without this those fields would still be null, and Build's later Fill skips them because
        // they are set.
        Fill(k, k.careerPanel.transform);
        foreach (var part in new Component[] { k.level_Txt, k.name_Txt, k.production_Txt, k.totalGold_Txt, k.editName_Btn })
            part.transform.SetParent(k.profilePanel.transform, false);
        foreach (var part in new Component[] { k.music_Toggle, k.sound_Toggle, k.rate_Btn })
            part.transform.SetParent(k.settingsPanel.transform, false);
        // changeNamePanel is a sibling of careerPanel under the Career root, so it opens and
        // closes apart from the profile and settings.
        foreach (var part in new Component[] { k.enterName_ITxt, k.confirmName_Btn, k.background_ChangeName_Btn, k.back_ChangeName_Btn })
            part.transform.SetParent(k.changeNamePanel.transform, false);

        // The x2 boost's countdown outside its panel is shown on the boost button.
        var boost = Get<Boost_Gui>();
        Root(boost, "Boost");
        boost.timeRemainingOut_Txt = Txt("timeRemainingOut_Txt", m.boost_Btn.transform);

        // Tutorial: the hole's parent is what EnableHole switches; its targets are the buttons.
        var tutorial = Get<TutorialManager>();
        // SetStartStates deactivates this object through holeTransform.parent, which hides the
        // hole and both targets at once.
        var hole = Ui("TutorialHole", canvas);
        tutorial.holeTransform = Rect("hole", hole.transform, 100, 100);
        tutorial.quickBuyRectTrans = (RectTransform)buy.transform;
        tutorial.shopRectTrans = (RectTransform)shopButton.transform;
        // The present and merge targets are 180x180 and 380x180 rects placed at y 1 under the
        // hole.
        tutorial.presentRectTrans = Rect("presentTarget", hole.transform, 180, 180, 1);
        tutorial.mergeRectTrans = Rect("mergeTarget", hole.transform, 380, 180, 1);
        // The middle of the tutorial unlocks the shop button; completing it unlocks the quests,
        // leaderboard and vip buttons.
        tutorial.unlockTutorialMid = new UnlockTutorialData { unlockGOs = new[] { m.shop_Btn.gameObject } };
        tutorial.unlockTutorialComplete = new UnlockTutorialData { unlockGOs = new[] { m.quests_Btn.gameObject, m.leaderBoard_Btn.gameObject, m.vip_Btn.gameObject } };
    }

    static RectTransform ShopRow(string name, RectTransform parent, float y)
    {
        // 0 the buy button (cost text, discount image), 1 machine, 2 truck, 3 name, 4 production, 5 id.
        var row = (RectTransform)Ui(name, parent, typeof(Image), typeof(CanvasGroup)).transform;
        // Rows are 880 wide and 100 high and are placed only by y.
        row.sizeDelta = new Vector2(880, 100);
        row.localPosition = new Vector3(0, y, 0);
        // Child 0 of the row; cost_Txt is child 0 of this button and discount_Img is child 1.
        var buy = Ui("buy_Btn", row, typeof(Image), typeof(Button), typeof(CanvasGroup));
        buy.GetComponent<Button>().image = buy.GetComponent<Image>();
        Txt("cost_Txt", buy.transform);
        Img("discount_Img", buy.transform);
        Img("machine_Img", row);
        Img("truck_Img", row);
        Txt("name_Txt", row);
        Txt("production_Txt", row);
        Txt("id_Txt", row);
        return row;
    }

    static GameObject BoostRow(string name, Transform parent)
    {
        // 0 the buy button holding the price, 2 bonus, 3 info, 4 the done marker.
        var row = Ui(name, parent, typeof(Image));
        var buy = Ui("buy_Btn", row.transform, typeof(Image), typeof(Button), typeof(CanvasGroup));
        buy.GetComponent<Button>().image = buy.GetComponent<Image>();
        Txt("price_Txt", buy.transform);
        // The icon is child 1, between the buy button and bonus_Txt.
        Img("icon", row.transform);
        Txt("bonus_Txt", row.transform);
        Txt("info_Txt", row.transform);
        Ui("done", row.transform);
        return row;
    }

    static GameObject QuestRow(string name, Transform parent)
    {
        // 0 the bar (fill, then text), 1 glow, 2 gem, 3 quest text, 4 reward text, 5 claim button.
        var row = Ui(name, parent, typeof(Image));
        // Child 0 of the row; under it, fill is child 0 and info_Txt is child 1.
        var bar = Ui("bar", row.transform);
        Img("fill", bar.transform);
        Txt("info_Txt", bar.transform);
        Img("glow", row.transform);
        Ui("gem", row.transform);
        Txt("quest_Txt", row.transform);
        Txt("reward_Txt", row.transform);
        Btn("claim_Btn", row.transform);
        return row;
    }

    static RectTransform LeaderboardRow(string name, Transform parent, float y)
    {
        // 0 player image, 1 rank, 2 name, 3 gold.
        var row = (RectTransform)Ui(name, parent, typeof(Image)).transform;
        row.sizeDelta = new Vector2(880, 80);
        row.localPosition = new Vector3(0, y, 0);
        Img("player_Img", row);
        Txt("number_Txt", row);
        Txt("name_Txt", row);
        Txt("gold_Txt", row);
        return row;
    }

    static Quests_Gui.QuestValues.RewardValues[] QuestTiers(Quests_Gui.QuestID id)
    {
        // Each row holds (maxValue, reward) pairs and is picked by the quest id's integer value,
        // so only ids 0 to 6 have a row; a larger id throws IndexOutOfRangeException.
        int[][] tiers =
        {
            new[] { 10, 5, 30, 10, 60, 20 },
            new[] { 3, 5, 5, 10, 10, 15 },
            new[] { 1, 10, 3, 20, 5, 30 },
            new[] { 1, 15, 3, 30, 5, 45 },
            new[] { 1, 20, 3, 40, 5, 60 },
            new[] { 1, 30, 3, 60, 5, 90 },
            new[] { 1, 50, 3, 100, 5, 150 },
        };
        var t = tiers[(int)id];
        // For the row { 1, 10, 3, 20, 5, 30 } this gives three tiers: up to 1 for 10, up to 3 for
        // 20, and up to 5 for 30.
        return Enumerable.Range(0, t.Length / 2)
            .Select(i => new Quests_Gui.QuestValues.RewardValues { maxValue = t[2 * i], reward = t[2 * i + 1] }).ToArray();
    }

    void BuildWorld()
    {
        // A cell: collider on "Obstacle", 0 the disabled sprite, 1 the selection, 2 holding the level text.
        var cell = World("ParkingSlot", null, typeof(SpriteRenderer), typeof(BoxCollider2D));
        cell.tag = "ParkingSlot";
        // Load lists "Obstacle" as layer 8 and "Truck" as layer 9, so the masks below are 256 and
        // 256 | 512 = 768.
        cell.layer = LayerMask.NameToLayer("Obstacle");
        cell.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
        World("DisabledSprite", cell.transform, typeof(SpriteRenderer));
        World("Selected", cell.transform, typeof(SpriteRenderer));
        // LevelCanvas is child 2 of the cell and holds the level text.
        Txt("level_Txt", Ui("LevelCanvas", cell.transform, typeof(Canvas)).transform);
        grid.parkingSlotPrefab = Prefab(cell);

        grid.presentPrefab = Prefab(World("Present", null, typeof(SpriteRenderer)));
        grid.presentGiftPrefab = Prefab(World("PresentGift", null, typeof(SpriteRenderer)));
        grid.presentGoldenGiftPrefab = Prefab(World("PresentGoldenGift", null, typeof(SpriteRenderer)));

        // A machine: 0 the dust (none on flat machines), 1 the flat sprite.
        grid.machinePrefabs = Enumerable.Range(1, MachineCount).Select(i =>
        {
            var machine = World("Machine_" + i, null, typeof(SpriteRenderer));
            World("Dust", machine.transform);
            // The flat sprite starts inactive.
            World("Sprite", machine.transform, typeof(SpriteRenderer)).SetActive(false);
            return Prefab(machine);
        }).ToArray();
        // Index 0 is machine 1's disabled sprite, matching machinePrefabs.
        grid.disabledSprites = Enumerable.Range(1, MachineCount).Select(i => new Sprite("machine_" + i + "_disabled")).ToArray();
        grid.parkingSlotMask = LayerMask.GetMask("Obstacle");
        grid.parkingSlotAndTruckMask = LayerMask.GetMask("Obstacle", "Truck");

        // A truck: empty sprite, Truck and collider on the root; 0 the full sprite, 3 the trail.
        var trucks = Get<TruckController>();
        trucks.truckPrefabs = Enumerable.Range(1, MachineCount).Select(i =>
        {
            // Build leaves Truck out of the managers, so these prefabs are where the Truck
            // components come from.
            var truck = World("Truck_" + i, null, typeof(SpriteRenderer), typeof(Truck), typeof(BoxCollider2D));
            truck.tag = "Truck";
            truck.layer = LayerMask.NameToLayer("Truck");
            truck.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            truck.GetComponent<Truck>().speed = 4;
            // The children are in order Full 0, Wheels 1, Shadow 2 and Trail 3.
            World("Full", truck.transform, typeof(SpriteRenderer));
            World("Wheels", truck.transform);
            World("Shadow", truck.transform);
            World("Trail", truck.transform, typeof(TrailRenderer));
            return Prefab(truck);
        }).ToArray();
        var road = World("Road", null).transform;
        trucks.waypoints = Points("Loop", road, Loop);
        trucks.waypointsEntry = Points("Entry", road, Entry);
        trucks.waypointsExit = Points("Exit", road, Exit);
        // LoadPoint is the middle of the loop's top edge at y 6.5, and PayPoint the middle of its
        // bottom edge at y -6.5.
        Trigger(Truck.LoadPoint, road, new Vector2(0, 6.5f));
        Trigger(Truck.PayPoint, road, new Vector2(0, -6.5f));
        // ExitPoint is placed on Exit's first point, where trucks leave the loop.
        Trigger(Truck.ExitPoint, road, new Vector2(-4, -1));

        var trash = World("Trash", null, typeof(SpriteRenderer), typeof(BoxCollider2D));
        trash.tag = "Trush";
        trash.layer = LayerMask.NameToLayer("Obstacle");
        // The trash sits at y -7.4, just below the loop's bottom edge at -6.5, and is on the
        // Obstacle layer, so parkingSlotMask raycasts reach it too.
        trash.transform.position = new Vector2(0, -7.4f);
        trash.GetComponent<BoxCollider2D>().size = new Vector2(1.6f, 1.2f);

        var gifts = Get<ExtraGiftManager>();
        // Being on the Obstacle layer puts the gift in the same raycast mask as the cells; Show
        // prints it only while it is active.
        gifts.extraGiftGameObject = World("ExtraGift", null, typeof(SkeletonAnimation), typeof(BoxCollider2D));
        gifts.extraGiftGameObject.tag = "ExtraGift";
        gifts.extraGiftGameObject.layer = LayerMask.NameToLayer("Obstacle");
        gifts.extraGiftGameObject.transform.position = new Vector2(3, 7.5f);
        gifts.skeletonAnimation = gifts.extraGiftGameObject.GetComponent<SkeletonAnimation>();
        gifts.skeletonAnimation.defaultAnimationDuration = 10;
        gifts.extraGiftExplosionGameObject = World("ExtraGiftExplosion", null, typeof(SkeletonAnimation));
        gifts.extraGiftExplosionGameObject.transform.position = new Vector2(3, 7.5f);
        gifts.skeletonExplosionAnimation = gifts.extraGiftExplosionGameObject.GetComponent<SkeletonAnimation>();
        gifts.skeletonExplosionAnimation.defaultAnimationDuration = 0.5f;
        gifts.giftsAmount = 5;

        // Effects: the exp flies to the level bar; glows and exp are prefabs.
        var particles = Get<Particles_Manager>();
        particles.GoldParticles = Enumerable.Range(1, 3).Select(i => OneShot(World("GoldParticle" + i, particles.transform, typeof(ParticleSystem)))).ToArray();
        particles.expParticleRectTrans = Rect("expTarget", ui.main_Gui.thisPanel.transform, 100, 100);
        // The position is set after parenting, so (-3, 7.5) is in world space whatever the main
        // panel's position.
        particles.expParticleRectTrans.position = new Vector3(-3, 7.5f, 0);
        particles.expParticle = Prefab(OneShot(World("ExpParticle", null, typeof(ParticleSystem))));
        var glow = World("GlowParticle", null, typeof(SkeletonAnimation), typeof(GlowAnimation));
        // Build leaves GlowAnimation out of the managers, so playerAnim is wired here to the glow
        // prefab's own SkeletonAnimation.
        glow.GetComponent<GlowAnimation>().playerAnim = glow.GetComponent<SkeletonAnimation>();
        particles.glowParticle = Prefab(glow);
        particles.gainGoldGameObjects = Enumerable.Range(1, 5).Select(i =>
        {
            // The five labels have no parent, so each sits at the scene root with its own Canvas
            // and CanvasGroup.
            var label = Ui("GainGold" + i, null, typeof(Canvas), typeof(CanvasGroup));
            Txt("gold_Txt", label.transform);
            return label;
        }).ToArray();

        // Vip_Gui is created here instead of in BuildGuis; its two renderers are world objects,
        // and Build's Fill adds the rest.
        var vip = ui.vip_Gui = new Vip_Gui();
        vip.bg_SpriteRenderer = World("Background", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        vip.mines_SpriteRenderer = World("Mines", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
    }

    static GameObject OneShot(GameObject go)
    {
        // MainModule's setters act on the particle system, so writing through this local changes
        // the system itself.
        var main = go.GetComponent<ParticleSystem>().main;
        main.loop = false;
        main.playOnAwake = false;
        main.duration = 0.5f;
        return go;
    }

    static Transform[] Points(string name, Transform parent, Vector2[] points)
    {
        var holder = World(name, parent).transform;
        // Children are named after the holder plus their index, such as Loop0 to Loop4; Loop's
        // last point repeats its first, which closes the loop.
        return points.Select((p, i) =>
        {
            var t = World(name + i, holder).transform;
            // The points are set in world space and not relative to the holder.
            t.position = p;
            return t;
        }).ToArray();
    }

    static void Trigger(string name, Transform parent, Vector2 position)
    {
        var point = World(name, parent, typeof(BoxCollider2D));
        point.transform.position = position;
        var box = point.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        // Each trigger is a 1x1 box named by one of Truck's constants.
        box.size = new Vector2(1, 1);
    }

    /// <summary>
    /// The Inspector values.
    /// </summary>
    void SetValues()
    {
        game.parkingSlots = 15;
        // Index 0 holds level 1, and machineLevel is the enum value cast from the same number.
        game.MachinesValues = Enumerable.Range(1, MachineCount).Select(i => new MachineValues
        {
            name = "Drill " + i,
            machineLevel = (MachinesLevel)i,
            Machine_On_InGame_Sprite = new Sprite("machine_" + i),
            Machine_On_Sprite = new Sprite("machine_" + i + "_on"),
            Machine_Off_Sprite = new Sprite("machine_" + i + "_off"),
            Truck_On_Sprite = new Sprite("truck_" + i + "_on"),
            Truck_Off_Sprite = new Sprite("truck_" + i + "_off"),
        }).ToArray();

        // Timed gift presents: the spawn levels and waits for each range of highest machines.
        int[][] presents =
        {
            new[] { 1, 3, 1, 1, 0, 20, 30 },
            new[] { 4, 7, 1, 3, 2, 30, 45 },
            new[] { 8, 15, 2, 6, 3, 40, 60 },
            new[] { 16, 30, 4, 12, 4, 45, 70 },
            new[] { 31, MachineCount, 8, 24, 5, 60, 90 },
        };
        // Each row reads min and max highest level, min and max spawn level, min spawn level
        // distance, then min and max time; the ranges 1-3, 4-7, 8-15, 16-30 and 31-51 meet end to
        // end and cover all 51 machines.
        grid.presentSetups = presents.Select(p => new PresentSetup
        {
            minHighestMachineLevel = p[0], maxHighestMachineLevel = p[1], minSpawnLevel = p[2], maxSpawnLevel = p[3],
            minSpawnLevelDistance = p[4], minTime = p[5], maxTime = p[6],
        }).ToArray();
        grid.machineOffset = new Vector2(0, 0.1f);
        grid.presentOffset = new Vector2(0, 0.1f);

        ui.loading_Gui = new Loading_Gui { Loading_Delay = 1 };
        ui.timeWarp_Gui = new TimeWarp_Gui { price4Hours = 20, price1Day = 80, price2Days = 150 };
        ui.offlineEarnings_Gui = new OfflineEarnings_Gui { priceGems = 10 };
        ui.extraGift_Gui = new ExtraGift_Gui { costGems = 10 };
        // Range(2, 49) covers levels 2 to 50, and each pays 5 gems per level, so level 10 gives
        // 50.
        ui.levelUp_Gui = new LevelUp_Gui
        {
            RewardsValues = Enumerable.Range(2, 49).Select(level => new RewardValues { levelIndex = level, rewardType = RewardType.gem, rewardValue = 5 * level }).ToArray(),
        };
        var boost = Get<Boost_Gui>();
        boost.costGems = 10;
        boost.extraSeconds = 300;
        Get<Spin_Gui>().costGems = 20;

        // Rank tiers of the simulated leaderboard, by total gold.
        Get<LeaberboardPopulator>().cus = new[]
        {
            new Cus { maxGold = 1E+4, maxUsers = 50000, minStep = 1, maxStep = 5, topStartGold = 1E+4 },
            new Cus { maxGold = 1E+6, maxUsers = 10000, minStep = 100, maxStep = 500, topStartGold = 1E+6 },
            new Cus { maxGold = 1E+8, maxUsers = 1000, minStep = 1E+4, maxStep = 5E+4, topStartGold = 1E+8 },
            new Cus { maxGold = 1E+10, maxUsers = 100, minStep = 1E+6, maxStep = 5E+6, topStartGold = 1E+10 },
            new Cus { maxGold = 1E+12, maxUsers = 1, minStep = 1E+8, maxStep = 5E+8, topStartGold = 1E+10 },
        };

        // Features that unlock with the highest machine.
        var main = ui.main_Gui;
        // Reaching machine levels 3, 4 and 5 unlocks the boost, time warp and spin buttons in
        // turn.
        Get<MergeAnimation>().unlockMachineData = new[]
        {
            new UnlockMachineData { machineLevel = 3, unlockGOs = new[] { main.boost_Btn.gameObject } },
            new UnlockMachineData { machineLevel = 4, unlockGOs = new[] { main.timeWarp_Btn.gameObject } },
            new UnlockMachineData { machineLevel = 5, unlockGOs = new[] { main.spin_Btn.gameObject } },
        };

        Get<UnityAds_Manager>().gameId = "0000000";

        var store = Get<PackagesManager>();
        // This comes from Load's appStore argument.
        store.whichStore = appStore;
        store.GoogleUrlRate = "https://play.google.com/store/apps/details?id=com.example.game";
        store.AmazonUrlRate = "https://www.amazon.com/gp/mas/dl/android?p=com.example.game";
        store.IOSUrlRate = "https://apps.apple.com/app/id0000000000";
    }

    /// <summary>
    /// What the scene shows before the first frame: panels closed, the loading panel open.
    /// </summary>
    void SetStartStates()
    {
        // This runs after every Fill, so each listed field already holds an object; roots left out
        // of the list, such as Main, Shop and Leaderboard, stay active.
        foreach (var panel in new[] { ui.reward_Gui.thisPanel, ui.alert_Gui.thisPanel, ui.levelUp_Gui.thisPanel, ui.machineUpgrade_Gui.thisPanel,
                     ui.extraGift_Gui.thisPanel, ui.spin_Gui.thisPanel, ui.boost_Gui.thisPanel, ui.timeWarp_Gui.thisPanel, ui.quests_Gui.thisPanel,
                     ui.offlineEarnings_Gui.thisPanel, ui.inApp_Gui.thisPanel, ui.career_Gui.thisPanel, ui.vip_Gui.thisPanel, ui.animation_Gui.thisPanel,
                     ui.career_Gui.changeNamePanel, ui.tutorial_Gui.openShopArrow, ui.tutorial_Gui.quickBuyArrow, ui.inApp_Gui.iapRestore_Btn.gameObject,
                     ui.main_Gui.shop_Btn.transform.GetChild(0).gameObject, Get<TutorialManager>().unlockPresentArrow, Get<TutorialManager>().mergeArrow,
                     Get<TutorialManager>().holeTransform.parent.gameObject, Get<MergeAnimation>().fromSpriteRenderer.gameObject,
                     Get<MergeAnimation>().toSpriteRenderer.gameObject })
        {
            panel.SetActive(false);
        }
    }
}
