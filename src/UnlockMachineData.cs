using UnityEngine;

/// <summary>
/// Serializable so each group's objects can be assigned in the inspector. The group's objects
/// appear once the player's highest machine reaches machineLevel (1-based); showing and hiding
/// them works as for the tutorial's groups.
/// </summary>
[System.Serializable]
public class UnlockMachineData : UnlockTutorialData
{
    public int machineLevel;
}
