// Stand-in for the classic Unity Ads SDK's UnityEngine.Advertisements.Advertisement (SDK not available here): ready once initialized, a shown ad prints a line and reports finished.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        private static bool isInitialized;

        // The placements shown so far, in order, so a test can see which ads the game showed
        // (an interstitial gives the game no callback). A test may Clear it.
        public static readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        // Every placement is ready once Initialize has been called.
        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        // The ad "plays" at once, printed as a line: the callback hears Finished (Failed before Initialize).
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Shown.Add(placementId);
            ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            System.Console.WriteLine("Advertisement: " + placementId + ", " + result);
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(result);
        }
    }
}
