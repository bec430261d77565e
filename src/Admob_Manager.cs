using UnityEngine;

/// <summary>
/// The scene holds this manager, but nothing calls it: the game's ads run through
/// UnityAds_Manager.
/// </summary>
public class Admob_Manager : MonoBehaviour
{
}
