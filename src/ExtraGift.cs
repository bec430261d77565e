/*
 * Two extra-gift kinds, EarningsBoost as 0 and PremiumBox as 1.
 */
using UnityEngine;

public enum ExtraGift
{
    EarningsBoost,
    PremiumBox
}
