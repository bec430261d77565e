/*
 * Five ad-button kinds whose integer values follow declaration order, 0 to 4.
 */
using UnityEngine;

public enum LastPressed_AdButton
{
    SpeedBoost2X,
    OfflineEarnings2X,
    ShopMachine,
    Spin,
    ExtraGift
}
