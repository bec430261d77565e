// Stand-in for the classic Unity Ads SDK's UnityEngine.Advertisements.ShowOptions (SDK not available here).
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}
