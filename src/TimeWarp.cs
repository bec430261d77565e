/*
 * Three time spans, time4Hours as 0, time1Day as 1, time2Day as 2.
 */
using UnityEngine;

public enum TimeWarp
{
    time4Hours,
    time1Day,
    time2Day
}
