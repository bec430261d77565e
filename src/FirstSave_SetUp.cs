/*
 * On Awake, creates any missing settings, quest and save keys, then creates one key per parking
 * slot and per machine cost, with counts taken from the game manager.
 */
using UnityEngine;

public class FirstSave_SetUp : MonoBehaviour
{
    [Header("References")]
    public Game_Manager game_Manager;

    private void Awake()
    {
        PlayerPrefs_Settings.Settings_Creation();
        PlayerPrefs_Quests.Saves_Creation();
        PlayerPrefs_Saves.Saves_Creation();

        // Only slots and machine costs with no key yet are set; existing values are kept.
        PlayerPrefs_Saves.SetParkingSlots(game_Manager.parkingSlots);
        PlayerPrefs_Saves.SetMachineCosts(game_Manager.MachinesValues.Length);
    }
}
