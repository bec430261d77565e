// Stand-in for Unity IAP's UnityEngine.Purchasing.UnityPurchasing (Unity IAP not available here): answers at once through the billing stand-in.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // Answers OnInitialized straight away with the builder's products.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.Controller controller = new StandInStore.Controller(listener, builder.products);
            listener.OnInitialized(controller, new StandInStore.Extensions(controller));
        }
    }
}
