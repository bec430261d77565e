// Stand-in for the classic Unity Ads SDK's UnityEngine.Advertisements.ShowResult (SDK not available here).
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
