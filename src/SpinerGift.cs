/*
 * Six spinner gift kinds, GOLDEN_BOX as 0 through BIG_WRAP as 5.
 */
using UnityEngine;
using UnityEngine.UI;


public enum SpinerGift
{
    GOLDEN_BOX,
    EARNINGS_BOOST,
    SPEED_BOOST,
    GEMS,
    SMALL_WRAP,
    BIG_WRAP
}
