using UnityEngine;

/// <summary>
/// Counts the player's machine purchases and, after enough of them, turns a shop row into an ad
/// purchase. The count starts again once that ad has been watched.
/// </summary>
public class MachineAdManager : MonoBehaviour
{
    /// <summary>
    /// Debug mode shortens the game's waits (see ExtraGiftManager). Off in a release build.
    /// </summary>
    public static bool DEBUG_VALUES = false;

    [Header("REFERENCES")]
    public Game_Manager game_Manager;

    [Header("VALUES")]
    public int movesForAd = 10;

    private int moves;

    /// <summary>
    /// Every purchase past the threshold offers the ad machine again, since the offer needs the
    /// highest machine to be high enough and may not have been possible at the threshold itself.
    /// </summary>
    public void PlayerMadeMove()
    {
        moves++;
        if (moves >= movesForAd)
        {
            game_Manager.CheckGetMachineForWatchAd();
        }
    }

    public void AdGiven()
    {
        moves = 0;
    }
}
