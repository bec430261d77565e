/*
 * Keeps progress for two date-reset quests and five machine-level quests, each stored under its
 * own key as a "completed,temp" text pair, plus a start date for each date-reset quest.
 * Saves_Creation writes "0,0" and today's date for any missing key, then runs both date checks.
 * Save_* methods add to the temp count, Claim_* methods add one to the completed count and zero
 * the temp count, and Load_* methods split the pair back into two strings. Only the merge and ads
 * quests are reset by date, and only once they have been claimed at least once.
 */
using System;
using UnityEngine;
using WiseSavePlayerPrefs;

public class PlayerPrefs_Quests
{
    /// <summary>
    /// This one character both joins and splits every pair, so it must stay a single character for
    /// Convert.ToChar to work.
    /// </summary>
    private const string separator = ",";

    //Merge_Machines X,X -> 0 {How many times completed quest}, 1 {Temp value}
    private const string Merge_Machines = "Merge_Machines";

    //Watch_Ads X,X -> 0 {How many times completed quest}, 1 {Temp value}
    private const string Watch_Ads = "Watch_Ads";

    //Get_LvL_X_Machines X,X -> 0 {How many times completed quest}, 1 {Temp value}
    private const string Get_LvL_4_Machines = "GetLvL4Machines";
    private const string Get_LvL_8_Machines = "Get_LvL_8_Machines";
    private const string Get_LvL_12_Machines = "Get_LvL_12_Machines";
    private const string Get_LvL_17_Machines = "Get_LvL_17_Machines";
    private const string Get_LvL_24_Machines = "Get_LvL_24_Machines";

    /// <summary>
    /// These keys hold a start date as DateTime.ToString text, written and read back in the current
    /// culture's format.
    /// </summary>
    private const string Merge_Machines_Started = "Merge_Machines_Started";
    private const string Watch_Ads_Started = "Watch_Ads_Started";

    public static void Saves_Creation()
    {
        // Counts how many keys this call creates. The log and the explicit PlayerPrefs.Save only
        // run when all nine were missing.
        int tempValue = 0;

        //X,X -> 0 {How many times completed quest}, 1 {Temp value}
        if (!SPrefs.HasKey(Merge_Machines))
        {
            // Int-plus-string concatenation gives the pair "0,0".
            SPrefs.SetString(Merge_Machines, 0 + separator + 0);
            tempValue++;
        }

        if (!SPrefs.HasKey(Watch_Ads))
        {
            SPrefs.SetString(Watch_Ads, 0 + separator + 0);
            tempValue++;
        }

        if (!SPrefs.HasKey(Get_LvL_4_Machines))
        {
            SPrefs.SetString(Get_LvL_4_Machines, 0 + separator + 0);
            tempValue++;
        }

        if (!SPrefs.HasKey(Get_LvL_8_Machines))
        {
            SPrefs.SetString(Get_LvL_8_Machines, 0 + separator + 0);
            tempValue++;
        }

        if (!SPrefs.HasKey(Get_LvL_12_Machines))
        {
            SPrefs.SetString(Get_LvL_12_Machines, 0 + separator + 0);
            tempValue++;
        }

        if (!SPrefs.HasKey(Get_LvL_17_Machines))
        {
            SPrefs.SetString(Get_LvL_17_Machines, 0 + separator + 0);
            tempValue++;
        }

        if (!SPrefs.HasKey(Get_LvL_24_Machines))
        {
            SPrefs.SetString(Get_LvL_24_Machines, 0 + separator + 0);
            tempValue++;
        }

        if (!SPrefs.HasKey(Merge_Machines_Started))
        {
            // Stores today at midnight, so the date check does not reset the quest again on the
            // same day.
            Save_Merge_Machines_Started(DateTime.Now.Date);
            tempValue++;
        }

        if (!SPrefs.HasKey(Watch_Ads_Started))
        {
            Save_Watch_Ads_Started(DateTime.Now.Date);
            tempValue++;
        }

        if (tempValue == 9)
        {
            Debug.Log("Quests Saves Created");
            PlayerPrefs.Save();
        }

        // The date checks run after creation, so every key they load exists.
        Check_Reset_Merge_Machines();
        Check_Reset_Watch_Ads();
    }

    //Merge_Machines
    public static void Claim_Merge_Machines()
    {
        // A new day's reset runs before the claim is counted, so the claim is kept.
        Check_Reset_Merge_Machines();
        // Example: a stored "2,5" becomes "3,0" after a claim.
        string[] tempCode = Load_Merge_Machines();
        tempCode[0] = (Convert.ToInt32(tempCode[0]) + 1).ToString();
        tempCode[1] = (0).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Merge_Machines, tempSave);
    }

    /// <summary>
    /// Adds tempValue to the second part; for example, "1,3" with 2 becomes "1,5". A part that is
    /// not an integer makes Convert.ToInt32 throw.
    /// </summary>
    public static void Save_Merge_Machines(int tempValue)
    {
        string[] tempCode = Load_Merge_Machines();
        tempCode[1] = (Convert.ToInt32(tempCode[1]) + tempValue).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Merge_Machines, tempSave);
    }

    public static string[] Load_Merge_Machines()
    {
        // Returns both parts as strings, and callers index them as [0] and [1].
        string[] temp = SPrefs.GetString(Merge_Machines).Split(Convert.ToChar(separator));
        return temp;
    }

    /// <summary>
    /// A current date later than the stored start date moves the start date to today, and resets
    /// the quest if it was claimed at least once. Unclaimed progress carries over across days.
    /// </summary>
    public static void Check_Reset_Merge_Machines()
    {
        int questReadytoClaim = Convert.ToInt32(Load_Merge_Machines()[0]);
        DateTime lastTime = Load_Merge_Machines_Started();
        DateTime tempTime = DateTime.Now.Date;

        // Only calendar days are compared, so the 10th against the 11th resets, while a later time
        // on the same day does not.
        if (tempTime > lastTime.Date)
        {
            // Example: on a new day, "1,4" is set back to "0,0", while "0,4" is kept so that
            // unclaimed progress carries over.
            if (questReadytoClaim > 0) SPrefs.SetString(Merge_Machines, 0 + separator + 0);
            Save_Merge_Machines_Started(tempTime);
            PlayerPrefs.Save();
        }
    }

    //Watch_Ads
    public static void Claim_Watch_Ads()
    {
        // As with the merge quest, a new day's reset runs before the claim, so the claim is not
        // wiped by it.
        Check_Reset_Watch_Ads();
        string[] tempCode = Load_Watch_Ads();
        tempCode[0] = (Convert.ToInt32(tempCode[0]) + 1).ToString();
        tempCode[1] = (0).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Watch_Ads, tempSave);
    }

    public static void Save_Watch_Ads(int tempValue)
    {
        string[] tempCode = Load_Watch_Ads();
        tempCode[1] = (Convert.ToInt32(tempCode[1]) + tempValue).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Watch_Ads, tempSave);
    }

    public static string[] Load_Watch_Ads()
    {
        string[] temp = SPrefs.GetString(Watch_Ads).Split(Convert.ToChar(separator));
        return temp;
    }

    public static void Check_Reset_Watch_Ads()
    {
        // Uses the same rule as the merge check: a new day moves the start date to today, and the
        // pair is cleared only if the completed count is above zero.
        int questReadytoClaim = Convert.ToInt32(Load_Watch_Ads()[0]);
        DateTime lastTime = Load_Watch_Ads_Started();
        DateTime tempTime = DateTime.Now.Date;

        if (tempTime > lastTime.Date)
        {
            if (questReadytoClaim > 0) SPrefs.SetString(Watch_Ads, 0 + separator + 0);
            Save_Watch_Ads_Started(tempTime);
            PlayerPrefs.Save();
        }
    }

    //Get_LvL_4_Machines
    public static void Claim_Get_LvL_4_Machines()
    {
        // Example: "0,7" becomes "1,0".
        string[] tempCode = Load_Get_LvL_4_Machines();
        tempCode[0] = (Convert.ToInt32(tempCode[0]) + 1).ToString();
        tempCode[1] = (0).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Get_LvL_4_Machines, tempSave);
    }

    /// <summary>
    /// Adds to the temp count the same way as Save_Merge_Machines.
    /// </summary>
    public static void Save_Get_LvL_4_Machines(int tempValue)
    {
        string[] tempCode = Load_Get_LvL_4_Machines();
        tempCode[1] = (Convert.ToInt32(tempCode[1]) + tempValue).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Get_LvL_4_Machines, tempSave);
    }

    public static string[] Load_Get_LvL_4_Machines()
    {
        string[] temp = SPrefs.GetString(Get_LvL_4_Machines).Split(Convert.ToChar(separator));
        return temp;
    }

    //Get_LvL_8_Machines
    public static void Claim_Get_LvL_8_Machines()
    {
        string[] tempCode = Load_Get_LvL_8_Machines();
        tempCode[0] = (Convert.ToInt32(tempCode[0]) + 1).ToString();
        tempCode[1] = (0).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Get_LvL_8_Machines, tempSave);
    }

    public static void Save_Get_LvL_8_Machines(int tempValue)
    {
        string[] tempCode = Load_Get_LvL_8_Machines();
        tempCode[1] = (Convert.ToInt32(tempCode[1]) + tempValue).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Get_LvL_8_Machines, tempSave);
    }

    public static string[] Load_Get_LvL_8_Machines()
    {
        string[] temp = SPrefs.GetString(Get_LvL_8_Machines).Split(Convert.ToChar(separator));
        return temp;
    }

    //Get_LvL_12_Machines
    public static void Claim_Get_LvL_12_Machines()
    {
        string[] tempCode = Load_Get_LvL_12_Machines();
        tempCode[0] = (Convert.ToInt32(tempCode[0]) + 1).ToString();
        tempCode[1] = (0).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Get_LvL_12_Machines, tempSave);
    }

    public static void Save_Get_LvL_12_Machines(int tempValue)
    {
        string[] tempCode = Load_Get_LvL_12_Machines();
        tempCode[1] = (Convert.ToInt32(tempCode[1]) + tempValue).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Get_LvL_12_Machines, tempSave);
    }

    public static string[] Load_Get_LvL_12_Machines()
    {
        string[] temp = SPrefs.GetString(Get_LvL_12_Machines).Split(Convert.ToChar(separator));
        return temp;
    }

    //Get_LvL_17_Machines
    public static void Claim_Get_LvL_17_Machines()
    {
        string[] tempCode = Load_Get_LvL_17_Machines();
        tempCode[0] = (Convert.ToInt32(tempCode[0]) + 1).ToString();
        tempCode[1] = (0).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Get_LvL_17_Machines, tempSave);
    }

    public static void Save_Get_LvL_17_Machines(int tempValue)
    {
        string[] tempCode = Load_Get_LvL_17_Machines();
        tempCode[1] = (Convert.ToInt32(tempCode[1]) + tempValue).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Get_LvL_17_Machines, tempSave);
    }

    public static string[] Load_Get_LvL_17_Machines()
    {
        string[] temp = SPrefs.GetString(Get_LvL_17_Machines).Split(Convert.ToChar(separator));
        return temp;
    }

    //Get_LvL_24_Machines
    public static void Claim_Get_LvL_24_Machines()
    {
        string[] tempCode = Load_Get_LvL_24_Machines();
        tempCode[0] = (Convert.ToInt32(tempCode[0]) + 1).ToString();
        tempCode[1] = (0).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Get_LvL_24_Machines, tempSave);
    }

    public static void Save_Get_LvL_24_Machines(int tempValue)
    {
        string[] tempCode = Load_Get_LvL_24_Machines();
        tempCode[1] = (Convert.ToInt32(tempCode[1]) + tempValue).ToString();
        string tempSave = string.Join(separator, tempCode);
        SPrefs.SetString(Get_LvL_24_Machines, tempSave);
    }

    public static string[] Load_Get_LvL_24_Machines()
    {
        string[] temp = SPrefs.GetString(Get_LvL_24_Machines).Split(Convert.ToChar(separator));
        return temp;
    }

    //Merge_Machines_Started
    public static void Save_Merge_Machines_Started(DateTime tempDate)
    {
        // Stored as culture-formatted text; Load_Merge_Machines_Started parses it back with
        // TryParse.
        SPrefs.SetString(Merge_Machines_Started, tempDate.ToString());
    }

    public static DateTime Load_Merge_Machines_Started()
    {
        DateTime tempDate = DateTime.Now;
        // On a failed parse, TryParse sets the result to DateTime.MinValue, so the date check then
        // sees today as a later day and resets.
        DateTime.TryParse(SPrefs.GetString(Merge_Machines_Started), out tempDate);
        return tempDate;
    }

    //Watch_Ads_Started
    public static void Save_Watch_Ads_Started(DateTime tempDate)
    {
        SPrefs.SetString(Watch_Ads_Started, tempDate.ToString());
    }

    public static DateTime Load_Watch_Ads_Started()
    {
        DateTime tempDate = DateTime.Now;
        // Same parse rule as Load_Merge_Machines_Started: unreadable text yields
        // DateTime.MinValue.
        DateTime.TryParse(SPrefs.GetString(Watch_Ads_Started), out tempDate);
        return tempDate;
    }
}
