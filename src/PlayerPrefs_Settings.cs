/*
 * Stores the player's settings, with the name, sound, music, tutorial and rate-popup values in
 * PlayerPrefs and the main machine in SPrefs. Settings_Creation writes a default for each missing
 * key and counts them, and it flushes PlayerPrefs only when all six were created. Each bool is
 * kept as 1 or 0, and only a stored 1 reads back as true.
 */
using UnityEngine;
using WiseSavePlayerPrefs;

public class PlayerPrefs_Settings
{
    //String
    private const string PlayerName = "PlayerName";

    //bool -> int
    private const string SoundSetUp = "SoundSetUp";

    //bool -> int
    private const string MusicSetUp = "MusicSetUp";

    //int (0, 1, 2, etc)
    private const string MainMachine = "MainMachine";

    //int
    private const string TutorialProgress = "TutorialProgress";

    //bool -> int
    private const string CanShowRatePopUp = "CanShowRatePopUp";

    //Check if it is first time running the game. If it is, it creates the saves
    public static void Settings_Creation()
    {
        // Counts the keys created in this call, which is then compared against all six.
        int tempValue = 0;

        //String
        if (!PlayerPrefs.HasKey(PlayerName))
        {
            PlayerPrefs_Settings.SavePlayerName("Player");
            tempValue++;
        }

        //bool -> int
        if (!PlayerPrefs.HasKey(SoundSetUp))
        {
            PlayerPrefs_Settings.SaveSoundSetUp(true);
            tempValue++;
        }

        //bool -> int
        if (!PlayerPrefs.HasKey(MusicSetUp))
        {
            PlayerPrefs_Settings.SaveMusicSetUp(true);
            tempValue++;
        }

        //int (0, 1, 2, etc)
        if (!SPrefs.HasKey(MainMachine))
        {
            // The main machine defaults to 1.
            PlayerPrefs_Settings.SaveMainMachine(1);
            tempValue++;
        }

        //int
        if (!PlayerPrefs.HasKey(TutorialProgress))
        {
            // A new save starts its tutorial progress at 0.
            PlayerPrefs_Settings.SaveTutorialProgress(0);
            tempValue++;
        }

        //bool -> int
        if (!PlayerPrefs.HasKey(CanShowRatePopUp))
        {
            PlayerPrefs_Settings.SaveCanShowRatePopUp(true);
            tempValue++;
        }

        // The log and flush only run on a fully fresh install; if only some keys were missing,
        // they are set but not flushed here.
        if (tempValue == 6)
        {
            Debug.Log("PlayerPrefs Settings Created");
            PlayerPrefs.Save();
        }
    }

    public static void SavePlayerName(string tempName)
    {
        PlayerPrefs.SetString(PlayerName, tempName);
    }

    public static string LoadPlayerName()
    {
        return PlayerPrefs.GetString(PlayerName);
    }

    public static void SaveSoundSetUp(bool status)
    {
        int saveTemp = status ? 1 : 0;
        PlayerPrefs.SetInt(SoundSetUp, saveTemp);
    }

    public static bool LoadSoundSetUp()
    {
        // Only a stored 1 means sound is on; a missing key reads as 0, which gives false.
        bool tempBool = PlayerPrefs.GetInt(SoundSetUp) == 1 ? true : false;
        return tempBool;
    }

    public static void SaveMusicSetUp(bool status)
    {
        int saveTemp = status ? 1 : 0;
        PlayerPrefs.SetInt(MusicSetUp, saveTemp);
    }

    public static bool LoadMusicSetUp()
    {
        bool tempBool = PlayerPrefs.GetInt(MusicSetUp) == 1 ? true : false;
        return tempBool;
    }

    //MainMachine
    public static void SaveMainMachine(int tempMachine)
    {
        SPrefs.SetInt(MainMachine, tempMachine);
    }

    public static int LoadMainMachine()
    {
        return SPrefs.GetInt(MainMachine);
    }

    //Tutorial Progress
    public static void SaveTutorialProgress(int tempState)
    {
        PlayerPrefs.SetInt(TutorialProgress, tempState);
    }

    public static int LoadTutorialProgress()
    {
        return PlayerPrefs.GetInt(TutorialProgress);
    }

    public static void SaveCanShowRatePopUp(bool status)
    {
        int saveTemp = status ? 1 : 0;
        PlayerPrefs.SetInt(CanShowRatePopUp, saveTemp);
    }

    public static bool LoadShowRatePopUp()
    {
        bool tempBool = PlayerPrefs.GetInt(CanShowRatePopUp) == 1 ? true : false;
        return tempBool;
    }
}
