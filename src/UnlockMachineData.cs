using UnityEngine;

/// <summary>
/// Serializable so each group's objects can be assigned in the inspector. The group's objects
/// appear once the player's highest machine reaches machineLevel (1-based).
/// </summary>
[System.Serializable]
public class UnlockMachineData
{
    public int machineLevel;
    public GameObject[] unlockGOs;

    public void Unlock()
    {
        for (int i = 0; i < unlockGOs.Length; i++)
        {
            unlockGOs[i].SetActive(true);
        }
    }

    public void Lock()
    {
        for (int i = 0; i < unlockGOs.Length; i++)
        {
            unlockGOs[i].SetActive(false);
        }
    }
}
