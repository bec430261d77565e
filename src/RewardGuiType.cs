/*
 * Six reward display kinds, numbered 0 to 5 in listed order.
 */
using UnityEngine;

public enum RewardGuiType
{
    Speed_Boost,
    Earnings_Boost,
    Golden_Box,
    Gems,
    Gold,
    Machine
}
