/*
 * Sells six consumable gem packs and one membership subscription through Unity IAP, and keeps a
 * locally saved membership state that drives the VIP UI. Awake finds the UI and game managers by
 * tag and reads the saved state, and Start begins store setup, whose result arrives asynchronously
 * in OnInitialized; that fills in localized prices and rechecks the membership receipt for the
 * store picked by packagesManager.whichStore. Every public Purchase method goes through
 * BuyProductID, and the store answers in ProcessPurchase, which checks the receipt and then adds
 * gems or refreshes membership data. Membership state lives in PlayerPrefs through
 * PlayerPrefs_Saves: an expiration date on iOS and a flag on Google. HasSubscription reads that
 * state, and EnableSubscription copies it into HAS_SUBSCRIPTION and the VIP UI.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class InAppManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static cache of HasSubscription, readable without a reference to this component; it is
    /// refreshed only in Awake and EnableSubscription, so saved data changed elsewhere shows up
    /// here only after one of those runs.
    /// </summary>
    public static bool HAS_SUBSCRIPTION = false;

    /// <summary>
    /// Catalog ids: they are passed to AddProduct and WithID and compared against definition.id in
    /// ProcessPurchase, so all three uses must agree.
    /// </summary>
    private static string PID_GEM_40 = "gempack_40";
    private static string PID_GEM_220 = "gempack_220";
    private static string PID_GEM_500 = "gempack_500";
    private static string PID_GEM_1120 = "gempack_1120";
    private static string PID_GEM_3200 = "gempack_3200";
    private static string PID_GEM_7600 = "gempack_7600";
    private static string PID_MEMBERSHIP = "membership";

    /// <summary>
    /// Store-specific ids; each is registered under the same string for all three stores, and
    /// IsValidReceipt matches a receipt's productID against this value.
    /// </summary>
    private static string SKU_GEM_40 = "com.minelia.mergetycoon.gempack_40";
    private static string SKU_GEM_220 = "com.minelia.mergetycoon.gempack_220";
    private static string SKU_GEM_500 = "com.minelia.mergetycoon.gempack_500";
    private static string SKU_GEM_1120 = "com.minelia.mergetycoon.gempack_1120";
    private static string SKU_GEM_3200 = "com.minelia.mergetycoon.gempack_3200";
    private static string SKU_GEM_7600 = "com.minelia.mergetycoon.gempack_7600";
    private static string SKU_MEMBERSHIP = "com.minelia.mergetycoon.membership";

    /// <summary>
    /// Must be assigned before Awake, because HasSubscription reads whichStore and Awake already
    /// calls it.
    /// </summary>
    public PackagesManager packagesManager;
    private Ui_Manager uimanager;
    private Game_Manager game_Manager;

    /// <summary>
    /// Both stay null until OnInitialized stores them; IsInitialized needs both to be set, so
    /// purchase and restore are refused until then.
    /// </summary>
    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// While false, DebugIt prints nothing, including the Print helpers' output.
    /// </summary>
    private bool showDebug = false;

    private void Awake()
    {
        // Needs objects tagged Ui_Manager and Game_Manager in the scene at Awake; a missing object
        // leaves nothing to call GetComponent on, and this line throws.
        uimanager = GameObject.FindWithTag("Ui_Manager").GetComponent<Ui_Manager>();
        game_Manager = GameObject.FindWithTag("Game_Manager").GetComponent<Game_Manager>();
        // Reads the saved state before Start so the static flag is usable early; the UI is updated
        // later, by EnableSubscription in Start.
        HAS_SUBSCRIPTION = HasSubscription();
    }

    private void Start()
    {
        // InitializePurchasing repeats this guard through IsInitialized, so an early return here
        // only skips the builder setup.
        if (m_StoreController == null)
            InitializePurchasing();
        // Applies the last saved membership state to the UI at once, without waiting for the
        // store; OnInitialized or ProcessPurchase may change it later.
        EnableSubscription();
    }

    private void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Consumables can be bought again and again; only the membership below is registered as a
        // Subscription.
        builder.AddProduct(PID_GEM_40, ProductType.Consumable, new IDs() { { SKU_GEM_40, GooglePlay.Name }, { SKU_GEM_40, AppleAppStore.Name }, { SKU_GEM_40, AmazonApps.Name } });
        builder.AddProduct(PID_GEM_220, ProductType.Consumable, new IDs() { { SKU_GEM_220, GooglePlay.Name }, { SKU_GEM_220, AppleAppStore.Name }, { SKU_GEM_220, AmazonApps.Name } });
        builder.AddProduct(PID_GEM_500, ProductType.Consumable, new IDs() { { SKU_GEM_500, GooglePlay.Name }, { SKU_GEM_500, AppleAppStore.Name }, { SKU_GEM_500, AmazonApps.Name } });
        builder.AddProduct(PID_GEM_1120, ProductType.Consumable, new IDs() { { SKU_GEM_1120, GooglePlay.Name }, { SKU_GEM_1120, AppleAppStore.Name }, { SKU_GEM_1120, AmazonApps.Name } });
        builder.AddProduct(PID_GEM_3200, ProductType.Consumable, new IDs() { { SKU_GEM_3200, GooglePlay.Name }, { SKU_GEM_3200, AppleAppStore.Name }, { SKU_GEM_3200, AmazonApps.Name } });
        builder.AddProduct(PID_GEM_7600, ProductType.Consumable, new IDs() { { SKU_GEM_7600, GooglePlay.Name }, { SKU_GEM_7600, AppleAppStore.Name }, { SKU_GEM_7600, AmazonApps.Name } });
        builder.AddProduct(PID_MEMBERSHIP, ProductType.Subscription, new IDs() { { SKU_MEMBERSHIP, GooglePlay.Name }, { SKU_MEMBERSHIP, AppleAppStore.Name }, { SKU_MEMBERSHIP, AmazonApps.Name } });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class's instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    // This function handles the Buy Product button click
    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            // Before OnInitialized has run, a buy request is only logged, and the caller gets no
            // result.
            if (IsInitialized())
            {
                // WithID gives null for an unknown id, and availableToPurchase is false when the
                // store did not offer the product; both cases are only logged.
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    DebugIt(String.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The result comes later, through ProcessPurchase on success or
                    // OnPurchaseFailed on failure.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    DebugIt("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                DebugIt("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            // Exceptions are swallowed after logging, so callers cannot tell a thrown purchase
            // from a started one.
            DebugIt("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    /// <summary>
    /// Restore runs only on iPhone and macOS players; on other platforms it just logs. Restored
    /// transactions are delivered through ProcessPurchase, like new purchases.
    /// </summary>
    private void RestorePurchasesLogic()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            DebugIt("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // iOS and OSX Standalone store players will be using Apple AppStore.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            DebugIt("RestorePurchases started ...");

            // This local variable holds the platform specific "store extensions ... "
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process to restore the purchases for this user.
            // The result of this process will be reported back in the callback below ...
            apple.RestoreTransactions(
            result =>
            {
                // The callback only reports whether the restore request succeeded; any restored
                // purchases arrive separately.
                DebugIt("RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
            });

        }
        else
        {
            DebugIt("RestorePurchases FAIL. Not supported on this platform. Current = " +
                Application.platform);
        }
    }

    /// <summary>
    /// IStoreListener.OnInitialized: called when the IAP system is ready.
    /// One-time initialization.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        DebugIt("OnInitialized: PASS");

        // Setting both references is what makes IsInitialized return true from here on.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Looks up each product registered in InitializePurchasing to read its localized price for
        // the shop UI.
        ProductMetadata priceGem_40 = m_StoreController.products.WithID(PID_GEM_40).metadata;
        ProductMetadata priceGem_220 = m_StoreController.products.WithID(PID_GEM_220).metadata;
        ProductMetadata priceGem_500 = m_StoreController.products.WithID(PID_GEM_500).metadata;
        ProductMetadata priceGem_1120 = m_StoreController.products.WithID(PID_GEM_1120).metadata;
        ProductMetadata priceGem_3200 = m_StoreController.products.WithID(PID_GEM_3200).metadata;
        ProductMetadata priceGem_7600 = m_StoreController.products.WithID(PID_GEM_7600).metadata;
        ProductMetadata priceMembership = m_StoreController.products.WithID(PID_MEMBERSHIP).metadata;

        // Adding string.Empty turns the gem count into text, such as "40", for the product label.
        uimanager.SetupInAppProduct(InAppProducts.Gempack_40, priceGem_40.localizedPriceString, 40 + string.Empty);
        uimanager.SetupInAppProduct(InAppProducts.Gempack_220, priceGem_220.localizedPriceString, 220 + string.Empty);
        uimanager.SetupInAppProduct(InAppProducts.Gempack_500, priceGem_500.localizedPriceString, 500 + string.Empty);
        uimanager.SetupInAppProduct(InAppProducts.Gempack_1120, priceGem_1120.localizedPriceString, 1120 + string.Empty);
        uimanager.SetupInAppProduct(InAppProducts.Gempack_3200, priceGem_3200.localizedPriceString, 3200 + string.Empty);
        uimanager.SetupInAppProduct(InAppProducts.Gempack_7600, priceGem_7600.localizedPriceString, 7600 + string.Empty);

        // The membership price goes to its own UI setter instead of the gem-pack one.
        uimanager.SetupSubscriptionPrice(priceMembership.localizedPriceString);

        // After prices are set, this rechecks the membership for the current store so saved state
        // matches the store's receipts.
        if (packagesManager.whichStore == App_Stores.IOS)
        {
            try
            {
                var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                var apple = builder.Configure<IAppleConfiguration>();

                // The app receipt is base64-decoded and validated against AppleTangle data; a
                // decode or validation failure throws and is caught below, which leaves the saved
                // state unchanged.
                byte[] receiptBytes = Convert.FromBase64String(apple.appReceipt);
                AppleReceipt receipt = new AppleValidator(AppleTangle.Data()).Validate(receiptBytes);
                int receiptCounter = receipt.inAppPurchaseReceipts.Length;
                if (receiptCounter > 0)
                {
                    AppleInAppPurchaseReceipt mostRecent = null;
                    AppleInAppPurchaseReceipt currentReceipt = null;
                    // Walks the receipts from last to first and keeps the one with the latest
                    // purchaseDate; with purchase days 3, 9 and 5 it starts at 5, switches to 9
                    // and keeps 9. Because of the strict comparison, a tie keeps the entry found
                    // first, the one with the higher index.
                    for (int i = (receiptCounter - 1); i >= 0; i--)
                    {
                        currentReceipt = receipt.inAppPurchaseReceipts[i];
                        if (currentReceipt != null)
                            if (mostRecent != null)
                            {
                                if (currentReceipt.purchaseDate.CompareTo(mostRecent.purchaseDate) > 0)
                                    mostRecent = currentReceipt;
                            }
                            else
                                mostRecent = currentReceipt;
                    }

                    // If every entry was null, mostRecent stays null and
                    // IsActiveSubscription_Apple returns false.
                    if (IsActiveSubscription_Apple(mostRecent))
                    {
                        DebugIt("-----> Sub is Active");
                        SaveSubscriptionDate_Apple(mostRecent.subscriptionExpirationDate, mostRecent.purchaseDate);
                    }
                    else
                    {
                        DebugIt("-----> Sub is NOT Active");
                        // Expired state is written only when the saved state still claims a
                        // membership, so a non-member causes no writes or UI changes.
                        if (HasSubscription())
                        {
                            // Setting the saved expiry to the current UTC time makes
                            // HasSubscription's strict comparison fail, so the EnableSubscription
                            // call below turns VIP off.
                            PlayerPrefs_Saves.SaveSubscriptionAppleExpirationDate(DateTime.Now.ToUniversalTime());
                            PlayerPrefs.Save();
                            EnableSubscription();
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
        }
        else if (packagesManager.whichStore == App_Stores.Google)
        {
            // On Google the membership product's own receipt decides; it is null when the product
            // is not owned.
            Product subscription = controller.products.WithID(PID_MEMBERSHIP);
            GooglePurchaseData data = new GooglePurchaseData(subscription.receipt);
            // In the editor IsValidReceipt always returns true, so there any non-null receipt
            // counts as a membership.
            if (subscription.receipt != null && IsValidReceipt(subscription))
            {
                DebugIt("-----> Has receipt");
                // SaveSubscription_Google writes only when the flag goes from false to true, so
                // running this at every startup is harmless.
                SaveSubscription_Google();
            }
            else
            {
                DebugIt("-----> Does NOT have receipt");
                if (HasSubscription())
                {
                    PlayerPrefs_Saves.SaveHasGoogleSubscription(false);
                    PlayerPrefs.Save();
                    EnableSubscription();
                }
            }
        }
    }

    /// <summary>
    /// IStoreListener_OnInitializeFailed: called when Unity IAP encounters an unrecoverable init error.
    /// Note that this will not be called if Internet is unavailable; Unity IAP will attempt initialization until it becomes available.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logged: there is no retry, and products and prices stay unset in the UI.
        DebugIt("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
	/// successful purchase: process the purchase and return if it's complete
	/// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // An invalid receipt still returns Complete, so the store closes the transaction without
        // anything being granted.
        if (!IsValidReceipt(args.purchasedProduct))
        {
            DebugIt(String.Format("ProcessPurchase: FAIL. Invalid receipt for product: '{0}'", args.purchasedProduct.definition.id));
            return PurchaseProcessingResult.Complete;
        }

        // Ordinal comparison of the catalog id; each gem pack grants its fixed count through
        // UnlockGems.
        if (String.Equals(args.purchasedProduct.definition.id, PID_GEM_40, StringComparison.Ordinal))
        {
            DebugIt(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            UnlockGems(40);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PID_GEM_220, StringComparison.Ordinal))
        {
            DebugIt(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            UnlockGems(220);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PID_GEM_500, StringComparison.Ordinal))
        {
            DebugIt(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            UnlockGems(500);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PID_GEM_1120, StringComparison.Ordinal))
        {
            DebugIt(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            UnlockGems(1120);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PID_GEM_3200, StringComparison.Ordinal))
        {
            DebugIt(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            UnlockGems(3200);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PID_GEM_7600, StringComparison.Ordinal))
        {
            DebugIt(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            UnlockGems(7600);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PID_MEMBERSHIP, StringComparison.Ordinal))
        {
            DebugIt(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The membership receipt is validated again here so the single receipt for this store
            // can be read.
            try
            {
                // Validation uses the Google Play and Apple tangle data and the app's identifier.
                var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.	
                IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
                int receiptCounter = result.Length;
                if (receiptCounter > 0)
                {
                    AppleInAppPurchaseReceipt mostRecent = null;
                    AppleInAppPurchaseReceipt appleReceipt = null;
                    GooglePlayReceipt googleReceipt = null;
                    // On Google the loop takes the first GooglePlayReceipt it meets from the end
                    // and stops. On iOS it keeps the latest purchaseDate, as in OnInitialized. On
                    // any other store nothing is picked, and neither branch below acts.
                    for (int i = (receiptCounter - 1); i >= 0; i--)
                    {
                        if (packagesManager.whichStore == App_Stores.Google)
                        {
                            googleReceipt = result[i] as GooglePlayReceipt;
                            if (googleReceipt != null)
                            {
                                break;
                            }
                        }
                        else if (packagesManager.whichStore == App_Stores.IOS)
                        {
                            appleReceipt = result[i] as AppleInAppPurchaseReceipt;
                            if (appleReceipt != null)
                            {
                                if (mostRecent != null)
                                {
                                    if (appleReceipt.purchaseDate.CompareTo(mostRecent.purchaseDate) > 0)
                                        mostRecent = appleReceipt;
                                }
                                else
                                    mostRecent = appleReceipt;
                            }
                        }
                    }

                    if (packagesManager.whichStore == App_Stores.Google)
                    {
                        // Any receipt found counts as active here; no expiry is checked for
                        // Google.
                        if (IsActiveSubscription_Google(googleReceipt))
                        {
                            DebugIt("-----> Sub is Active");
                            // The date is saved before the flag on purpose: while the flag is
                            // still false, SaveSubscriptionDate_Google always writes the date and
                            // resets the days. Once SaveSubscription_Google sets the flag, only a
                            // newer purchase date replaces it.
                            SaveSubscriptionDate_Google(googleReceipt.purchaseDate);
                            SaveSubscription_Google();
                        }
                        else
                        {
                            DebugIt("-----> Sub is NOT Active");
                            if (HasSubscription())
                            {
                                PlayerPrefs_Saves.SaveHasGoogleSubscription(false);
                                PlayerPrefs.Save();
                                EnableSubscription();
                            }
                        }
                    }
                    else if (packagesManager.whichStore == App_Stores.IOS)
                    {
                        // The iOS result is saved only when its expiration is later than the saved
                        // one; see SaveSubscriptionDate_Apple.
                        if (IsActiveSubscription_Apple(mostRecent))
                        {
                            DebugIt("-----> Sub is Active");
                            SaveSubscriptionDate_Apple(mostRecent.subscriptionExpirationDate, mostRecent.purchaseDate);
                        }
                        else
                        {
                            DebugIt("-----> Sub is NOT Active");
                            if (HasSubscription())
                            {
                                PlayerPrefs_Saves.SaveSubscriptionAppleExpirationDate(DateTime.Now.ToUniversalTime());
                                PlayerPrefs.Save();
                                EnableSubscription();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // Complete is returned on every path, including unknown ids and failed membership checks,
        // so Unity IAP treats each transaction as finished and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Fail Purchase
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific SKU, not the catalog id.
        DebugIt(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Public entry point; it logs, then delegates the platform checks to RestorePurchasesLogic.
    /// </summary>
    public void RestorePurchases()
    {
        DebugIt("RestorePurchases");
        RestorePurchasesLogic();
    }

    /// <summary>
    /// Each public Purchase method maps one catalog id to BuyProductID; gems are granted only
    /// later, in ProcessPurchase.
    /// </summary>
    public void PurchaseGempack_40()
    {
        DebugIt("PurchaseGempack_40");
        BuyProductID(PID_GEM_40);
    }

    public void PurchaseGempack_220()
    {
        DebugIt("PurchaseGempack_220");
        BuyProductID(PID_GEM_220);
    }

    public void PurchaseGempack_500()
    {
        DebugIt("PurchaseGempack_500");
        BuyProductID(PID_GEM_500);
    }

    public void PurchaseGempack_1120()
    {
        DebugIt("PurchaseGempack_1120");
        BuyProductID(PID_GEM_1120);
    }

    public void PurchaseGempack_3200()
    {
        DebugIt("PurchaseGempack_3200");
        BuyProductID(PID_GEM_3200);
    }

    public void PurchaseGempack_7600()
    {
        DebugIt("PurchaseGempack_7600");
        BuyProductID(PID_GEM_7600);
    }

    /// <summary>
    /// Gem grants go through Game_Manager.AddGems; this component stores no gem balance.
    /// </summary>
    private void UnlockGems(int amount)
    {
        game_Manager.AddGems(amount);
    }

    public void PurchaseMembership()
    {
        DebugIt("PurchaseMembership");
        BuyProductID(PID_MEMBERSHIP);
    }

    /// <summary>
    /// Writes receipt fields through DebugIt, so output appears only while showDebug is true.
    /// </summary>
    private void PrintSubscription_Google(GooglePlayReceipt productReceipt)
    {
        DebugIt("1)" + productReceipt.packageName);
        DebugIt("2)" + productReceipt.productID);
        DebugIt("3)" + productReceipt.purchaseDate);
        DebugIt("4)" + productReceipt.purchaseState);
        DebugIt("5)" + productReceipt.purchaseToken);
        DebugIt("6)" + productReceipt.transactionID);
    }

    /// <summary>
    /// Same as the Google version but for an Apple receipt; adding string.Empty turns dates, flags
    /// and numbers into text.
    /// </summary>
    private void PrintSubscription_Apple(AppleInAppPurchaseReceipt productReceipt)
    {
        DebugIt("1)" + productReceipt.originalTransactionIdentifier);
        DebugIt("2)" + productReceipt.productID);
        DebugIt("3)" + productReceipt.transactionID);
        DebugIt("4)" + productReceipt.cancellationDate + string.Empty);
        DebugIt("5)" + productReceipt.isFreeTrial + string.Empty);
        DebugIt("6)" + productReceipt.isIntroductoryPricePeriod + string.Empty);
        DebugIt("7)" + productReceipt.originalPurchaseDate + string.Empty);
        DebugIt("8)" + productReceipt.productType + string.Empty);
        DebugIt("9)" + productReceipt.purchaseDate + string.Empty);
        DebugIt("10)" + productReceipt.quantity + string.Empty);
        DebugIt("11)" + productReceipt.subscriptionExpirationDate + string.Empty);
    }

    /// <summary>
    /// In the editor, or when the store is neither Google nor iOS, this returns true without
    /// checking anything. Otherwise it is true only if some validated receipt's productID exactly
    /// equals the product's storeSpecificId. A validation exception is logged and gives false.
    /// </summary>
    private bool IsValidReceipt(Product product)
    {
        if (Application.isEditor || (packagesManager.whichStore != App_Stores.Google && packagesManager.whichStore != App_Stores.IOS))
            return true;
        try
        {
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            foreach (IPurchaseReceipt receipt in validator.Validate(product.receipt))
            {
                if (receipt != null && String.Equals(receipt.productID, product.definition.storeSpecificId, StringComparison.Ordinal))
                    return true;
            }
        }
        catch (Exception e)
        {
            DebugIt("Receipt validation: FAIL. " + e);
        }
        return false;
    }

    private bool IsActiveSubscription_Google(GooglePlayReceipt receipt)
    {
        // Only checks for a receipt; any non-null Google receipt counts as active.
        return !(receipt == null);
    }

    private bool IsActiveSubscription_Apple(AppleInAppPurchaseReceipt receipt)
    {
        if (receipt == null)
            return false;
        // Active means the expiration is later than the current UTC time and the purchase came
        // after cancellationDate; for example, a receipt expiring in ten days and bought after any
        // cancellation is active, while one bought before its cancellation is not.
        return (receipt.subscriptionExpirationDate.CompareTo(DateTime.Now.ToUniversalTime()) > 0 && receipt.purchaseDate.CompareTo(receipt.cancellationDate) > 0);
    }

    private void SaveSubscription_Google()
    {
        // Writes only on the change from false to true, so the save and UI refresh happen once per
        // new membership.
        if (!PlayerPrefs_Saves.LoadHasGoogleSubscription())
        {
            PlayerPrefs_Saves.SaveHasGoogleSubscription(true);
            PlayerPrefs.Save();
            EnableSubscription();
        }
    }

    private void SaveSubscriptionDate_Google(DateTime purchaseDate)
    {
        // A purchase made with no membership saved, or one newer than the saved one, replaces it
        // and resets the collected days to 0. A repeated or older purchase date leaves both as they are.
        if (!PlayerPrefs_Saves.LoadHasGoogleSubscription() || purchaseDate.CompareTo(PlayerPrefs_Saves.LoadSubscriptionPurchaseDate()) > 0)
        {
            PlayerPrefs_Saves.SaveSubscriptionPurchaseDate(purchaseDate);
            PlayerPrefs_Saves.SaveSubscriptionCollectedDays(0);
            PlayerPrefs.Save();
        }
    }

    private void SaveSubscriptionDate_Apple(DateTime expirationDate, DateTime purchaseDate)
    {
        // Only a later expiration replaces the saved one. With a saved expiry on day 30, a receipt
        // ending on day 60 replaces it and resets the collected days to 0, while one ending on day
        // 30 changes nothing and does not refresh the UI.
        if (expirationDate.CompareTo(PlayerPrefs_Saves.LoadSubscriptionAppleExpirationDate()) > 0)
        {
            PlayerPrefs_Saves.SaveSubscriptionAppleExpirationDate(expirationDate);
            PlayerPrefs_Saves.SaveSubscriptionPurchaseDate(purchaseDate);
            PlayerPrefs_Saves.SaveSubscriptionCollectedDays(0);
            PlayerPrefs.Save();
            EnableSubscription();
        }
    }

    /// <summary>
    /// For iOS this is true only if the saved expiration is strictly later than the current UTC
    /// time; for Google it returns the saved flag; for any other store it is always false.
    /// packagesManager must already be set.
    /// </summary>
    public bool HasSubscription()
    {
        if (packagesManager.whichStore == App_Stores.IOS)
        {
            if (PlayerPrefs_Saves.LoadSubscriptionAppleExpirationDate().CompareTo(DateTime.Now.ToUniversalTime()) > 0)
                return true;
        }
        else if (packagesManager.whichStore == App_Stores.Google)
        {
            return PlayerPrefs_Saves.LoadHasGoogleSubscription();
        }
        return false;
    }

    private void EnableSubscription()
    {
        // Updates the static cache and the VIP UI together; every state change above calls this
        // after PlayerPrefs.Save, so both reflect the stored values.
        HAS_SUBSCRIPTION = HasSubscription();
        if (HAS_SUBSCRIPTION)
        {
            uimanager.EnableVIP();
        }
        else
        {
            uimanager.DisableVIP();
        }
    }

    public void DebugIt(string msg)
    {
        // Messages get the prefix "UIAP " so they are easy to find in the log.
        if (showDebug)
            Debug.Log("UIAP " + msg);
    }
}
