/*
 * Two enum values, WatchAds_Btn as 0 and Gems_Btn as 1, in declared order.
 */
using UnityEngine;


    public enum BoostButtonPressed
    {
        WatchAds_Btn,
        Gems_Btn
    }
