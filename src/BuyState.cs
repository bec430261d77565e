/*
 * Three payment kinds; default(BuyState) is Gold, the first member, valued 0.
 */
using UnityEngine;


   public enum BuyState
    {
        Gold,
        Gems,
        Ad
    }
