// Stand-in for Unity IAP's UnityEngine.Purchasing.Security CrossPlatformValidator and AppleValidator (Unity IAP not available here): they accept only receipts the billing stand-in issued.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        private readonly string appBundleId;

        /// <summary>
        /// Both keys are ignored here, while Unity IAP's validator checks receipt signatures
        /// against them.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            StandInStore.Issued issued = StandInStore.Lookup(unityIAPReceipt);
            if (issued == null)
                throw new IAPSecurityException("Receipt not issued by the billing stand-in.");
            if (issued.store == GooglePlay.Name)
            {
                return new IPurchaseReceipt[]
                {
                    new GooglePlayReceipt
                    {
                        productID = issued.productId,
                        purchaseDate = issued.purchaseDate,
                        transactionID = issued.transactionId,
                        packageName = appBundleId,
                        purchaseToken = issued.transactionId,
                        purchaseState = GooglePurchaseState.Purchased
                    }
                };
            }
            if (issued.store == AppleAppStore.Name)
                return new IPurchaseReceipt[] { AppleValidator.ToReceipt(issued) };
            throw new IAPSecurityException("Store not supported: " + issued.store);
        }
    }

    public class AppleValidator
    {
        /// <summary>
        /// The certificate is ignored, unlike in Unity IAP.
        /// </summary>
        public AppleValidator(byte[] appleRootCertificate)
        {
        }

        public AppleReceipt Validate(byte[] receiptData)
        {
            List<StandInStore.Issued> issued = StandInStore.LookupAppReceipt(Convert.ToBase64String(receiptData));
            if (issued == null)
                throw new IAPSecurityException("App receipt not issued by the billing stand-in.");
            return new AppleReceipt { inAppPurchaseReceipts = issued.ConvertAll(ToReceipt).ToArray() };
        }

        // A subscription runs 30 days from its purchase; nothing is cancelled.
        internal static AppleInAppPurchaseReceipt ToReceipt(StandInStore.Issued issued)
        {
            bool subscription = issued.type == ProductType.Subscription;
            return new AppleInAppPurchaseReceipt
            {
                productID = issued.productId,
                purchaseDate = issued.purchaseDate,
                transactionID = issued.transactionId,
                originalTransactionIdentifier = issued.transactionId,
                originalPurchaseDate = issued.purchaseDate,
                subscriptionExpirationDate = subscription ? issued.purchaseDate.AddDays(30) : DateTime.MinValue,
                cancellationDate = DateTime.MinValue,
                productType = (int)issued.type,
                quantity = 1
            };
        }
    }
}
