using UnityEngine;

/// <summary>
/// Which store this build is for, and each store's page for rating the game.
/// </summary>
public class PackagesManager : MonoBehaviour
{
    [Header("Store")]
    public App_Stores whichStore;

    [Header("Rate Urls")]
    public string AmazonUrlRate;
    public string GoogleUrlRate;
    public string IOSUrlRate;
}
