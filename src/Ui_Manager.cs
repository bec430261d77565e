/*
 * Runs the game's screen layer: it wires every button once, opens and closes the popup panels, and
 * passes player choices on to the game, grid, ad and purchase managers. Awake sets the tween
 * capacity, the social flags and the in-app product bindings. Start records Main_Gui as the open
 * screen, registers the listeners, builds the shop and leaderboard rows, then runs Loading_CR,
 * which may show the VIP offer and the offline-earnings popup. Most panels open through a fade
 * coroutine that holds whichGuiIsOpen at Between until the fade ends, and they close by snapping
 * alpha and setting the state back. That shared state drives the Android back key and the gems
 * button. Rewarded ads are matched to their reward through Last_AdButton, which must be set before
 * a video is shown because RewardedCompleted reads it when the static ad event fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Every flow below works through the inspector references declared next, so each one has to be
/// assigned in the scene or the first call through it throws a NullReferenceException.
/// </summary>
public class Ui_Manager : MonoBehaviour
{

    /// <summary>
    /// Used for gem-pack and membership purchases, restoring purchases and the subscription check
    /// that gates VIP perks.
    /// </summary>
    [Header("Store Stuff")]
    public InAppManager inAppManager;

    /// <summary>
    /// Manager references that the UI forwards actions to; the UI reads and changes game state only
    /// through these.
    /// </summary>
    [Header("References")]
    public Game_Manager game_Manager;
    public GridController gridController;
    public Audio_Manager audio_Manager;
    public PackagesManager packagesManager;
    public TutorialManager tutorialManager;
    public MergeAnimation mergeAnimation;
    public LeaberboardPopulator leaberboardPopulator;
    public SpinerManager spinerManager;
    public ExtraGiftManager extraGiftManager;
    public MachineAdManager machineAdManager;

    /// <summary>
    /// Only unityAds_Manager is called in this class, both for rewarded videos and for
    /// interstitials.
    /// </summary>
    [Header("Ads References")]
    public UnityAds_Manager unityAds_Manager;
    public Admob_Manager admob_Manager;

    /// <summary>
    /// Each panel wrapper exposes thisPanel and thisCanvasGroup (the shop and leaderboard use
    /// SetCanvas instead of thisPanel), which the open and close routines toggle and fade.
    /// </summary>
    [Header("Main Guis")]

    public Main_Gui main_Gui;
    public Game_Gui game_Gui;
    public Shop_Gui shop_Gui;
    public TimeWarp_Gui timeWarp_Gui;
    public Boost_Gui boost_Gui;
    public Quests_Gui quests_Gui;
    public OfflineEarnings_Gui offlineEarnings_Gui;
    public Spin_Gui spin_Gui;
    public ExtraGift_Gui extraGift_Gui;
    public InApp_Gui inApp_Gui;
    public Consumables_Gui consumables_Gui;
    public Career_Gui career_Gui;
    public Leaderboard_Gui leaderboard_Gui;
    public LevelUp_Gui levelUp_Gui;
    public MachineUpgrade_Gui machineUpgrade_Gui;
    public Alert_Gui alert_Gui;
    public Vip_Gui vip_Gui;
    public Tutorial_Gui tutorial_Gui;
    public Reward_Gui reward_Gui;
    public Animation_Gui animation_Gui;
    public Loading_Gui loading_Gui;

    #region Private Variables

    /// <summary>
    /// Offline gold held between OpenOfflineEarnings, which computes it, and CloseOfflineEarnings,
    /// which credits it. The gem and ad paths double it before the close, so the doubled amount is
    /// what gets credited.
    /// </summary>
    private double earnings;
    /// <summary>
    /// Session flag that makes EnableVIP and DisableVIP run their body once per state change, so
    /// perks and the daily gift grant are not applied twice in a row.
    /// </summary>
    private bool isVIPEnabled;

    /// <summary>
    /// Fixed set of 100 row slots filled by InitializeLeaderboard. SetUpLeaderboard and
    /// SetLeaderBoardPlayer index it by rank, so a rank or list length above 100 would run past the
    /// array.
    /// </summary>
    LeaderboardPanelValues[] LeaderboardPanelsValues = new LeaderboardPanelValues[100];

    /// <summary>
    /// Starts equal to roundsAds, so the first eligible IntersitialAdLogic call raises it to 4,
    /// which is at least 3, and may show an ad at once. After a shown ad it resets to 0, so three
    /// more eligible calls are needed.
    /// </summary>
    private int roundsCounter = 3;
    /// <summary>
    /// Number of eligible calls needed between interstitials once the counter has been reset.
    /// </summary>
    private int roundsAds = 3;

    #endregion

    #region Start Stuff V2

    /// <summary>
    /// Runs before Start, so the tween pool and the product bindings exist before any listener is
    /// registered.
    /// </summary>
    private void Awake()
    {
        // Pre-sizes DOTween's pools to 2500 tweeners and 2500 sequences, so the many scale and
        // fade tweens started by this class do not force the pools to grow while running.
        DOTween.SetTweensCapacity(2500, 2500);

        // Clears the saved run-once flag and flushes it to disk at once if it was set. Nothing
        // else in this class reads that flag.
        if (PlayerPrefs_Saves.LoadRunOnlyOnce())
        {
            PlayerPrefs_Saves.SaveRunOnlyOnce(false);
            PlayerPrefs.Save();
        }

        // Pushes the saved Facebook and Twitter reward flags into their availability setters at
        // launch. The Link*Reward methods later clear these flags.
        if (PlayerPrefs_Saves.LoadFacebookReward())
        {
            IsFacebookRewardAvailable(true);
        }
        else
        {
            IsFacebookRewardAvailable(false);
        }

        if (PlayerPrefs_Saves.LoadTwitterReward())
        {
            IsTwitterRewardAvailable(true);
        }
        else
        {
            IsTwitterRewardAvailable(false);
        }

        // Binds each gem-pack product to its button before Start wires the purchase listeners to
        // those same buttons.
        InitInAppProducts();
    }

    /// <summary>
    /// The order matters. The state is set first so that the back key and the gems button have a
    /// valid screen. CanvasInitialize builds the shop and leaderboard rows before Loading_CR
    /// toggles the panels that hold them.
    /// </summary>
    private void Start()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
        // Must run only once, because AddListener adds to a button's listeners rather than
        // replacing them, so a second call would fire every action twice per click.
        CanvasInitialize();
        Loading();
        SetStateRestoreBtn();

        // Applies VIP perks when a subscription is found at launch. EnableVIP returns early during
        // the tutorial or if it already ran this session.
        if (inAppManager.HasSubscription())
        {
            EnableVIP();
        }
    }

    #region Rewarded Video

    /// <summary>
    /// Subscribes to the static ad event while enabled and unsubscribes in OnDisable. A disabled
    /// manager therefore gets no reward callbacks, and re-enabling does not add a second
    /// subscription.
    /// </summary>
    private void OnEnable()
    {
        UnityAds_Manager.rewardedEvent += RewardedCompleted;
    }

    private void OnDisable()
    {
        UnityAds_Manager.rewardedEvent -= RewardedCompleted;
    }

    #endregion

    /// <summary>
    /// Unity maps the Android back key to KeyCode.Escape, so this polls once per frame and routes a
    /// press to the screen-aware back handler.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Android_BackButton();
        }
    }

    private void CanvasInitialize()
    {
        //Initialize Main Screen
        SetNameText(PlayerPrefs_Settings.LoadPlayerName());
        // Every main-screen button opens its panel and plays the click sound. The panel open
        // routines set the Between state themselves.
        main_Gui.career_Btn.onClick.AddListener(delegate
        {
            OpenCareer();
            audio_Manager.MenuClick();
        });

        main_Gui.boost_Btn.onClick.AddListener(delegate
        {
            OpenBoost();
            audio_Manager.MenuClick();
        });

        main_Gui.buyMachine_Btn.onClick.AddListener(delegate
        {
            // selectedMachine is a 1-based machine id, so the cost level comes from index
            // selectedMachine - 1. For example, id 3 reads MachinesValues[2].costLevel. The
            // purchase is paid in gold and the final false argument is passed through to the grid.
            gridController.BuyMachine(game_Manager.selectedMachine, BuyState.Gold, game_Manager.MachinesValues[game_Manager.selectedMachine - 1].costLevel, false);

            // Advances the tutorial on every press, whether or not the grid completed the
            // purchase.
            tutorialManager.NextStep();
        });

        main_Gui.shop_Btn.onClick.AddListener(delegate
        {
            OpenShop();
            audio_Manager.MenuClick();
        });

        main_Gui.timeWarp_Btn.onClick.AddListener(delegate
        {
            OpenTimeWarp();
            audio_Manager.MenuClick();
        });

        main_Gui.quests_Btn.onClick.AddListener(delegate
        {
            OpenQuests();
            audio_Manager.MenuClick();
        });

        main_Gui.spin_Btn.onClick.AddListener(delegate
        {
            OpenSpin();
            audio_Manager.MenuClick();
        });

        main_Gui.leaderBoard_Btn.onClick.AddListener(delegate
        {
            OpenLeaderboard();
            audio_Manager.MenuClick();
        });

        main_Gui.vip_Btn.onClick.AddListener(delegate
        {
            OpenVipUI();
            audio_Manager.MenuClick();
        });

        // Initialize Shop

        SetUpMachinesShop();
        // Runs after SetUpMachinesShop has built the rows, so the machines tab is shown and its
        // button highlighted by default.
        InitShopPanels();
        shop_Gui.CloseDefault_Items();
        shop_Gui.InitBoostsValuesComponents();

        // Tab buttons switch between the machines and other panels. The switch methods do nothing
        // if the requested tab is already shown.
        shop_Gui.machines_Btn.onClick.AddListener(delegate
        {
            OpenMachinesPanel();
            audio_Manager.MenuBack();
        });

        shop_Gui.other_Btn.onClick.AddListener(delegate
        {
            OpenOtherPanel();
            audio_Manager.MenuBack();
        });

        shop_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseShop();
            audio_Manager.MenuBack();
        });

        shop_Gui.back_Btn.onClick.AddListener(delegate
        {
            CloseShop();
            audio_Manager.MenuBack();
        });

        // Initialize TimeWarp

        timeWarp_Gui.InitPrices();

        // Each warp button claims a fixed duration. ClaimTimeWarp charges gems and falls back to
        // the in-app store when the player is short.
        timeWarp_Gui.warp4Hours_Btn.onClick.AddListener(delegate
        {
            ClaimTimeWarp(TimeWarp.time4Hours);
            audio_Manager.MenuBack();
        });

        timeWarp_Gui.warp1Day_Btn.onClick.AddListener(delegate
        {
            ClaimTimeWarp(TimeWarp.time1Day);
            audio_Manager.MenuBack();
        });

        timeWarp_Gui.warp2Days_Btn.onClick.AddListener(delegate
        {
            ClaimTimeWarp(TimeWarp.time2Day);
            audio_Manager.MenuBack();
        });

        timeWarp_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseTimeWarp();
            audio_Manager.MenuBack();
        });

        timeWarp_Gui.back_Btn.onClick.AddListener(delegate
        {
            CloseTimeWarp();
            audio_Manager.MenuBack();
        });

        // Initialize Boost

        boost_Gui.InitValues();

        // Both boost buttons are handled inside boost_Gui. The ad reward for them arrives through
        // RewardedCompleted when Last_AdButton is SpeedBoost2X.
        boost_Gui.watchAds_Btn.onClick.AddListener(delegate
        {
            boost_Gui.CheckCanAddExtraTime(BoostButtonPressed.WatchAds_Btn);
            audio_Manager.MenuBack();
        });

        boost_Gui.gems_Btn.onClick.AddListener(delegate
        {
            boost_Gui.CheckCanAddExtraTime(BoostButtonPressed.Gems_Btn);
            audio_Manager.MenuBack();
        });

        boost_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseBoost();
            audio_Manager.MenuBack();
        });

        boost_Gui.back_Btn.onClick.AddListener(delegate
        {
            CloseBoost();
            audio_Manager.MenuBack();
        });

        // Initialize Quests

        quests_Gui.InitQuestsValuesComponents();

        quests_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseQuests();
            audio_Manager.MenuBack();
        });

        quests_Gui.back_Btn.onClick.AddListener(delegate
        {
            CloseQuests();
            audio_Manager.MenuBack();
        });

        //Initialize OfflineEarnings

        offlineEarnings_Gui.InitValues();

        // The ad button only requests a video, and the doubling happens later in
        // RewardedCompleted. The gem button doubles and closes at once if the player can pay.
        offlineEarnings_Gui.watchAds_Btn.onClick.AddListener(delegate
        {
            CheckCanAddExtraOfflineEarnings(BoostButtonPressed.WatchAds_Btn);
            audio_Manager.MenuBack();
        });

        offlineEarnings_Gui.gems_Btn.onClick.AddListener(delegate
        {
            CheckCanAddExtraOfflineEarnings(BoostButtonPressed.Gems_Btn);
            audio_Manager.MenuBack();
        });

        offlineEarnings_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseOfflineEarnings();
            audio_Manager.MenuBack();
        });

        offlineEarnings_Gui.back_Btn.onClick.AddListener(delegate
        {
            CloseOfflineEarnings();
            audio_Manager.MenuBack();
        });

        //Initialize Spin

        spin_Gui.InitValues();

        // Spin requests go through CheckCanSpin, which either starts a rewarded video or spends
        // gems and rotates the spinner directly.
        spin_Gui.watchAds_Btn.onClick.AddListener(delegate
        {
            CheckCanSpin(BoostButtonPressed.WatchAds_Btn);
            audio_Manager.MenuBack();
        });

        spin_Gui.gems_Btn.onClick.AddListener(delegate
        {
            CheckCanSpin(BoostButtonPressed.Gems_Btn);
            audio_Manager.MenuBack();
        });

        spin_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseSpin();
            audio_Manager.MenuBack();
        });

        spin_Gui.back_Btn.onClick.AddListener(delegate
        {
            CloseSpin();
            audio_Manager.MenuBack();
        });

        //Initialize Extra Gift

        extraGift_Gui.InitValues();

        // Extra-gift claims go through CheckCanAddExtraGift. Both its paths grant the same gift
        // and then close and reschedule the panel.
        extraGift_Gui.watchAds_Btn.onClick.AddListener(delegate
        {
            CheckCanAddExtraGift(BoostButtonPressed.WatchAds_Btn);
            audio_Manager.MenuBack();
        });

        extraGift_Gui.gems_Btn.onClick.AddListener(delegate
        {
            CheckCanAddExtraGift(BoostButtonPressed.Gems_Btn);
            audio_Manager.MenuBack();
        });

        extraGift_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseExtraGift();
            audio_Manager.MenuBack();
        });

        extraGift_Gui.back_Btn.onClick.AddListener(delegate
        {
            CloseExtraGift();
            audio_Manager.MenuBack();
        });

        // Initialize InApp

        inApp_Gui.buyGemPack1_Btn.onClick.AddListener(delegate
        {
            // Each button starts the purchase of one fixed gem pack. Buttons 1 to 6 map in order
            // to the packs bound in InitInAppProducts.
            inAppManager.PurchaseGempack_40();
            audio_Manager.MenuClick();
        });

        inApp_Gui.buyGemPack2_Btn.onClick.AddListener(delegate
        {
            inAppManager.PurchaseGempack_220();
            audio_Manager.MenuClick();
        });

        inApp_Gui.buyGemPack3_Btn.onClick.AddListener(delegate
        {
            inAppManager.PurchaseGempack_500();
            audio_Manager.MenuClick();
        });

        inApp_Gui.buyGemPack4_Btn.onClick.AddListener(delegate
        {
            inAppManager.PurchaseGempack_1120();
            audio_Manager.MenuClick();
        });

        inApp_Gui.buyGemPack5_Btn.onClick.AddListener(delegate
        {
            inAppManager.PurchaseGempack_3200();
            audio_Manager.MenuClick();
        });

        inApp_Gui.buyGemPack6_Btn.onClick.AddListener(delegate
        {
            inAppManager.PurchaseGempack_7600();
            audio_Manager.MenuClick();
        });

        inApp_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseInApp();
            audio_Manager.MenuBack();
        });

        inApp_Gui.back_Btn.onClick.AddListener(delegate
        {
            CloseInApp();
            audio_Manager.MenuBack();
        });

        // The restore button is only made visible on iOS, in InitInAppProducts.
        inApp_Gui.iapRestore_Btn.onClick.AddListener(delegate
        {
            inAppManager.RestorePurchases();
            audio_Manager.MenuClick();
        });

        // Initialize Consumables

        consumables_Gui.gems_Btn.onClick.AddListener(delegate
        {
            // The gems counter acts differently depending on the screen. From the main screen it
            // opens the store with a fade. From the shop, time warp, boost, quests or
            // offline-earnings panels it opens the store instantly over that panel. While the
            // store is open it closes it. In every other state, including Between, it only plays
            // the back sound.
            if (whichGuiIsOpen == WhichGuiIsOpen.Main_Gui)
            {
                OpenInApp();
            }
            else if (whichGuiIsOpen == WhichGuiIsOpen.Shop_Gui)
            {
                OpenInAppInstant();
            }
            else if (whichGuiIsOpen == WhichGuiIsOpen.TimeWarp_Gui)
            {
                OpenInAppInstant();
            }
            else if (whichGuiIsOpen == WhichGuiIsOpen.Boost_Gui)
            {
                OpenInAppInstant();
            }
            else if (whichGuiIsOpen == WhichGuiIsOpen.Quests_Gui)
            {
                OpenInAppInstant();
            }
            else if (whichGuiIsOpen == WhichGuiIsOpen.OfflineEarnings_Gui)
            {
                OpenInAppInstant();
            }
            else if (whichGuiIsOpen == WhichGuiIsOpen.InApp_Gui)
            {
                CloseInApp();
            }

            audio_Manager.MenuBack();
        });

        // Initialize Career
        InitCareerPanels();
        // Sets the saved toggle states before the value-changed listeners below are added, so the
        // initial isOn writes do not re-save settings or play the click sound.
        InitToggles();

        // Toggle changes apply the volume, swap the sprite and persist the choice immediately
        // through the Handle methods.
        career_Gui.music_Toggle.onValueChanged.AddListener((bool status) =>
        {
            HandleMusic(status);
            audio_Manager.MenuClick();
        });

        career_Gui.sound_Toggle.onValueChanged.AddListener((bool status) =>
        {
            HandleSound(status);
            audio_Manager.MenuClick();
        });

        // Profile and settings are tabs inside the career panel. Editing the name opens a
        // sub-panel with its own state, so the back key closes only that sub-panel.
        career_Gui.profile_Btn.onClick.AddListener(delegate
        {
            OpenProfilePanel();
            audio_Manager.MenuBack();
        });

        career_Gui.settings_Btn.onClick.AddListener(delegate
        {
            OpenSettingsPanel();
            audio_Manager.MenuBack();
        });

        // Confirming saves the typed name. Both the background and back buttons of the sub-panel
        // discard the edit by closing it.
        career_Gui.editName_Btn.onClick.AddListener(delegate
        {
            OpenChaneNamePanel();
            audio_Manager.MenuBack();
        });

        career_Gui.confirmName_Btn.onClick.AddListener(delegate
        {
            ConfirmName();
            audio_Manager.MenuBack();
        });

        career_Gui.rate_Btn.onClick.AddListener(delegate
        {
            Rate();
            audio_Manager.MenuBack();
        });

        career_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseCareer();
            audio_Manager.MenuBack();
        });

        career_Gui.back_Btn.onClick.AddListener(delegate
        {
            CloseCareer();
            audio_Manager.MenuBack();
        });

        career_Gui.background_ChangeName_Btn.onClick.AddListener(delegate
        {
            CloseChaneNamePanel();
            audio_Manager.MenuBack();
        });

        career_Gui.back_ChangeName_Btn.onClick.AddListener(delegate
        {
            CloseChaneNamePanel();
            audio_Manager.MenuBack();
        });

        // Initialize Leaderbord

        InitializeLeaderboard();
        // Builds the 100 rows first, because SetUpLeaderboard and SetLeaderBoardPlayer write into
        // the row components it creates.
        SetUpLeaderboard();
        SetLeaderBoardPlayer();
        leaderboard_Gui.CloseDefault_Items();

        leaderboard_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseLeaderboard();
            audio_Manager.MenuBack();
        });

        leaderboard_Gui.back_Btn.onClick.AddListener(delegate
        {
            CloseLeaderboard();
            audio_Manager.MenuBack();
        });

        // Machine Unlock

        machineUpgrade_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseMachineUpgrade();
            audio_Manager.MenuBack();
        });

        // Stores both earnings anchor positions once from the laid-out scene, so
        // MachineUpgradeIsOpen can move earningsRect between them on each open.
        machineUpgrade_Gui.topEarningPos = machineUpgrade_Gui.earningsRect.position;
        machineUpgrade_Gui.middleEarningPos = machineUpgrade_Gui.middleEarningsRect.position;


        // Level Up

        levelUp_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseLevelUp();
            audio_Manager.MenuBack();
        });

        // VIP
        vip_Gui.subscription_Btn.onClick.AddListener(delegate
        {
            // Starts the membership purchase. VIP perks are applied separately by EnableVIP.
            inAppManager.PurchaseMembership();
            audio_Manager.MenuBack();
        });

        vip_Gui.privacyPolicy_Btn.onClick.AddListener(delegate
        {
            OpenPrivacyPolicy();
            audio_Manager.MenuBack();
        });

        vip_Gui.termsOfUse_Btn.onClick.AddListener(delegate
        {
            OpenTermsOfUse();
            audio_Manager.MenuBack();
        });

        vip_Gui.close_Btn.onClick.AddListener(delegate
        {
            CloseVipUI();
            audio_Manager.MenuBack();
        });

        // Reward
        reward_Gui.background_Btn.onClick.AddListener(delegate
        {
            CloseRewardGui();
            audio_Manager.MenuBack();
        });
    }
    #endregion

    #region Restore Purchases
    /// <summary>
    /// Restoring is only attempted on the iOS store and does nothing on other stores.
    /// </summary>
    public void RestorePurchases()
    {
        if (packagesManager.whichStore == App_Stores.IOS)
        {
            inAppManager.RestorePurchases();
        }
    }

    // Set Restore button state
    public void SetStateRestoreBtn()
    {
        if (packagesManager.whichStore == App_Stores.IOS)
        {
        }
        else
        {
        }
    }
    #endregion

    #region Premium
    // Make premum button unclickable
    public void SetPremiumButton_Purchase()
    {
    }

    // Allow premium button touched
    public void SetPremiumButton_Initialize()
    {
    }

    // Grant user premium status
    public void UnlockPremium()
    {
        // Persists the no-ads flag and flushes it at once. IntersitialAdLogic and ShowBanner read
        // this flag.
        PlayerPrefs_Saves.SaveCanShowAds(false);
        PlayerPrefs.Save();
        SetPremiumButton_Purchase();
    }
    #endregion

    #region Facebook / Twitter 
    /// <summary>
    /// Clears and saves the one-time Facebook flag before opening the page, so this branch runs at
    /// most once per saved flag. The consumables text is refreshed by name half a second later, so
    /// renaming SetConsumablesTexts would silently break this Invoke.
    /// </summary>
    public void LinkFacebookReward()
    {
        if (PlayerPrefs_Saves.LoadFacebookReward())
        {
            PlayerPrefs_Saves.SaveFacebookReward(false);
            PlayerPrefs.Save();
            IsFacebookRewardAvailable(false);
            Invoke("SetConsumablesTexts", 0.5f);
        }

        Application.OpenURL("https://www.facebook.com/bellara/");
    }

    public void LinkFacebookSimple()
    {
        Application.OpenURL("https://www.facebook.com/bellara/");
    }

    public void IsFacebookRewardAvailable(bool isAvailable)
    {
    }

    /// <summary>
    /// Same one-time pattern as the Facebook link, with its own saved flag and a delayed refresh by
    /// method name.
    /// </summary>
    public void LinkTwitterReward()
    {
        if (PlayerPrefs_Saves.LoadTwitterReward())
        {
            PlayerPrefs_Saves.SaveTwitterReward(false);
            PlayerPrefs.Save();
            IsTwitterRewardAvailable(false);
            Invoke("SetConsumablesTexts", 0.5f);
        }

        Application.OpenURL("https://twitter.com/bellara/");
    }

    public void LinkTwitterSimple()
    {
        Application.OpenURL("https://twitter.com/bellara/");
    }

    public void IsTwitterRewardAvailable(bool isAvailable)
    {
    }

    #endregion

    #region Score Stuff

    // Open Achievements
    public void ShowAchievements()
    {
        // On stores other than Google and iOS this routes to MessagePopUp.
        if (packagesManager.whichStore == App_Stores.Google || packagesManager.whichStore == App_Stores.IOS)
        {
        }
        else
        {
            MessagePopUp();
        }
    }

    // Show Leaderboard
    public void ShowLeaderBoards()
    {
        if (packagesManager.whichStore == App_Stores.Google || packagesManager.whichStore == App_Stores.IOS)
        {
        }
        else
        {
            MessagePopUp();
        }
    }

    // Rate App
    public void Rate()
    {
        // Opens the rating page for the configured store. Any other store value opens nothing.
        if (packagesManager.whichStore == App_Stores.Amazon)
        {
            Application.OpenURL(packagesManager.AmazonUrlRate);
        }
        else if (packagesManager.whichStore == App_Stores.Google)
        {
            Application.OpenURL(packagesManager.GoogleUrlRate);
        }
        else if (packagesManager.whichStore == App_Stores.IOS)
        {
            Application.OpenURL(packagesManager.IOSUrlRate);
        }
    }

    /// <summary>
    /// Offers the rating popup only once the score reaches game_Gui.rateScore and the saved flag
    /// still allows it.
    /// </summary>
    public void OpenRatePopUp(int Score)
    {
        if (Score >= game_Gui.rateScore && PlayerPrefs_Settings.LoadShowRatePopUp())
        {
            NativeRatePopUp();
        }
    }

    // RateUs NativePopUp
    public void NativeRatePopUp()
    {
        string rateUrl = string.Empty;

        if (packagesManager.whichStore == App_Stores.Amazon)
        {
            rateUrl = packagesManager.AmazonUrlRate;
        }
        else if (packagesManager.whichStore == App_Stores.Google)
        {
            rateUrl = packagesManager.GoogleUrlRate;        
        }

        string title = "Do you Like this Game?";
        string message = "Please take a moment to rate it.\nThank you!";
        string[] buttons = new string[] { "Rate App", "No,Thanks", "Later" };
    }

    /// <summary>
    /// Every button choice clears the saved flag, so the popup is not offered again by
    /// OpenRatePopUp, and only "Rate App" also opens the store page. The case labels must match
    /// exactly the button strings built in NativeRatePopUp.
    /// </summary>
    private void RatePopUpClosed(string _buttonPressed)
    {
        switch (_buttonPressed)
        {
            case "Rate App":
                PlayerPrefs_Settings.SaveCanShowRatePopUp(false);
                Rate();
                break;
            case "No,Thanks":
                PlayerPrefs_Settings.SaveCanShowRatePopUp(false);
                break;
            case "Later":
                PlayerPrefs_Settings.SaveCanShowRatePopUp(false);
                break;
        }
    }

    // Message PopUp
    public void MessagePopUp()
    {
    }

    // Open Privacy Policy
    public void OpenPrivacyPolicy()
    {
        // The privacy and terms pages are chosen by store: iOS gets one pair of addresses and
        // every other store gets the other.
        if (packagesManager.whichStore == App_Stores.IOS)
        {
             Application.OpenURL("https://bellara.example/index.php/privacy-policy");
        }
        else
        {
            Application.OpenURL("https://alviren.blogspot.com/p/privacy-policy.html");
        }
    }

    // Open Terms Of Use
    public void OpenTermsOfUse()
    {
        if (packagesManager.whichStore == App_Stores.IOS)
        {
            Application.OpenURL("https://bellara.example/terms-of-use");
        }
        else
        {
            Application.OpenURL("https://alviren.blogspot.com/p/terms-of-use.html");
        }
    }
    #endregion

    #region Common Methods

    // Set temp name
    public void SetNameText(string tempName)
    {
        main_Gui.name_Txt.text = tempName;
        career_Gui.name_Txt.text = tempName;
        career_Gui.enterName_ITxt.text = tempName;
    }

    // Set temp level
    public void SetLevelText(int playerLevel)
    {
        // Concatenating with an empty string turns the int level into text, and both level labels
        // are kept in step.
        main_Gui.level_Txt.text = playerLevel + string.Empty;
        career_Gui.level_Txt.text = playerLevel + string.Empty;
    }

    // Scale up animation
    private void ScaleUpAnimation(GameObject tempGO, float lerpDuration)
    {
        // Starts the panel at 80% size and tweens it to full size with an OutBack overshoot.
        // Callers pass their fade time (0.25 s), so the scale and the alpha fade finish together.
        tempGO.transform.localScale = Vector3.one * 0.8f;
        tempGO.transform.DOScale(Vector3.one, lerpDuration).SetEase(Ease.OutBack);
    }

    // FailBuy_CR()
    IEnumerator FailBuy_CR(Image tempImage)
    {
        // Flashes the image from white to red and back, each half taking about 0.15 s. At 60 fps,
        // t grows by about 0.0167 / 0.15 ≈ 0.11 per frame, so each half takes about 9 frames.
        // Color.Lerp clamps t, so the last frame lands exactly on the end color.
        Color startColor = new Color(1, 1, 1, 1);
        Color targetColor = new Color(1, 0, 0, 1);

        float t = 0f;
        float lerpDuration = 0.15f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            tempImage.color = Color.Lerp(startColor, targetColor, t);

            yield return null;
        }

        t = 0f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            tempImage.color = Color.Lerp(targetColor, startColor, t);

            yield return null;
        }
    }

    /// <summary>
    /// Writes the CanvasGroup only when the affordability state flips, so repeated calls do not
    /// rewrite it. An unaffordable button is non-interactable at 60% alpha.
    /// </summary>
    public void CanBuyMachine()
    {
        if (game_Manager.gold >= game_Manager.selectedCost)
        {
            // Can Buy
            if (!main_Gui.buyMachineGroup.interactable)
            {
                main_Gui.buyMachineGroup.interactable = true;
                main_Gui.buyMachineGroup.alpha = 1f;
            }
        }
        else
        {
            // Can't Buy
            if (main_Gui.buyMachineGroup.interactable)
            {
                main_Gui.buyMachineGroup.interactable = false;
                main_Gui.buyMachineGroup.alpha = 0.6f;
            }
        }
    }

    public void SetBackgroundInfoFilledImage(double playerExp, int playerLevel)
    {
        // The fill is the share of the current level's experience cost already earned. For
        // example, 50 exp against a cost of 200 gives 0.25. Image.fillAmount is clamped by Unity
        // to between 0 and 1.
        main_Gui.backgroundInfoFilled_Img.fillAmount = (float)(playerExp / CalculationUtility.PlayerCostLevel(playerLevel));
    }

    public void SetBuyMachineImage(Sprite tempSprite)
    {
        main_Gui.buyMachine_Img.sprite = tempSprite;
    }

    public void SetBuyMachineText(double tempGold)
    {
        main_Gui.buyMachine_Txt.text = CalculationUtility.FormatNumber(tempGold);
    }

    //Set Gold
    public void SetGoldText(double[] goldValues)
    {
        // Stops any running gold animation by name before starting a new one, so the newest change
        // wins. The string form of StartCoroutine is needed for the string StopCoroutine to find
        // it. goldValues[0] is the start value and goldValues[1] is the target.
        StopCoroutine("AnimateGoldText");
        StartCoroutine("AnimateGoldText", goldValues);
    }

    // Set Production
    public void SetProductionText(double tempGold)
    {
        game_Gui.production_Txt.text = CalculationUtility.FormatNumber(tempGold) + "/sec";
    }

    //Animate Gold
    IEnumerator AnimateGoldText(double[] goldValues)
    {
        // Counts the gold label from goldValues[0] to goldValues[1].
        float t = 0f;
        float lerpDuration = 0.2f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            double animateGold = CalculationUtility.Lerp(goldValues[0], goldValues[1], t);

            game_Gui.gold_Txt.text = CalculationUtility.FormatNumber(animateGold);

            // Two yields per step mean the text changes every other frame, while t advances by
            // only one frame's deltaTime. The 0.2 s lerp therefore takes about 0.4 s of real time.
            yield return null;
            yield return null;
        }

        // Sets the exact target text once the loop exits, so the label always ends on
        // goldValues[1].
        game_Gui.gold_Txt.text = CalculationUtility.FormatNumber(goldValues[1]);
    }

    /// <summary>
    /// Shows the boost as a rounded percentage, so 0.5 shows "+50%". Zero or a negative value hides
    /// the panel.
    /// </summary>
    public void SetBoostPanel(float boost)
    {
        if (boost > 0)
        {
            game_Gui.boostPanel.SetActive(true);
            game_Gui.boost_Txt.text = "+" + Mathf.Round(boost * 100) + "%";
        }
        else
        {
            game_Gui.boostPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Discounts are stored as negative fractions, so only values below zero show the panel. For
    /// example, -0.25 gives Mathf.Round(-25) and the text "-25%".
    /// </summary>
    public void SetDiscountPanel(float discount)
    {
        if (discount < 0)
        {
            game_Gui.discountPanel.SetActive(true);
            game_Gui.discount_Txt.text = Mathf.Round(discount * 100) + "%";
        }
        else
        {
            game_Gui.discountPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Formats remaining seconds as m:ss. 125 gives minutes 2 and seconds 5, shown as "2:05". Zero
    /// still shows "0:00", and only a negative value hides the panel.
    /// </summary>
    public void SetEarningsPanel(int seconds)
    {
        if (seconds >= 0)
        {
            game_Gui.earningsPanel.SetActive(true);
            int minutes = seconds / 60; seconds = seconds % 60;
            game_Gui.earnings_Txt.text = string.Format("{0:0}:{1:00}", minutes, seconds);
        }
        else
        {
            game_Gui.earningsPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the golden present count as "x" plus the count while it is positive, and hides the
    /// panel at zero.
    /// </summary>
    public void SetGoldenPresentsPanel(int presents)
    {
        if (presents > 0)
        {
            game_Gui.goldenPresentsPanel.SetActive(true);
            game_Gui.goldenPresents_Txt.text = "x" + presents;
        }
        else
        {
            game_Gui.goldenPresentsPanel.SetActive(false);
        }
    }

    #endregion

    #region Shop

    // OpenShop()
    void OpenShop()
    {
        // Advances the tutorial before the shop opens. The coroutine is restarted by name, so a
        // second press during the fade starts the fade over.
        tutorialManager.NextStep();
        StopCoroutine("OpenShop_CR");
        StartCoroutine("OpenShop_CR");
        CacheAds();
    }

    // CloseShop()
    void CloseShop()
    {
        // Closes without animation by snapping the alphas back, then sets Main_Gui. The
        // interstitial counter and the tutorial step run only after the state is back on the main
        // screen.
        shop_Gui.thisCanvasGroup.alpha = 0f;
        consumables_Gui.goldGroup.alpha = 0f;
        main_Gui.thisCanvasGroup.alpha = 1f;
        game_Gui.thisCanvasGroup.alpha = 1f;

        main_Gui.thisPanel.SetActive(true);
        game_Gui.thisPanel.SetActive(true);

        // SetCanvas(false) on the shop replaces the SetActive call used by the other panels.
        // OpenInAppInstant and CloseInApp check the shop through thisCanvas.enabled for this
        // reason.
        shop_Gui.SetCanvas(false);
        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
        IntersitialAdLogic();
        tutorialManager.NextStep();
    }

    // OpenShop_CR()
    IEnumerator OpenShop_CR()
    {
        // Between lasts for the whole fade. Android_BackButton ignores the key in this state and
        // the gems button does nothing, so the panel cannot be closed halfway through opening.
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        shop_Gui.SetCanvas(true);
        // The animation overlay is active at zero alpha for the length of the fade and is switched
        // off once the fade ends.
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        ScaleUpAnimation(shop_Gui.shopPanel, lerpDuration);

        // t grows by deltaTime / 0.25 each frame, so the crossfade lasts about a quarter second.
        // Mathf.Lerp clamps t, so the final frame sets exact 0 and 1 alphas even when t passes 1.
        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            main_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            shop_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);
            consumables_Gui.goldGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Shop_Gui);
    }

    // CloseShop_CR()
    IEnumerator CloseShop_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            shop_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            consumables_Gui.goldGroup.alpha = Mathf.Lerp(1f, 0f, t);

            yield return null;
        }

        t = 0f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            main_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);
            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    // Set Machine Shop

    public void SetUpMachinesShop()
    {
        // Clones the template row once per machine into a single-column list. The row spacing is
        // the vertical gap between the template rows Row1 and Row2.
        int amount = game_Manager.MachinesValues.Length;
        Vector2 originalPanelSize = shop_Gui.machinePanel_Row1.rect.size;
        // The row spacing, taken as the absolute vertical distance between the two template rows.
        float separation = Mathf.Abs(shop_Gui.machinePanel_Row2.localPosition.y - shop_Gui.machinePanel_Row1.localPosition.y);
        float x = shop_Gui.machinePanel_Row1.localPosition.x;
        float y = shop_Gui.machinePanel_Row1.localPosition.y;
        Vector2 original_Content_Size = shop_Gui.machinesContent.rect.size;
        float needSize = 0f;
        int rows = 0;
        int columns = 1;

        // Content height is |y| plus half a row, plus 20 padding, plus one separation per extra
        // row. With one column, amount % columns is always 0, so rows becomes amount - 1. For 20
        // machines the height is |y| + h/2 + 20 + 19 × separation.
        needSize = Mathf.Abs(y) + shop_Gui.machinePanel_Row1.rect.size.y / 2 + 20;
        rows = amount / columns;
        if ((amount % columns) == 0)
        {
            rows -= 1;
        }
        for (int i = 0; i < rows; i++)
        {
            needSize += separation;
        }

        shop_Gui.machinesContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, original_Content_Size.x);
        shop_Gui.machinesContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, needSize);

        int left = 0;
        float tempX = 0f;
        float tempY = y;

        // left counts the rows placed in the current line. With one column it reaches 1 after
        // every row, so each new row moves down one separation and row i sits at y - i ×
        // separation.
        for (int i = 0; i < amount; i++)
        {
            if ((i % columns) == 0)
            {
                tempX = x;
            }
            if (left == columns)
            {
                tempY -= separation;
                left = 0;
            }
            // The template's children must keep a fixed order. Child 0 is the buy button (its
            // child 0 is the cost text and its child 1 is the discount image), then the machine
            // image, truck image, name, production and id. Reordering the prefab breaks these
            // bindings.
            GameObject GO = Instantiate(shop_Gui.machinePanel_Row1.gameObject);
            GO.name = "Machine " + (i + 1) + " Button ";
            // The world position is kept on reparenting, but the scale is reset to 1 and
            // localPosition is overwritten just after, so only the computed layout decides where
            // the row ends up.
            GO.transform.SetParent(shop_Gui.machinesContent.transform, true);
            GO.transform.localScale = new Vector3(1f, 1f, 1f);
            GO.SetActive(true);
            RectTransform tempRect = GO.GetComponent<RectTransform>();
            tempRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, originalPanelSize.x);
            tempRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, originalPanelSize.y);
            tempRect.localPosition = new Vector3(tempX, tempY, 0);
            // Stores the row's components on the machine's value object, so the rest of the game
            // updates the shop through MachinesValues[i] rather than through the row.
            game_Manager.MachinesValues[i].panel_Group = tempRect.GetComponent<CanvasGroup>();
            game_Manager.MachinesValues[i].buyButton_Group = tempRect.GetChild(0).GetComponent<CanvasGroup>();
            game_Manager.MachinesValues[i].panel_Img = tempRect.GetComponent<Image>();
            game_Manager.MachinesValues[i].buy_Btn = tempRect.GetChild(0).GetComponent<Button>();
            game_Manager.MachinesValues[i].machine_Img = tempRect.GetChild(1).GetComponent<Image>();
            game_Manager.MachinesValues[i].truck_Img = tempRect.GetChild(2).GetComponent<Image>();
            game_Manager.MachinesValues[i].name_Txt = tempRect.GetChild(3).GetComponent<Text>();
            game_Manager.MachinesValues[i].production_Txt = tempRect.GetChild(4).GetComponent<Text>();
            game_Manager.MachinesValues[i].id_Txt = tempRect.GetChild(5).GetComponent<Text>();
            game_Manager.MachinesValues[i].buyCost_Txt = tempRect.GetChild(0).GetChild(0).GetComponent<Text>();
            game_Manager.MachinesValues[i].discount_Img = tempRect.GetChild(0).GetChild(1).GetComponent<Image>();
            // Called only after every component reference is set, so InitializeValues can fill the
            // new row.
            game_Manager.MachinesValues[i].InitializeValues();

            left++;
        }
    }

    /// <summary>
    /// Default shop state: the machines tab is visible and highlighted and the other tab is dimmed.
    /// </summary>
    public void InitShopPanels()
    {
        shop_Gui.machinesPanel.SetActive(true);
        shop_Gui.otherPanel.SetActive(false);
        shop_Gui.machines_Btn.image.sprite = shop_Gui.buttonOn;
        shop_Gui.other_Btn.image.sprite = shop_Gui.buttonOff;
    }

    /// <summary>
    /// Switching tabs does nothing when the requested tab is already active, which avoids resetting
    /// the sprites.
    /// </summary>
    public void OpenMachinesPanel()
    {
        if (!shop_Gui.machinesPanel.activeSelf)
        {
            shop_Gui.machinesPanel.SetActive(true);
            shop_Gui.otherPanel.SetActive(false);
            shop_Gui.machines_Btn.image.sprite = shop_Gui.buttonOn;
            shop_Gui.other_Btn.image.sprite = shop_Gui.buttonOff;
        }
    }

    public void OpenOtherPanel()
    {
        if (!shop_Gui.otherPanel.activeSelf)
        {
            shop_Gui.machinesPanel.SetActive(false);
            shop_Gui.otherPanel.SetActive(true);
            shop_Gui.machines_Btn.image.sprite = shop_Gui.buttonOff;
            shop_Gui.other_Btn.image.sprite = shop_Gui.buttonOn;
        }
    }

    #endregion

    #region TimeWarp

    /// <summary>
    /// Clears the glow and forces the reward texts to recompute from current production before the
    /// panel fades in.
    /// </summary>
    void OpenTimeWarp()
    {
        main_Gui.timeWrap_Glow.SetActive(false);
        SetTimeWarpsRewardTexts(true);
        StopCoroutine("OpenTimeWarp_CR");
        StartCoroutine("OpenTimeWarp_CR");
    }

    /// <summary>
    /// Closes without a fade and returns the state to Main_Gui.
    /// </summary>
    void CloseTimeWarp()
    {
        game_Gui.thisCanvasGroup.alpha = 1f;
        timeWarp_Gui.thisCanvasGroup.alpha = 0f;
        consumables_Gui.goldGroup.alpha = 0f;

        timeWarp_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    // OpenTimeWarp_CR()
    IEnumerator OpenTimeWarp_CR()
    {
        // Same Between-then-final-state pattern as the shop, applied to the time warp panel.
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        timeWarp_Gui.thisPanel.SetActive(true);
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        ScaleUpAnimation(timeWarp_Gui.warpPanel, lerpDuration);

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            timeWarp_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);
            consumables_Gui.goldGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.TimeWarp_Gui);
    }

    // CloseTimeWarp_CR()
    IEnumerator CloseTimeWarp_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            timeWarp_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);

            yield return null;
        }

        t = 0f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    /// <summary>
    /// Called from outside with forceSet false, it recomputes only while the panel is visible. An
    /// open panel always refreshes, whatever the argument.
    /// </summary>
    public void SetTimeWarpsRewardTexts(bool forceSet)
    {
        if (timeWarp_Gui.thisPanel.activeInHierarchy)
        {
            forceSet = true;
        }

        if (forceSet)
        {
            // One hour in seconds, so the three rewards cover 14400, 86400 and 172800 seconds of
            // offline production.
            double time = 3600;
            timeWarp_Gui.reward4Hours_Txt.text = CalculationUtility.FormatNumber(game_Manager.CalculateOfflineProduction(4 * time));
            timeWarp_Gui.reward1Day_Txt.text = CalculationUtility.FormatNumber(game_Manager.CalculateOfflineProduction(24 * time));
            timeWarp_Gui.reward2Days_Txt.text = CalculationUtility.FormatNumber(game_Manager.CalculateOfflineProduction(48 * time));
        }
    }

    /// <summary>
    /// Looks up the gem price and the gold reward for the chosen warp, then charges or redirects to
    /// the store.
    /// </summary>
    private void ClaimTimeWarp(TimeWarp tempTime)
    {
        int cost = 0;
        double gold = 0f;
        double time = 3600;

        if (tempTime == TimeWarp.time4Hours)
        {
            cost = timeWarp_Gui.price4Hours;
            gold = game_Manager.CalculateOfflineProduction(4 * time);
        }
        else if (tempTime == TimeWarp.time1Day)
        {
            cost = timeWarp_Gui.price1Day;
            gold = game_Manager.CalculateOfflineProduction(24 * time);
        }
        else if (tempTime == TimeWarp.time2Day)
        {
            cost = timeWarp_Gui.price2Days;
            gold = game_Manager.CalculateOfflineProduction(48 * time);
        }

        // On success the gold is added, the gems are deducted, the reward popup is shown, and the
        // new gold total is saved and flushed.
        if (game_Manager.gems >= cost)
        {
            game_Manager.AddGold(gold);
            game_Manager.AddGems(-cost);
            OpenRewardGui(RewardGuiType.Gold, "+ " + CalculationUtility.FormatNumber(gold));
            PlayerPrefs_Saves.SaveGold(game_Manager.gold);
            PlayerPrefs.Save();
        }
        else
        {
            // When the player is short of gems, the store opens over the time warp panel, which
            // CloseInApp later restores.
            OpenInAppInstant();
        }
    }
    #endregion

    #region Boost

    /// <summary>
    /// Refreshes the boost values before the fade and asks for ads to be cached.
    /// </summary>
    void OpenBoost()
    {
        main_Gui.boost_Glow.SetActive(false);
        boost_Gui.RefreshValues(true);
        StopCoroutine("OpenBoost_CR");
        StartCoroutine("OpenBoost_CR");
        CacheAds();
    }

    /// <summary>
    /// Closes without animation and resets the gold group and main alpha.
    /// </summary>
    void CloseBoost()
    {
        game_Gui.thisCanvasGroup.alpha = 1f;
        boost_Gui.thisCanvasGroup.alpha = 0f;
        consumables_Gui.goldGroup.alpha = 0f;

        boost_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    // OpenBoost_CR()
    IEnumerator OpenBoost_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        boost_Gui.thisPanel.SetActive(true);
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        ScaleUpAnimation(boost_Gui.boostPanel, lerpDuration);

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            boost_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);
            consumables_Gui.goldGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Boost_Gui);
    }
    #endregion

    #region Quests

    /// <summary>
    /// Refreshes the quest rows before the panel fades in.
    /// </summary>
    void OpenQuests()
    {
        main_Gui.quests_Glow.SetActive(false);
        quests_Gui.RefreshQuestsValuesComponents();
        StopCoroutine("OpenQuests_CR");
        StartCoroutine("OpenQuests_CR");
    }

    void CloseQuests()
    {
        game_Gui.thisCanvasGroup.alpha = 1f;
        quests_Gui.thisCanvasGroup.alpha = 0f;
        consumables_Gui.goldGroup.alpha = 0f;

        quests_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    // OpenQuests_CR()
    IEnumerator OpenQuests_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        quests_Gui.thisPanel.SetActive(true);
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        ScaleUpAnimation(quests_Gui.questsPanel, lerpDuration);

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            quests_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);
            consumables_Gui.goldGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Quests_Gui);
    }
    #endregion

    #region OfflineEarnings

    /// <summary>
    /// Shows offline earnings only after at least 300 seconds away and once the tutorial progress
    /// has reached 5. For example, quitting 240 s ago skips the panel. The amount comes from
    /// CalculateOfflineEarnings, and the elapsed seconds here serve only as the gate.
    /// </summary>
    void OpenOfflineEarnings()
    {
        double seconds = (DateTime.Now - PlayerPrefs_Saves.LoadQuitTime()).TotalSeconds;

        bool canOpenPanel = PlayerPrefs_Settings.LoadTutorialProgress() >= 5;
        // Both conditions must hold. When either fails the panel stays closed and earnings keeps
        // its previous value.
        if (seconds >= 300 && canOpenPanel)  // more than 5 minutes
        {
            // Stored in the earnings field, because the doubling paths and CloseOfflineEarnings
            // read it later.
            earnings = game_Manager.CalculateOfflineEarnings();
            offlineEarnings_Gui.earnings_Txt.text = CalculationUtility.FormatNumber(earnings);
            StopCoroutine("OpenOfflineEarnings_CR");
            StartCoroutine("OpenOfflineEarnings_CR");
        }

        CacheAds();
    }

    /// <summary>
    /// Every way out of this panel credits earnings once through AddGold: the background, the back
    /// button, the back key and both doubling paths.
    /// </summary>
    void CloseOfflineEarnings()
    {
        game_Gui.thisCanvasGroup.alpha = 1f;
        offlineEarnings_Gui.thisCanvasGroup.alpha = 0f;
        consumables_Gui.goldGroup.alpha = 0f;

        offlineEarnings_Gui.thisPanel.SetActive(false);
        // Credits the gold here rather than when the panel opens, so a doubling applied before the
        // close is included.
        game_Manager.AddGold(earnings);
        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    // OpenOfflineEarnings_CR()
    IEnumerator OpenOfflineEarnings_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        offlineEarnings_Gui.thisPanel.SetActive(true);
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        ScaleUpAnimation(offlineEarnings_Gui.offlineEarningsPanel, lerpDuration);

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            offlineEarnings_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);
            consumables_Gui.goldGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.OfflineEarnings_Gui);
    }

    /// <summary>
    /// The ad path only records which reward to give and requests a video. If no video is
    /// available, nothing happens and the panel stays open.
    /// </summary>
    public void CheckCanAddExtraOfflineEarnings(BoostButtonPressed tempBtn)
    {
        if (tempBtn == BoostButtonPressed.WatchAds_Btn)
        {
            // Must be set before the video is shown, because RewardedCompleted reads it to choose
            // the reward.
            Last_AdButton = LastPressed_AdButton.OfflineEarnings2X;
            RewardedVideoAdLogic();
        }
        else if (tempBtn == BoostButtonPressed.Gems_Btn)
        {
            int gemsNeeded = offlineEarnings_Gui.priceGems;

            if (game_Manager.gems >= gemsNeeded)
            {
                game_Manager.AddGems(-gemsNeeded);
                // Doubling then closing credits twice the amount. For example, 1000 earnings for
                // priceGems gems credits 2000 gold.
                earnings *= 2;
                CloseOfflineEarnings();
            }
            else
            {
                OpenInAppInstant();
            }
        }
    }
    #endregion

    #region Spin

    /// <summary>
    /// Opens the spin panel without refreshing values first and asks for ads to be cached.
    /// </summary>
    void OpenSpin()
    {
        main_Gui.spin_Glow.SetActive(false);
        StopCoroutine("OpenSpin_CR");
        StartCoroutine("OpenSpin_CR");
        CacheAds();
    }

    void CloseSpin()
    {
        game_Gui.thisCanvasGroup.alpha = 1f;
        spin_Gui.thisCanvasGroup.alpha = 0f;
        consumables_Gui.goldGroup.alpha = 0f;

        spin_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    // OpenSpin_CR()
    IEnumerator OpenSpin_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        spin_Gui.thisPanel.SetActive(true);
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        ScaleUpAnimation(spin_Gui.spinPanel, lerpDuration);

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            spin_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);
            consumables_Gui.goldGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Spin_Gui);
    }

    /// <summary>
    /// RotateSpiner is called with true from the ad completion in RewardedCompleted and with false
    /// from the gem path here.
    /// </summary>
    public void CheckCanSpin(BoostButtonPressed tempBtn)
    {
        if (tempBtn == BoostButtonPressed.WatchAds_Btn)
        {
            Last_AdButton = LastPressed_AdButton.Spin;
            RewardedVideoAdLogic();
        }
        else if (tempBtn == BoostButtonPressed.Gems_Btn)
        {
            if (game_Manager.gems >= spin_Gui.costGems)
            {
                game_Manager.AddGems(-spin_Gui.costGems);
                // The gems are deducted before the spin starts.
                spinerManager.RotateSpiner(false);
            }
            else
            {
                OpenInAppInstant();
            }
        }
    }
    #endregion

    #region Extra Gift

    /// <summary>
    /// Public so that the gift manager's trigger can open it. The reward values for giftType are
    /// set before the fade starts.
    /// </summary>
    public void OpenExtraGift(ExtraGift giftType)
    {
        extraGift_Gui.SetRewardValues(giftType);
        StopCoroutine("OpenExtraGift_CR");
        StartCoroutine("OpenExtraGift_CR");
        CacheAds();
    }

    /// <summary>
    /// Closing always reschedules the next gift through NextRandomTime and CallNextDelay, whether
    /// or not the gift was claimed.
    /// </summary>
    void CloseExtraGift()
    {
        game_Gui.thisCanvasGroup.alpha = 1f;
        extraGift_Gui.thisCanvasGroup.alpha = 0f;
        consumables_Gui.goldGroup.alpha = 0f;

        extraGift_Gui.thisPanel.SetActive(false);

        // The gift manager picks the next random time and then starts waiting for it.
        extraGiftManager.NextRandomTime();
        extraGiftManager.CallNextDelay();


        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    // OpenExtraGift_CR()
    IEnumerator OpenExtraGift_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        extraGift_Gui.thisPanel.SetActive(true);
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        ScaleUpAnimation(extraGift_Gui.extraGiftPanel, lerpDuration);

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            extraGift_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);
            consumables_Gui.goldGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.ExtraGift);
    }

    /// <summary>
    /// The gem path hands out the same rewards as the ExtraGift branch of RewardedCompleted. The ad
    /// path hands out nothing here and waits for the ad event.
    /// </summary>
    public void CheckCanAddExtraGift(BoostButtonPressed tempBtn)
    {
        if (tempBtn == BoostButtonPressed.WatchAds_Btn)
        {
            Last_AdButton = LastPressed_AdButton.ExtraGift;
            RewardedVideoAdLogic();
        }
        else if (tempBtn == BoostButtonPressed.Gems_Btn)
        {
            if (game_Manager.gems >= extraGift_Gui.costGems)
            {
                game_Manager.AddGems(-extraGift_Gui.costGems);

                if (extraGiftManager.giftType == ExtraGift.EarningsBoost)
                {
                    // An earnings-boost gift gives 60 seconds of 5x earnings. A premium-box gift gives 4
                    // golden boxes, the same as the ad path.
                    OpenRewardGui(RewardGuiType.Earnings_Boost, "+60 sec");
                    game_Manager.SetEarningsBoost5X(60);
                }
                else if (extraGiftManager.giftType == ExtraGift.PremiumBox)
                {
                    OpenRewardGui(RewardGuiType.Golden_Box, "4");
                    gridController.GivePresentGoldenGift(4);
                }

                // Marks the gift as given before the close, which then reschedules the next one.
                extraGiftManager.GiftGiven();
                CloseExtraGift();
            }
            else
            {
                OpenInAppInstant();
            }
        }
    }
    #endregion

    #region InApp

    // Open InApp
    public void OpenInApp()
    {
        // Animated store opening, used from the main screen.
        StopCoroutine("OpenInApp_CR");
        StartCoroutine("OpenInApp_CR");
    }

    // Open InApp Instant
    public void OpenInAppInstant()
    {
        // Hides the first open panel found, by alpha only and while keeping it active. CloseInApp
        // can then find the same panel by the same checks and bring it back. If nothing is open,
        // the game view is left as is.
        inApp_Gui.thisPanel.SetActive(true);

        // The shop is detected by its canvas and the rest by activeInHierarchy. The order of these
        // checks must match CloseInApp.
        if (shop_Gui.thisCanvas.enabled)
        {
            shop_Gui.thisCanvasGroup.alpha = 0f;
        }
        else if (timeWarp_Gui.thisPanel.activeInHierarchy)
        {
            timeWarp_Gui.thisCanvasGroup.alpha = 0f;
        }
        else if (boost_Gui.thisPanel.activeInHierarchy)
        {
            boost_Gui.thisCanvasGroup.alpha = 0f;
        }
        else if (quests_Gui.thisPanel.activeInHierarchy)
        {
            quests_Gui.thisCanvasGroup.alpha = 0f;
        }
        else if (offlineEarnings_Gui.thisPanel.activeInHierarchy)
        {
            offlineEarnings_Gui.thisCanvasGroup.alpha = 0f;
        }
        else if (spin_Gui.thisPanel.activeInHierarchy)
        {
            spin_Gui.thisCanvasGroup.alpha = 0f;
        }
        else if (extraGift_Gui.thisPanel.activeInHierarchy)
        {
            extraGift_Gui.thisCanvasGroup.alpha = 0f;
        }

        // The state is set straight to InApp_Gui because no fade runs here.
        SetWhichGuiIsOpen(WhichGuiIsOpen.InApp_Gui);
    }

    /// <summary>
    /// Restores the first panel found, in the same order as OpenInAppInstant, and puts back that
    /// panel's state so the back key keeps working on it.
    /// </summary>
    public void CloseInApp()
    {
        inApp_Gui.thisPanel.SetActive(false);

        if (shop_Gui.thisCanvas.enabled)
        {
            shop_Gui.thisCanvasGroup.alpha = 1f;
            SetWhichGuiIsOpen(WhichGuiIsOpen.Shop_Gui);
        }
        else if (timeWarp_Gui.thisPanel.activeInHierarchy)
        {
            timeWarp_Gui.thisCanvasGroup.alpha = 1f;
            SetWhichGuiIsOpen(WhichGuiIsOpen.TimeWarp_Gui);
        }
        else if (boost_Gui.thisPanel.activeInHierarchy)
        {
            boost_Gui.thisCanvasGroup.alpha = 1f;
            SetWhichGuiIsOpen(WhichGuiIsOpen.Boost_Gui);
        }
        else if (quests_Gui.thisPanel.activeInHierarchy)
        {
            quests_Gui.thisCanvasGroup.alpha = 1f;
            SetWhichGuiIsOpen(WhichGuiIsOpen.Quests_Gui);
        }
        else if (offlineEarnings_Gui.thisPanel.activeInHierarchy)
        {
            offlineEarnings_Gui.thisCanvasGroup.alpha = 1f;
            SetWhichGuiIsOpen(WhichGuiIsOpen.OfflineEarnings_Gui);
        }
        else if (spin_Gui.thisPanel.activeInHierarchy)
        {
            spin_Gui.thisCanvasGroup.alpha = 1f;
            SetWhichGuiIsOpen(WhichGuiIsOpen.Spin_Gui);
        }
        else if (extraGift_Gui.thisPanel.activeInHierarchy)
        {
            extraGift_Gui.thisCanvasGroup.alpha = 1f;
            SetWhichGuiIsOpen(WhichGuiIsOpen.ExtraGift);
        }
        else
        {
            // No underlying panel means the store was opened from the main screen, so the game
            // view is restored and the gold group hidden.
            game_Gui.thisCanvasGroup.alpha = 1f;
            consumables_Gui.goldGroup.alpha = 0f;
            SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
        }
    }

    // OpenInApp_CR()
    IEnumerator OpenInApp_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        inApp_Gui.thisPanel.SetActive(true);
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        ScaleUpAnimation(inApp_Gui.inAppPanel, lerpDuration);

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            inApp_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);
            consumables_Gui.goldGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.InApp_Gui);
    }

    /// <summary>
    /// The restore button is shown only on the iOS store.
    /// </summary>
    private void InitInAppProducts()
    {
        if (packagesManager.whichStore == App_Stores.IOS)
        {
            inApp_Gui.iapRestore_Btn.gameObject.SetActive(true);
        }

        // Gem packs 40 through 7600 bind in order to buttons 1 through 6, matching the purchase
        // listeners wired in CanvasInitialize.
        InAppProducts.Gempack_40.Init(inApp_Gui.buyGemPack1_Btn.transform);
        InAppProducts.Gempack_220.Init(inApp_Gui.buyGemPack2_Btn.transform);
        InAppProducts.Gempack_500.Init(inApp_Gui.buyGemPack3_Btn.transform);
        InAppProducts.Gempack_1120.Init(inApp_Gui.buyGemPack4_Btn.transform);
        InAppProducts.Gempack_3200.Init(inApp_Gui.buyGemPack5_Btn.transform);
        InAppProducts.Gempack_7600.Init(inApp_Gui.buyGemPack6_Btn.transform);
    }

    /// <summary>
    /// Writes a product's store price and title into the text fields of its info object.
    /// </summary>
    public void SetupInAppProduct(InAppProduct_Info inApp_Info, string price, string title)
    {
        inApp_Info.price_Text.text = price;
        inApp_Info.title_Text.text = title;
    }
#endregion

    #region Consumables

    // SetConsumablesGoldText()
    public void SetConsumablesGoldText(double tempGold)
    {
        consumables_Gui.gold_Txt.text = CalculationUtility.FormatNumber(tempGold);
    }

    /// <summary>
    /// Gems are shown as a raw number, while gold goes through FormatNumber.
    /// </summary>
    public void SetConsumablesGemsText(double tempGems)
    {
        consumables_Gui.gems_Txt.text = tempGems + string.Empty;
    }

    /// <summary>
    /// Only called by name through Invoke from the social-link methods, which is why it has no
    /// direct caller here.
    /// </summary>
    void SetConsumablesTexts()
    {
        SetConsumablesGoldText(game_Manager.gold);
        SetConsumablesGemsText(game_Manager.gems);
    }
    #endregion

    #region Career

    /// <summary>
    /// Recomputes production and lifetime gold before the panel fades in, so the stats are current
    /// each time it opens.
    /// </summary>
    void OpenCareer()
    {
        SetCareerProductionText();
        SetCareerTotalGoldText();
        StopCoroutine("OpenCareer_CR");
        StartCoroutine("OpenCareer_CR");
    }

    /// <summary>
    /// Closes without animation. The settings and profile tab choice is kept for the next opening.
    /// </summary>
    void CloseCareer()
    {
        game_Gui.thisCanvasGroup.alpha = 1f;
        career_Gui.thisCanvasGroup.alpha = 0f;

        career_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    // OpenCareer_CR()
    IEnumerator OpenCareer_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        career_Gui.thisPanel.SetActive(true);
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        ScaleUpAnimation(career_Gui.careerPanel, lerpDuration);

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            career_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Career_Gui);
    }

    // CloseCareer_CR()
    IEnumerator CloseCareer_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        career_Gui.thisPanel.SetActive(true);
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);
            career_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);

            yield return null;
        }

        career_Gui.thisPanel.SetActive(false);
        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    /// <summary>
    /// Default career state: the profile tab is visible and highlighted and settings is dimmed.
    /// </summary>
    public void InitCareerPanels()
    {
        career_Gui.profilePanel.SetActive(true);
        career_Gui.settingsPanel.SetActive(false);
        career_Gui.profile_Btn.image.sprite = career_Gui.profileOn;
        career_Gui.settings_Btn.image.sprite = career_Gui.settingsOff;
    }

    public void OpenProfilePanel()
    {
        if (!career_Gui.profilePanel.activeSelf)
        {
            career_Gui.profilePanel.SetActive(true);
            career_Gui.settingsPanel.SetActive(false);
            career_Gui.profile_Btn.image.sprite = career_Gui.profileOn;
            career_Gui.settings_Btn.image.sprite = career_Gui.settingsOff;
        }
    }

    public void OpenSettingsPanel()
    {
        if (!career_Gui.settingsPanel.activeSelf)
        {
            career_Gui.profilePanel.SetActive(false);
            career_Gui.settingsPanel.SetActive(true);
            career_Gui.profile_Btn.image.sprite = career_Gui.profileOff;
            career_Gui.settings_Btn.image.sprite = career_Gui.settingsOn;
        }
    }

    /// <summary>
    /// Sets the ChangeName_Gui state so the back key closes only this sub-panel and returns to the
    /// career state.
    /// </summary>
    public void OpenChaneNamePanel()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.ChangeName_Gui);
        career_Gui.changeNamePanel.SetActive(true);
    }

    /// <summary>
    /// Returns the state to Career_Gui, since the career panel is still open underneath.
    /// </summary>
    public void CloseChaneNamePanel()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Career_Gui);
        career_Gui.changeNamePanel.SetActive(false);
    }

    /// <summary>
    /// Mirrors the saved sound and music settings onto the toggles and their sprites.
    /// </summary>
    private void InitToggles()
    {
        bool sound = PlayerPrefs_Settings.LoadSoundSetUp();
        if (sound)
        {
            career_Gui.sound_Toggle.isOn = true;
            career_Gui.sound_Toggle.GetComponent<Image>().sprite = career_Gui.toggleOn;
        }
        else
        {
            career_Gui.sound_Toggle.isOn = false;
            career_Gui.sound_Toggle.GetComponent<Image>().sprite = career_Gui.toggleOff;
        }

        bool music = PlayerPrefs_Settings.LoadMusicSetUp();
        if (music)
        {
            career_Gui.music_Toggle.isOn = true;
            career_Gui.music_Toggle.GetComponent<Image>().sprite = career_Gui.toggleOn;
        }
        else
        {
            career_Gui.music_Toggle.isOn = false;
            career_Gui.music_Toggle.GetComponent<Image>().sprite = career_Gui.toggleOff;
        }
    }

    /// <summary>
    /// Sound mutes through the audio listener's volume, either 0 or 1, and the choice is saved.
    /// </summary>
    private void HandleSound(bool status)
    {
        if (status)
        {
            audio_Manager.SetAudioListernerVolume(1f);
            career_Gui.sound_Toggle.GetComponent<Image>().sprite = career_Gui.toggleOn;
            PlayerPrefs_Settings.SaveSoundSetUp(true);
        }
        else
        {
            audio_Manager.SetAudioListernerVolume(0f);
            career_Gui.sound_Toggle.GetComponent<Image>().sprite = career_Gui.toggleOff;
            PlayerPrefs_Settings.SaveSoundSetUp(false);
        }
    }

    /// <summary>
    /// Turning music back on restores audio_Manager.backgroundMusicVolume rather than full volume,
    /// and turning it off sets 0.
    /// </summary>
    private void HandleMusic(bool status)
    {
        if (status)
        {
            audio_Manager.SetBackGroundMusicVolume(audio_Manager.backgroundMusicVolume);
            career_Gui.music_Toggle.GetComponent<Image>().sprite = career_Gui.toggleOn;
            PlayerPrefs_Settings.SaveMusicSetUp(true);
        }
        else
        {
            audio_Manager.SetBackGroundMusicVolume(0f);
            career_Gui.music_Toggle.GetComponent<Image>().sprite = career_Gui.toggleOff;
            PlayerPrefs_Settings.SaveMusicSetUp(false);
        }
    }

    /// <summary>
    /// Current gold production per second.
    /// </summary>
    public void SetCareerProductionText()
    {
        double goldProduction = game_Manager.goldProduction;
        career_Gui.production_Txt.text = CalculationUtility.FormatNumber(goldProduction) + "/sec";
    }

    public void SetCareerTotalGoldText()
    {
        // Lifetime gold is the saved total plus the gold currently held.
        double totalGold = PlayerPrefs_Saves.LoadTotalGold() + game_Manager.gold;
        career_Gui.totalGold_Txt.text = CalculationUtility.FormatNumber(totalGold);
    }

    /// <summary>
    /// Saves the typed name and flushes it at once.
    /// </summary>
    public void ConfirmName()
    {
        PlayerPrefs_Settings.SavePlayerName(career_Gui.enterName_ITxt.text);
        PlayerPrefs.Save();
        // Reloads the name from storage, so every label shows exactly what was saved.
        SetNameText(PlayerPrefs_Settings.LoadPlayerName());
        CloseChaneNamePanel();
    }
    #endregion

    #region Leaderboard

    /// <summary>
    /// Recomputes the rankings and the player row before the panel fades in.
    /// </summary>
    public void OpenLeaderboard()
    {
        main_Gui.leaderboard_Glow.SetActive(false);
        SetUpLeaderboard();
        SetLeaderBoardPlayer();
        StopCoroutine("OpenLeaderboard_CR");
        StartCoroutine("OpenLeaderboard_CR");
    }

    /// <summary>
    /// Closes without animation and turns the leaderboard canvas off.
    /// </summary>
    void CloseLeaderboard()
    {
        game_Gui.thisCanvasGroup.alpha = 1f;
        leaderboard_Gui.thisCanvasGroup.alpha = 0f;
        leaderboard_Gui.SetCanvas(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    // OpenLeaderboard_CR()
    IEnumerator OpenLeaderboard_CR()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        leaderboard_Gui.SetCanvas(true);
        animation_Gui.thisPanel.SetActive(true);
        animation_Gui.thisCanvasGroup.alpha = 0f;

        float t = 0f;
        float lerpDuration = 0.25f;

        ScaleUpAnimation(leaderboard_Gui.leaderboardPanel, lerpDuration);

        while (t < 1.0f)
        {
            t += Time.deltaTime / lerpDuration;

            game_Gui.thisCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t);
            leaderboard_Gui.thisCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t);

            yield return null;
        }

        animation_Gui.thisPanel.SetActive(false);

        SetWhichGuiIsOpen(WhichGuiIsOpen.Leaderboard_Gui);
    }


    /// <summary>
    /// Same single-column layout as the machine shop, using 100 rows. rows becomes 99, so the
    /// height is |y| + h/2 + 20 + 99 × separation.
    /// </summary>
    public void InitializeLeaderboard()
    {
        int amount = LeaderboardPanelsValues.Length;
        Vector2 originalPanelSize = leaderboard_Gui.leaderboard_Row1.rect.size;
        float separation = Mathf.Abs(leaderboard_Gui.leaderboard_Row2.localPosition.y - leaderboard_Gui.leaderboard_Row1.localPosition.y);
        float x = leaderboard_Gui.leaderboard_Row1.localPosition.x;
        float y = leaderboard_Gui.leaderboard_Row1.localPosition.y;
        Vector2 original_Content_Size = leaderboard_Gui.leaderboardContent.rect.size;
        float needSize = 0f;
        int rows = 0;
        int columns = 1;

        // Content height: the template's top offset plus half a row and 20 padding, then one
        // separation per row after the first.
        needSize = Mathf.Abs(y) + leaderboard_Gui.leaderboard_Row1.rect.size.y / 2 + 20;
        rows = amount / columns;
        if ((amount % columns) == 0)
        {
            rows -= 1;
        }
        for (int i = 0; i < rows; i++)
        {
            needSize += separation;
        }

        leaderboard_Gui.leaderboardContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, original_Content_Size.x);
        leaderboard_Gui.leaderboardContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, needSize);

        int left = 0;
        float tempX = 0f;
        float tempY = y;

        for (int i = 0; i < amount; i++)
        {
            if ((i % columns) == 0)
            {
                tempX = x;
            }
            if (left == columns)
            {
                tempY -= separation;
                left = 0;
            }
            // The row template's children must stay in order: 0 is the player image, 1 the rank, 2
            // the name and 3 the gold.
            GameObject GO = Instantiate(leaderboard_Gui.leaderboard_Row1.gameObject);
            GO.name = "Machine " + (i + 1) + " Button ";
            GO.transform.SetParent(leaderboard_Gui.leaderboardContent.transform, true);
            GO.transform.localScale = new Vector3(1f, 1f, 1f);
            GO.SetActive(true);
            RectTransform tempRect = GO.GetComponent<RectTransform>();
            tempRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, originalPanelSize.x);
            tempRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, originalPanelSize.y);
            tempRect.localPosition = new Vector3(tempX, tempY, 0);
            // A new value object for each slot, holding the row's components so the update methods
            // can reach them.
            LeaderboardPanelsValues[i] = new LeaderboardPanelValues();
            LeaderboardPanelsValues[i].panel_Rect = tempRect;
            LeaderboardPanelsValues[i].panel_Img = tempRect.GetComponent<Image>();
            LeaderboardPanelsValues[i].player_Img = tempRect.GetChild(0).GetComponent<Image>();
            LeaderboardPanelsValues[i].number_Txt = tempRect.GetChild(1).GetComponent<Text>();
            LeaderboardPanelsValues[i].name_Txt = tempRect.GetChild(2).GetComponent<Text>();
            LeaderboardPanelsValues[i].gold_Txt = tempRect.GetChild(3).GetComponent<Text>();

            left++;
        }
    }

    /// <summary>
    /// Recalculates the player's position and then fills rows from the populator's list.
    /// </summary>
    public void SetUpLeaderboard()
    {
        leaberboardPopulator.CalculateMyPos();
        CustomLeaderboard[] lis = leaberboardPopulator.GetLeaderboard();
        int tempLenght = lis.Length;
        for (int i = 0; i < tempLenght; i++)
        {
            // The first three places get the gold, silver and bronze backgrounds and the rest get
            // the plain one. The rank shown is 1-based.
            if (i == 0)
            {
                LeaderboardPanelsValues[i].panel_Img.sprite = leaderboard_Gui.leaderboardGold;
            }
            else if (i == 1)
            {
                LeaderboardPanelsValues[i].panel_Img.sprite = leaderboard_Gui.leaderboardSilver;
            }
            else if (i == 2)
            {
                LeaderboardPanelsValues[i].panel_Img.sprite = leaderboard_Gui.leaderboardBronze;
            }
            else
            {
                LeaderboardPanelsValues[i].panel_Img.sprite = leaderboard_Gui.leaderboardOther;
            }
            // The rank column is the 1-based position: 1 for index 0.
            LeaderboardPanelsValues[i].number_Txt.text = (i + 1) + string.Empty;
            LeaderboardPanelsValues[i].name_Txt.text = lis[i].name;
            LeaderboardPanelsValues[i].gold_Txt.text = CalculationUtility.FormatNumber(lis[i].score);
        }        
    }

    /// <summary>
    /// The position from the populator is 0-based, so every display adds 1.
    /// </summary>
    public void SetLeaderBoardPlayer()
    {
        leaberboardPopulator.CalculateMyPos();
        CustomLeaderboard tempLeaderboard = leaberboardPopulator.GetMyLeaderboard();
        int tempPos = leaberboardPopulator.GetMyPos();
        string tempPosString = string.Empty;
        // Anything past 999 is shown as "999+" in the info text and on the main button. For
        // example, position 1204 becomes "999+".
        if (tempPos + 1 > 999)
        {
            tempPosString = "999+";
        }
        else
        {
            tempPosString = (tempPos + 1) + string.Empty;
        }
            
        Image tempPlayer_Img = leaderboard_Gui.leaderboard_Player.GetChild(0).GetComponent<Image>();
        Text tempNumber_Txt = leaderboard_Gui.leaderboard_Player.GetChild(1).GetComponent<Text>();
        // The player row's own number uses FormatNumber on the full rank, not the capped text.
        tempNumber_Txt.text = CalculationUtility.FormatNumber(tempPos + 1);
        Text tempName_Txt = leaderboard_Gui.leaderboard_Player.GetChild(2).GetComponent<Text>();
        tempName_Txt.text = tempLeaderboard.name;
        Text tempGold_Txt = leaderboard_Gui.leaderboard_Player.GetChild(3).GetComponent<Text>();
        tempGold_Txt.text = CalculationUtility.FormatNumber(tempLeaderboard.score);

        leaderboard_Gui.info_Txt.text = tempPosString;
        main_Gui.leaderBoard_Btn.GetComponentInChildren<Text>().text = tempPosString;

        // The glow is moved onto the player's row only when the populator reports the player
        // inside the table. The row is found by indexing the row array with the same 0-based
        // position.
        if (leaberboardPopulator.IsInsideLeaderboard())
        {
            leaderboard_Gui.leaderboard_Glow.gameObject.SetActive(true);
            leaderboard_Gui.leaderboard_Glow.localPosition = LeaderboardPanelsValues[tempPos].panel_Rect.localPosition;
        }
        else
        {
            leaderboard_Gui.leaderboard_Glow.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Machine Upgrade 
    /// <summary>
    /// Hides every part that MachineUpgradeIsOpen reveals and sets the Between state. The
    /// background button stays hidden until the reveal ends, so the panel cannot be dismissed by
    /// tapping the background mid-sequence.
    /// </summary>
    public void OpenMachineUpgrade()
    {
        // The background button, title, earnings, next-drill and close elements all start hidden.
        machineUpgrade_Gui.background_Btn.gameObject.SetActive(false);
        machineUpgrade_Gui.machineTitleText.gameObject.SetActive(false);
        machineUpgrade_Gui.earningsCanvasGroup.gameObject.SetActive(false);
        machineUpgrade_Gui.nextDrillRect.gameObject.SetActive(false);
        machineUpgrade_Gui.closeButtonRect.gameObject.SetActive(false);

        machineUpgrade_Gui.unlocksCanvasGroup.alpha = 0f;

        machineUpgrade_Gui.thisPanel.SetActive(true);
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);
    }

    /// <summary>
    /// Reveals the parts one after another. With a next machine and an unlock: the title fades at 0
    /// s, the drill scales at 0.25 s, the earnings at 0.6 s, the unlocks at 0.95 s and the close
    /// button at 1.3 s, ending at 1.6 s. With neither: the earnings at 0.25 s and the close button
    /// at 0.6 s.
    /// </summary>
    public void MachineUpgradeIsOpen(int machine_id, bool hasUnlock)
    {
        MachineValues tempMachine = game_Manager.MachinesValues[machine_id - 1];
        // Being 1-based, machine_id is also the next machine's array index. A value of -1 means
        // there is no further entry in MachinesValues. The next-machine sprite and next-drill
        // animation are then skipped.
        int tempID = machine_id;
        if (tempID >= game_Manager.MachinesValues.Length)
        {
            tempID = -1;
        }
        machineUpgrade_Gui.machineTitleText.text = tempMachine.name;
        machineUpgrade_Gui.earningText.text = CalculationUtility.FormatNumber(tempMachine.production) + "/sec";
        // When there is an unlock to show below, the earnings sit at the top anchor. Otherwise
        // they are centered.
        machineUpgrade_Gui.earningsRect.position = hasUnlock ? machineUpgrade_Gui.topEarningPos : machineUpgrade_Gui.middleEarningPos;
        if (tempID > -1)
        {
            machineUpgrade_Gui.nextSpriteImage.sprite = game_Manager.MachinesValues[tempID].Machine_Off_Sprite;
        }

        // The title keeps its color with alpha set to 0, so DOFade brings it in from invisible.
        Color tempColor = machineUpgrade_Gui.machineTitleText.color;
        tempColor.a = 0;
        float tempDelay = 0;
        float tempTime = 0.2f; 

        machineUpgrade_Gui.machineTitleText.gameObject.SetActive(true);
        machineUpgrade_Gui.machineTitleText.color = tempColor;
        machineUpgrade_Gui.machineTitleText.DOFade(1, tempTime).SetDelay(tempDelay);

        // The drill step and its delay are skipped for the last machine, which moves the later
        // steps earlier.
        if (tempID > -1)
        {
            tempDelay += tempTime + 0.05f;
            tempTime = 0.3f; 

            machineUpgrade_Gui.nextDrillRect.gameObject.SetActive(true);
            machineUpgrade_Gui.nextDrillRect.localScale = Vector3.zero;
            machineUpgrade_Gui.nextDrillRect.DOScale(Vector3.one, tempTime).SetEase(Ease.OutBack).SetDelay(tempDelay);
        }

        tempDelay += tempTime + 0.05f;
        tempTime = 0.3f;

        machineUpgrade_Gui.earningsCanvasGroup.gameObject.SetActive(true);
        machineUpgrade_Gui.earningsCanvasGroup.alpha = 0;
        machineUpgrade_Gui.earningsCanvasGroup.DOFade(1, tempTime).SetDelay(tempDelay);

        // The unlocks fade is added to the chain only when there is something unlocked.
        if (hasUnlock)
        {
            tempDelay += tempTime + 0.05f;
            tempTime = 0.3f;
            machineUpgrade_Gui.unlocksCanvasGroup.alpha = 0;
            machineUpgrade_Gui.unlocksCanvasGroup.DOFade(1, tempTime).SetDelay(tempDelay);
        }

        tempDelay += tempTime + 0.05f;
        tempTime = 0.3f;
        machineUpgrade_Gui.closeButtonRect.gameObject.SetActive(true);
        machineUpgrade_Gui.closeButtonRect.localScale = Vector3.zero;
        // The background button comes back only in the close button's OnComplete, after the whole
        // reveal has played.
        machineUpgrade_Gui.closeButtonRect.DOScale(Vector3.one, tempTime).SetEase(Ease.OutBack).SetDelay(tempDelay).OnComplete(() =>
        {
                machineUpgrade_Gui.background_Btn.gameObject.SetActive(true);

        });

        // Set right away rather than after the tweens, so the back key can close the panel during
        // the reveal.
        SetWhichGuiIsOpen(WhichGuiIsOpen.MachineUpgrade_Gui);

    }
    /// <summary>
    /// Tells the merge animation to finish before hiding the panel and returning to Main_Gui.
    /// </summary>
    public void CloseMachineUpgrade()
    {
        mergeAnimation.CloseAnimation();

        machineUpgrade_Gui.thisPanel.SetActive(false);
        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }
    #endregion

    #region Level Up Gui
    /// <summary>
    /// Holds the Between state and keeps the background button off until LevelUpIsOpen is invoked
    /// at the end of the delay chain. For level 5: the level number scales over 0.5 s, the parking
    /// image fades at 0.5 s, the bar fills from 4/15 to 5/15 from 1.0 s, and the invoke lands at
    /// 1.0 s.
    /// </summary>
    public void OpenLevelUp(int level)
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.Between);

        // Disabling the background button stops the level-up panel from being closed before
        // LevelUpIsOpen enables it.
        levelUp_Gui.background_Btn.enabled = false;
        levelUp_Gui.levelText.text = level + string.Empty;
        levelUp_Gui.thisPanel.SetActive(true);

        float tempTime = 0;
        float tempDelay = 0;

        tempTime = 0.5f;
        levelUp_Gui.confettiParticleSystem.Play();
        
        levelUp_Gui.levelRect.localScale = Vector3.zero;
        levelUp_Gui.levelRect.DOScale(Vector3.one, tempTime).SetEase(Ease.OutBack);

        Color tempColor = levelUp_Gui.newParkingImg.color;
        tempColor.a = 0;
        levelUp_Gui.newParkingImg.color = tempColor;

        // Levels above 12 skip the parking fade, so the image stays at the zero alpha set just
        // above.
        if (level <= 12)
        {
            tempDelay += tempTime;
            tempTime = 0.5f;

            levelUp_Gui.newParkingImg.DOFade(1, tempTime).SetDelay(tempDelay);
        }

        // Up to level 15 the bar animates from the previous level's share to this one. Past 15 it
        // is simply full and the invoke fires with no delay.
        if (level <= 15)
        {
            tempDelay += tempTime;

            tempTime = 0.5f;

            // (level - 1) / 15 gives the previous level's share, so level 5 starts at about 0.267
            // and tweens to about 0.333.
            levelUp_Gui.barImage.fillAmount = ((level - 1f) / 15f);
            levelUp_Gui.barImage.DOFillAmount((level / 15f), tempTime).SetDelay(tempDelay);
        }
        else
        {
            levelUp_Gui.barImage.fillAmount = 1f;
        }

        // Invoked by name, so LevelUpIsOpen must keep its name. It fires when the last step
        // starts, not when it ends.
        Invoke("LevelUpIsOpen", tempDelay);
    }

    /// <summary>
    /// Marks the level-up screen as fully open, so the back key can close it, and lets the
    /// background button dismiss it.
    /// </summary>
    public void LevelUpIsOpen()
    {
        SetWhichGuiIsOpen(WhichGuiIsOpen.LevelUp_Gui);
        levelUp_Gui.background_Btn.enabled = true;
    }

    /// <summary>
    /// Clears the confetti and closes the panel. The reward is then claimed for
    /// game_Manager.playerLevel, not for the level passed to OpenLevelUp.
    /// </summary>
    public void CloseLevelUp()
    {
        levelUp_Gui.confettiParticleSystem.Clear();
        levelUp_Gui.thisPanel.SetActive(false);
        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
        // A null result means no reward, and only gem rewards are applied here.
        RewardValues rewards = levelUp_Gui.ClaimReward(game_Manager.playerLevel);
        if (rewards != null)
        {
            if (rewards.rewardType == RewardType.gem)
            {
                game_Manager.AddGems(rewards.rewardValue);
            }
        }
    }
    #endregion

    #region Reward

    /// <summary>
    /// Puts the reward icon in place and appends the type's label to sufix. For example, Golden_Box
    /// with "4" shows "4 Premium Box". Only the Machine type uses customSprite, and its text is
    /// sufix alone.
    /// </summary>
    public void OpenRewardGui(RewardGuiType rewardType, string sufix, Sprite customSprite = null)
    {
        reward_Gui.thisPanel.SetActive(true);

        if (rewardType == RewardGuiType.Earnings_Boost)
        {
            reward_Gui.reward_Image.sprite = reward_Gui.Earnings_Boost_Sprite;
            reward_Gui.reward_Text.text = sufix + " Earnings X5";
        }
        else if (rewardType == RewardGuiType.Gems)
        {
            reward_Gui.reward_Image.sprite = reward_Gui.Gems_Sprite;
            reward_Gui.reward_Text.text = sufix + " Gems";
        }
        else if (rewardType == RewardGuiType.Gold)
        {
            reward_Gui.reward_Image.sprite = reward_Gui.Gold_Sprite;
            reward_Gui.reward_Text.text = sufix + " Gold";
        }
        else if (rewardType == RewardGuiType.Golden_Box)
        {
            reward_Gui.reward_Image.sprite = reward_Gui.Golden_Box_Sprite;
            reward_Gui.reward_Text.text = sufix + " Premium Box";
        }
        else if (rewardType == RewardGuiType.Machine)
        {
            // For a machine reward the caller supplies both the sprite and the full text, which is
            // the machine's name.
            reward_Gui.reward_Image.sprite = customSprite;
            reward_Gui.reward_Text.text = sufix;
        }
        else if (rewardType == RewardGuiType.Speed_Boost)
        {
            reward_Gui.reward_Image.sprite = reward_Gui.Speed_Boost_Sprite;
            reward_Gui.reward_Text.text = sufix + " Speed Boost X2";
        }
    }

    /// <summary>
    /// Only hides the panel, so whichGuiIsOpen stays whatever the screen underneath set.
    /// </summary>
    public void CloseRewardGui()
    {
        reward_Gui.thisPanel.SetActive(false);
    }

    #endregion

    #region Alert
    // open Alert 
    public void OpenAlert()
    {
        // DOKill stops any running pop, so repeated calls restart from zero scale. The alert pops
        // in over 0.3 s, holds 0.3 s, shrinks over 0.2 s and then deactivates, about 0.8 s in all.
        alert_Gui.thisCanvasGroup.gameObject.SetActive(true);
        // Stops any alert tween still running, so this call's tweens start clean.
        alert_Gui.thisPanel.transform.DOKill();
        alert_Gui.thisPanel.transform.localScale = Vector2.zero;
        alert_Gui.thisPanel.transform.DOScale(Vector2.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // The nested OnComplete chains the shrink after the pop and turns the alert object off
            // at the very end.
            alert_Gui.thisPanel.transform.DOScale(Vector2.zero, 0.2f).SetEase(Ease.OutQuart).SetDelay(0.3f).OnComplete(()=> {
                alert_Gui.thisCanvasGroup.gameObject.SetActive(false);
            });
        });

    }

    /// <summary>
    /// Reports whether the alert object is still active, which covers the whole pop, hold and
    /// shrink.
    /// </summary>
    public bool AlertIsOpen()
    {
        return alert_Gui.thisCanvasGroup.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Kills the tweens first, so the pending hide callback never runs, then hides the alert at
    /// once.
    /// </summary>
    public void ForceCloseAlert()
    {
        alert_Gui.thisPanel.transform.DOKill();
        alert_Gui.thisCanvasGroup.gameObject.SetActive(false);
    }
    #endregion

    #region Vip UI
    /// <summary>
    /// Opens instantly without a fade. The animations are reset first, so the pulsing subscription
    /// button starts from a clean state.
    /// </summary>
    void OpenVipUI()
    {
        main_Gui.vip_Glow.SetActive(false);
        vip_Gui.ResetAnimations();
        vip_Gui.thisPanel.SetActive(true);
        SubscriptionButtonAnimation();
        SetWhichGuiIsOpen(WhichGuiIsOpen.Vip_Gui);   
    }

    /// <summary>
    /// Stops the pulsing loop and returns to Main_Gui.
    /// </summary>
    void CloseVipUI()
    {       
        vip_Gui.thisPanel.SetActive(false);
        SubscriptionButtonReset();
        SetWhichGuiIsOpen(WhichGuiIsOpen.Main_Gui);
    }

    /// <summary>
    /// After a 1 s delay the button grows to 1.1× and back, as 2 yoyo loops of 0.2 s each.
    /// OnComplete then calls this method again, so it pulses about every 1.4 s until
    /// SubscriptionButtonReset kills the tween.
    /// </summary>
    public void SubscriptionButtonAnimation()
    {
        vip_Gui.subscription_Btn.transform.DOScale(new Vector3(1.1f, 1.1f, 1.0f), 0.2f).SetDelay(1).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            SubscriptionButtonAnimation();
        });
    }

    /// <summary>
    /// Kills the button's tweens, which also stops the self-restarting loop, since OnComplete does
    /// not run on a kill.
    /// </summary>
    public void SubscriptionButtonReset()
    {
        vip_Gui.subscription_Btn.transform.DOKill();
    }

    /// <summary>
    /// Applies the perks (+20% offline earnings and +50% speed), then grants 5 golden boxes and 10
    /// gems for each subscribed day not yet collected.
    /// </summary>
    public void EnableVIP()
    {
        // No perks are applied during the tutorial, so Start's check has no effect until the
        // tutorial ends.
        if (tutorialManager.isTutorial)
        {
            return;
        }

        if (isVIPEnabled)
        {
            return;
        }

        isVIPEnabled = true;

        CloseVipUI();

        game_Manager.SetOfflineEarningsBoost(0.2f);
        game_Manager.SetSpeedBoost(0.5f);

        // On iOS the stored expiration date caps the counted days. On other stores it stays at the
        // current local time.
        DateTime expirationDate = DateTime.Now;

        if (packagesManager.whichStore == App_Stores.IOS)
        {
            expirationDate = PlayerPrefs_Saves.LoadSubscriptionAppleExpirationDate();
        }

        DateTime purchaseDate = PlayerPrefs_Saves.LoadSubscriptionPurchaseDate();
        DateTime currentDate = DateTime.Now.ToUniversalTime();
        // limit is the earlier of expirationDate and the current UTC time.
        DateTime limit = expirationDate.CompareTo(currentDate) > 0 ? currentDate : expirationDate;
        // Counts the purchase day itself. A purchase 3 days before limit gives 3 + 1 = 4 days.
        int days = (limit - purchaseDate).Days + 1;

        // Subtracts the days already paid out. With 2 days collected, the 4 days above leave 2,
        // which grants 10 boxes and 20 gems.
        days -= PlayerPrefs_Saves.LoadSubscriptionCollectedDays();

        // 5 golden boxes and 10 gems for each uncollected day.
        gridController.GivePresentGoldenGift(days * 5);
        game_Manager.AddGems(days * 10);

        // switch BG to VIP
        PlayerPrefs_Saves.SaveCanShowAds(false);
        // Adds the days just granted to the saved collected count and flushes, so the next
        // EnableVIP only pays out new days.
        PlayerPrefs_Saves.SaveSubscriptionCollectedDays(PlayerPrefs_Saves.LoadSubscriptionCollectedDays() + days);
        PlayerPrefs.Save();
        vip_Gui.bg_SpriteRenderer.sprite = vip_Gui.vipBG_Sprite;
        // mines_SpriteRenderer
        vip_Gui.mines_SpriteRenderer.sprite = vip_Gui.vipMines_Sprite;
        gridController.ChangeBGParking(vip_Gui.vipParking_Sprite);
    }

    /// <summary>
    /// Removes the speed and offline boosts, turns ads back on and restores the normal backgrounds.
    /// The collected-days count is left as is.
    /// </summary>
    public void DisableVIP()
    {
        if (!isVIPEnabled)
        {
            return;
        }

        isVIPEnabled = false;

        game_Manager.SetOfflineEarningsBoost(0);
        game_Manager.SetSpeedBoost(0);

        // switch BG to normal
        PlayerPrefs_Saves.SaveCanShowAds(true);
        PlayerPrefs.Save();
        vip_Gui.bg_SpriteRenderer.sprite = vip_Gui.originalBG_Sprite;
        // mines_SpriteRenderer
        vip_Gui.mines_SpriteRenderer.sprite = vip_Gui.originalMines_Sprite;
        gridController.ChangeBGParking(vip_Gui.originalParking_Sprite);
    }

    /// <summary>
    /// Checks the subscription directly rather than isVIPEnabled, so it answers the same way during
    /// the tutorial.
    /// </summary>
    public Sprite GetParkingBGSprite()
    {
        if (inAppManager.HasSubscription())
        {
            return vip_Gui.vipParking_Sprite;
        }
        else
        {
            return vip_Gui.originalParking_Sprite;
        }
    }

    /// <summary>
    /// The store's localized price string is put into both the button label and the legal notice.
    /// </summary>
    public void SetupSubscriptionPrice(string price)
    {
        vip_Gui.subscriptionButton_Text.text = "3 days free trial, then " + price + " per week";
        vip_Gui.subscriptionInfo_Text.text = "Gold Membership offers a weekly subscription, you will have a 3-days FREE trail period, after this period you will be charged for " + price + ".\r\n\r\nAfter buying this subscription, you will unlock the following features: +50% speed of all trucks, +20% offline earnings, get 5 golden boxes per day, remove pop-up ads, get 10 diamonds per day.\r\n\r\nSubscription Notice:\r\n\r\n- Payment will be charged to iTunes Account at confirmation of purchase.\r\n- Subscription automatically renews unless auto-renew is turned off at least 24 - hours before the end of the current period.\r\n- Account will be charged for renewal within 24 - hours prior to the end of the current period, and identify the cost of the renewal.\r\n- Subscriptions may be managed by the user and auto - renewal may be turned off by going to the user’s Account Settings after purchase.\r\n- Any unused portion of a free trial period, if offered, will be forfeited when the user purchases a subscription to that publication, where applicable.";
    }
    #endregion

    #region Loading
    /// <summary>
    /// Starts the loading sequence by name, so a second call restarts it.
    /// </summary>
    void Loading()
    {
        StopCoroutine("Loading_CR");
        StartCoroutine("Loading_CR");
    }

    /// <summary>
    /// Activates the main panels at zero alpha behind the loading screen for Loading_Delay seconds.
    /// It then sets their alpha back to 1 and deactivates them, so later fades start from a known
    /// state.
    /// </summary>
    IEnumerator Loading_CR()
    {
        shop_Gui.SetCanvas(true);
        timeWarp_Gui.thisPanel.SetActive(true);
        boost_Gui.thisPanel.SetActive(true);
        quests_Gui.thisPanel.SetActive(true);
        offlineEarnings_Gui.thisPanel.SetActive(true);
        inApp_Gui.thisPanel.SetActive(true);
        career_Gui.thisPanel.SetActive(true);
        leaderboard_Gui.SetCanvas(true);
        animation_Gui.thisPanel.SetActive(true);
        vip_Gui.thisPanel.SetActive(true);
        loading_Gui.thisPanel.SetActive(true);

        // Everything is transparent during the wait, so only the scene behind shows while the
        // panels are active.
        shop_Gui.thisCanvasGroup.alpha = 0f;
        timeWarp_Gui.thisCanvasGroup.alpha = 0f;
        boost_Gui.thisCanvasGroup.alpha = 0f;
        quests_Gui.thisCanvasGroup.alpha = 0f;
        offlineEarnings_Gui.thisCanvasGroup.alpha = 0f;
        inApp_Gui.thisCanvasGroup.alpha = 0f;
        career_Gui.thisCanvasGroup.alpha = 0f;
        leaderboard_Gui.thisCanvasGroup.alpha = 0f;
        animation_Gui.thisCanvasGroup.alpha = 0f;
        vip_Gui.thisCanvasGroup.alpha = 0f;
        loading_Gui.thisCanvasGroup.alpha = 0f;

        main_Gui.DisableGlows();

        // The delay length comes from the loading panel's Loading_Delay field.
        yield return new WaitForSeconds(loading_Gui.Loading_Delay);

        // Alphas go back to 1 before the panels are turned off. The instant-close paths rely on
        // this, because they reactivate panels without setting alpha.
        shop_Gui.thisCanvasGroup.alpha = 1f;
        timeWarp_Gui.thisCanvasGroup.alpha = 1f;
        boost_Gui.thisCanvasGroup.alpha = 1f;
        quests_Gui.thisCanvasGroup.alpha = 1f;
        offlineEarnings_Gui.thisCanvasGroup.alpha = 1f;
        inApp_Gui.thisCanvasGroup.alpha = 1f;
        career_Gui.thisCanvasGroup.alpha = 1f;
        leaderboard_Gui.thisCanvasGroup.alpha = 1f;
        animation_Gui.thisCanvasGroup.alpha = 1f;
        vip_Gui.thisCanvasGroup.alpha = 1f;
        loading_Gui.thisCanvasGroup.alpha = 1f;

        // The VIP panel is missing from this list on purpose of the branch below, which decides
        // whether it stays open.
        shop_Gui.SetCanvas(false);
        timeWarp_Gui.thisPanel.SetActive(false);
        boost_Gui.thisPanel.SetActive(false);
        quests_Gui.thisPanel.SetActive(false);
        offlineEarnings_Gui.thisPanel.SetActive(false);
        inApp_Gui.thisPanel.SetActive(false);
        career_Gui.thisPanel.SetActive(false);
        leaderboard_Gui.SetCanvas(false);
        animation_Gui.thisPanel.SetActive(false);
        loading_Gui.thisPanel.SetActive(false);

        // The VIP offer is shown once at launch only to non-subscribers whose highest machine has
        // reached 3. Otherwise the panel is turned off.
        if (!inAppManager.HasSubscription() && game_Manager.highestMachine >= 3)
        {
            OpenVipUI();
        }
        else
        {
            vip_Gui.thisPanel.SetActive(false);
        }
        // Runs after the VIP decision. When both conditions hold, the offline-earnings panel opens
        // on top of the VIP offer.
        OpenOfflineEarnings();
        CacheAds();
    }
    #endregion

    #region Android Back Button
    // SetWhichGuiIsOpen
    public WhichGuiIsOpen whichGuiIsOpen { get; set; }
    /// <summary>
    /// Every open and close path goes through this setter, so the back key and the gems button
    /// always see the latest screen.
    /// </summary>
    public void SetWhichGuiIsOpen(WhichGuiIsOpen guiIsOpen)
    {
        whichGuiIsOpen = guiIsOpen;
    }

    // Android_BackButton()
    void Android_BackButton()
    {
        // An open reward popup takes the key first and is closed without the back sound.
        if (reward_Gui.thisPanel.activeInHierarchy)
        {
            CloseRewardGui();
            return;
        }

        switch (whichGuiIsOpen)
        {
            // Mid-transition presses are ignored entirely, with no sound.
            case WhichGuiIsOpen.Between:
                {
                    return;
                }
            // On the main screen nothing closes, but the back sound still plays below.
            case WhichGuiIsOpen.Main_Gui:
                {
                    break;
                }
            case WhichGuiIsOpen.Shop_Gui:
                {
                    CloseShop();
                    break;
                }
            case WhichGuiIsOpen.TimeWarp_Gui:
                {
                    CloseTimeWarp();
                    break;
                }
            case WhichGuiIsOpen.Boost_Gui:
                {
                    CloseBoost();
                    break;
                }
            case WhichGuiIsOpen.Quests_Gui:
                {
                    CloseQuests();
                    break;
                }
            case WhichGuiIsOpen.OfflineEarnings_Gui:
                {
                    CloseOfflineEarnings();
                    break;
                }
            case WhichGuiIsOpen.Spin_Gui:
                {
                    CloseSpin();
                    break;
                }
            case WhichGuiIsOpen.ExtraGift:
                {
                    CloseExtraGift();
                    break;
                }
            case WhichGuiIsOpen.InApp_Gui:
                {
                    CloseInApp();
                    break;
                }
            case WhichGuiIsOpen.Career_Gui:
                {
                    CloseCareer();
                    break;
                }
            case WhichGuiIsOpen.Leaderboard_Gui:
                {
                    CloseLeaderboard();
                    break;
                }
            case WhichGuiIsOpen.ChangeName_Gui:
                {
                    CloseChaneNamePanel();
                    break;
                }
            case WhichGuiIsOpen.MachineUpgrade_Gui:
                {
                    CloseMachineUpgrade();
                    break;
                }
            case WhichGuiIsOpen.Vip_Gui:
                {
                    CloseVipUI();
                    break;
                }
            case WhichGuiIsOpen.LevelUp_Gui:
                {
                    CloseLevelUp();
                    break;
                }
        }

        // Plays for every state that broke out of the switch, including ones with no case of their
        // own.
        audio_Manager.MenuBack();
    }
    #endregion

    #region Ads Management
    /// <summary>
    /// Identifies which button started the pending rewarded video. RewardedCompleted reads it to
    /// decide the reward.
    /// </summary>
    public LastPressed_AdButton Last_AdButton { get; set; }

    // CacheAds()
    public void CacheAds()
    {
    }

    /// <summary>
    /// Shows a rewarded video only if one is loaded. Otherwise the request ends here with no
    /// feedback and no reward.
    /// </summary>
    public void RewardedVideoAdLogic()
    {
        bool hasReward = unityAds_Manager.HasRewardedVideo();

        if (hasReward)
        {
            unityAds_Manager.ShowRewardVideo();
        }
    }

    // Rewarded Ad
    public void RewardedCompleted()
    {
        // Chooses the reward from Last_AdButton. Each branch repeats what the matching gem path
        // does, where one exists.
        if (Last_AdButton == LastPressed_AdButton.SpeedBoost2X)
        {
            boost_Gui.AddExtraTime();
            audio_Manager.LevelUp();
        }
        else if (Last_AdButton == LastPressed_AdButton.OfflineEarnings2X)
        {
            earnings *= 2;
            CloseOfflineEarnings();
            audio_Manager.LevelUp();
        }
        else if (Last_AdButton == LastPressed_AdButton.ShopMachine)
        {
            // The ad machine is highestMachine - 6, used both as the grid's machine id and as the
            // MachinesValues index. For example, a highest machine of 10 gives index 4.
            int machineId = game_Manager.highestMachine - 6;
            game_Manager.ResetMachineForWatchAd();
            gridController.GivePresentAdMachine(machineId);
            OpenRewardGui(RewardGuiType.Machine, game_Manager.MachinesValues[machineId].name, game_Manager.MachinesValues[machineId].Machine_On_Sprite);
            machineAdManager.AdGiven();
        }
        else if (Last_AdButton == LastPressed_AdButton.Spin)
        {
            spinerManager.RotateSpiner(true);
        }
        else if (Last_AdButton == LastPressed_AdButton.ExtraGift)
        {
            if (extraGiftManager.giftType == ExtraGift.EarningsBoost)
            {
                OpenRewardGui(RewardGuiType.Earnings_Boost, "+60 sec");
                game_Manager.SetEarningsBoost5X(60);
            }
            else if (extraGiftManager.giftType == ExtraGift.PremiumBox)
            {
                OpenRewardGui(RewardGuiType.Golden_Box, "4");
                gridController.GivePresentGoldenGift(4);
            }

            extraGiftManager.GiftGiven();
            CloseExtraGift();
        }
        // Every completed rewarded video counts toward the daily ad quest, whatever reward it
        // gave.
        game_Manager.WatchAdsDailyQuest();
    }

    /// <summary>
    /// Skipped when ads are turned off (premium or VIP) and during the tutorial. Otherwise each
    /// call counts toward the next interstitial.
    /// </summary>
    public void IntersitialAdLogic()
    {
        if (!PlayerPrefs_Saves.LoadCanShowAds())
        {
            return;
        }

        if (tutorialManager.isTutorial)
        {
            return;
        }

        // If no interstitial is available, the counter keeps growing, so the next eligible call
        // tries again.
        roundsCounter++;
        if (roundsCounter >= roundsAds)
        {
            bool canShow = unityAds_Manager.HasInterstitial();
            if (canShow)
            {
                unityAds_Manager.ShowInterstitial();
                // The counter resets only when an ad is actually shown.
                roundsCounter = 0;
            }
        }
    }

    public void ShowBanner()
    {
        if (PlayerPrefs_Saves.LoadCanShowAds())
        {
        }
    }

    public void HideBanner()
    {
    }
    #endregion
}
