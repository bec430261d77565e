// The billing stand-in behind the Unity IAP stand-in (not a Unity IAP type): every purchase is answered unpaid unless a test's own call marked the product paid.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        public const string DefaultPrice = "$0.99";

        // The store the stand-in plays (GooglePlay.Name or AppleAppStore.Name): it picks the
        // store-specific ids and the kind of receipt issued.
        public static string Store = GooglePlay.Name;

        private static readonly HashSet<string> paid = new HashSet<string>();
        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        private static readonly Dictionary<string, Issued> receipts = new Dictionary<string, Issued>();
        private static readonly Dictionary<string, List<Issued>> appReceipts = new Dictionary<string, List<Issued>>();
        private static int transactions;

        // Lets purchases of the product (its id or store-specific id) go through as paid.
        public static void MarkPaid(string productId)
        {
            paid.Add(productId);
        }

        // The localizedPriceString the product shows; DefaultPrice when none is set.
        public static void SetPrice(string productId, string localizedPriceString)
        {
            prices[productId] = localizedPriceString;
        }

        // Forgets paid marks, prices and issued receipts, and plays Google Play again.
        public static void Reset()
        {
            Store = GooglePlay.Name;
            paid.Clear();
            prices.Clear();
            receipts.Clear();
            appReceipts.Clear();
            lastController = null;
        }

        internal class Issued
        {
            internal string store;
            internal string productId;
            internal ProductType type;
            internal string transactionId;
            internal DateTime purchaseDate;
        }

        private static bool IsPaid(ProductDefinition definition)
        {
            return paid.Contains(definition.id) || paid.Contains(definition.storeSpecificId);
        }

        private static bool IsOwned(Product product)
        {
            return product.definition.type != ProductType.Consumable && IsPaid(product.definition);
        }

        private static Issued NewTransaction(ProductDefinition definition)
        {
            transactions++;
            return new Issued
            {
                store = Store,
                productId = definition.storeSpecificId,
                type = definition.type,
                transactionId = "standin." + transactions,
                purchaseDate = DateTime.UtcNow
            };
        }

        // A receipt in Unity IAP's JSON shape, known to the validators only because it is listed here.
        private static string IssueReceipt(ProductDefinition definition)
        {
            Issued issued = NewTransaction(definition);
            string receipt = "{\"Store\":\"" + issued.store + "\",\"TransactionID\":\"" + issued.transactionId
                + "\",\"Payload\":\"standin:" + issued.productId + "\"}";
            receipts[receipt] = issued;
            return receipt;
        }

        internal static Issued Lookup(string receipt)
        {
            Issued issued;
            return receipt != null && receipts.TryGetValue(receipt, out issued) ? issued : null;
        }

        internal static List<Issued> LookupAppReceipt(string appReceipt)
        {
            List<Issued> issued;
            return appReceipt != null && appReceipts.TryGetValue(appReceipt, out issued) ? issued : null;
        }

        internal class Controller : IStoreController
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            internal Controller(IStoreListener listener, List<ProductDefinition> definitions)
            {
                this.listener = listener;
                lastController = this;
                Product[] all = new Product[definitions.Count];
                for (int i = 0; i < all.Length; i++)
                {
                    string price;
                    if (!prices.TryGetValue(definitions[i].id, out price) && !prices.TryGetValue(definitions[i].storeSpecificId, out price))
                        price = DefaultPrice;
                    all[i] = new Product(definitions[i], new ProductMetadata(price));
                    // A paid subscription or non-consumable is already owned, so it carries its receipt.
                    if (IsOwned(all[i]))
                        all[i].receipt = IssueReceipt(definitions[i]);
                }
                products = new ProductCollection(all);
            }

            public void InitiatePurchase(string productId)
            {
                InitiatePurchase(products.WithID(productId));
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null || Array.IndexOf(products.all, product) < 0)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!IsPaid(product.definition))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = IssueReceipt(product.definition);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            // Hands every owned product to ProcessPurchase again; true when one was restored.
            internal bool Restore()
            {
                bool restored = false;
                foreach (Product product in products.all)
                {
                    if (!IsOwned(product))
                        continue;
                    restored = true;
                    product.receipt = IssueReceipt(product.definition);
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                return restored;
            }

            // The Apple app receipt: the owned products' purchases, base64 text.
            internal string AppReceipt()
            {
                List<Issued> owned = new List<Issued>();
                foreach (Product product in products.all)
                    if (IsOwned(product))
                        owned.Add(NewTransaction(product.definition));
                transactions++;
                string appReceipt = Convert.ToBase64String(Encoding.UTF8.GetBytes("standin-app-receipt." + transactions));
                appReceipts[appReceipt] = owned;
                return appReceipt;
            }
        }

        internal class Extensions : IExtensionProvider, IAppleExtensions
        {
            private readonly Controller controller;

            internal Extensions(Controller controller)
            {
                this.controller = controller;
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                object extension = this;
                return extension is T ? (T)extension : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                bool restored = controller.Restore();
                if (callback != null)
                    callback(restored);
            }
        }

        // Reached through ConfigurationBuilder.Configure<IAppleConfiguration>().
        internal class AppleConfiguration : IAppleConfiguration
        {
            public string appReceipt
            {
                get { return Store == AppleAppStore.Name && lastController != null ? lastController.AppReceipt() : null; }
            }
        }

        // The controller of the last Initialize, whose products the app receipt lists.
        private static Controller lastController;
    }
}
