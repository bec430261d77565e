/*
 * Three present kinds; inserting a member earlier would shift the later integers.
 */
using UnityEngine;

public enum PresentType
{
    NORMAL,
    GIFT,
    GOLDEN_GIFT
}
