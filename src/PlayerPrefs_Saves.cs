using System;
using UnityEngine;
using WiseSavePlayerPrefs;

public class PlayerPrefs_Saves
{
    //Character Level (1)
    private const string PlayerLevel = "PlayerLevel";

    //Character Exp (0.00)
    private const string PlayerExp = "PlayerExp";

    //Some int
    private const string Gems = "Gems";
    private const string Gold = "Gold";

    //Total amount of gold every played
    private const string TotalGold = "TotalGold";

    //Some int
    private const string GoldenPresents = "GoldenPresents";

    //DateTime.Now
    private const string QuitTime = "QuitTime";

    //DateTime.Now
    private const string SubscriptionAppleExpirationDate = "SubscriptionExpirationDate";

    //DateTime.Now
    private const string SubscriptionPurchaseDate = "SubscriptionPurchaseDate";

    //int
    private const string SubscriptionCollectedDays = "SubscriptionCollectedDays";

    //Some int
    private const string HasSubscriptionGoogle = "HasSubscriptionGoogle";

    //Some int
    private const string SpeedBoost = "SpeedBoost";

    //Some int
    private const string CostReduction = "CostReduction";

    //Saves ParkingSlot0, 1, 2, etc
    //MachineID
    private const string ParkingSlot = "ParkingSlot";

    //Saves MachineCost0, 1, 2, etc
    //Cost Reduction Level (0, 1, 2, 3, 4)
    private const string MachineCost = "MachineCost";

    //Some int
    private const string HighestMachine = "HighestMachine";

    private const string RunOnlyOnce = "RunOnlyOnce";

    private const string FacebookReward = "FacebookReward";

    private const string TwitterReward = "TwitterReward";

    private const string CanShowAds = "CanShowAds";

    /// <summary>
    /// Used both as the first-run spin count and as the value ResetSpinsCounter restores.
    /// </summary>
    public const int spinsCounterStart = 3;
    private const string SpinsCounter = "SpinsCounter";
    private const string SpinTime = "SpinTime";

    //Check if it is first time running the game. If it is, it creates the saves
    public static void Saves_Creation()
    {
        //Character Level (1)
        if (!SPrefs.HasKey(PlayerLevel))
        {
            // A new save starts at level 1.
            SPrefs.SetInt(PlayerLevel, 1);
        }

        //Character Exp (0.00)
        if (!SPrefs.HasKey(PlayerExp))
        {
            // Exp and gold are kept as text so that double values can be stored, and LoadPlayerExp
            // and LoadGold convert them back.
            SPrefs.SetString(PlayerExp, 0.ToString());
        }

        if (!SPrefs.HasKey(Gems))
        {
            SPrefs.SetInt(Gems, 0);
        }

        if (!SPrefs.HasKey(Gold))
        {
            // A new save starts with 1500 gold.
            SPrefs.SetString(Gold, 1500.ToString());
        }

        if (!SPrefs.HasKey(TotalGold))
        {
            SPrefs.SetString(TotalGold, 0.ToString());
        }

        if (!SPrefs.HasKey(GoldenPresents))
        {
            SPrefs.SetInt(GoldenPresents, 0);
        }

        //Quit Time
        if (!SPrefs.HasKey(QuitTime))
        {
            // The first quit time is the moment the save was created.
            PlayerPrefs_Saves.SaveQuitTime(DateTime.Now);
        }

        if (!SPrefs.HasKey(SpeedBoost))
        {
            SPrefs.SetInt(SpeedBoost, 0);
        }

        if (!SPrefs.HasKey(CostReduction))
        {
            SPrefs.SetInt(CostReduction, 0);
        }

        if (!SPrefs.HasKey(HighestMachine))
        {
            // The highest machine starts at 1.
            PlayerPrefs_Saves.SaveHighestMachine(1);
        }

        if (!SPrefs.HasKey(RunOnlyOnce))
        {
            // These four flags all start as true.
            PlayerPrefs_Saves.SaveRunOnlyOnce(true);
        }

        if (!SPrefs.HasKey(FacebookReward))
        {
            PlayerPrefs_Saves.SaveFacebookReward(true);
        }

        if (!SPrefs.HasKey(TwitterReward))
        {
            PlayerPrefs_Saves.SaveTwitterReward(true);
        }

        if (!SPrefs.HasKey(CanShowAds))
        {
            PlayerPrefs_Saves.SaveCanShowAds(true);
        }

        if (!PlayerPrefs.HasKey(SpinsCounter))
        {
            // Save and Load for spins use PlayerPrefs, so the key is checked there too.
            PlayerPrefs.SetInt(SpinsCounter, spinsCounterStart);
        }

        if (!PlayerPrefs.HasKey(SpinTime))
        {
            // SaveSpinTime writes to PlayerPrefs, which matches the PlayerPrefs check above.
            SaveSpinTime(DateTime.Now);
        }

        // This flush always runs, unlike the settings and quest creators, which only flush when
        // every key was new.
        PlayerPrefs.Save();
    }

    /// <summary> Temp level must not be a total level, but an amount to increase the current level </summary>
    public static void SavePlayerLevel(int tempLevel)
    {
        // Adds to the stored level; for example, level 3 with tempLevel 2 becomes 5.
        int tempCurrentLevel = PlayerPrefs_Saves.LoadPlayerLevel();
        tempCurrentLevel = tempCurrentLevel + tempLevel;
        SPrefs.SetInt(PlayerLevel, tempCurrentLevel);
    }

    public static int LoadPlayerLevel()
    {
        return SPrefs.GetInt(PlayerLevel);
    }

    public static void SavePlayerExp(double tempExp)
    {
        SPrefs.SetString(PlayerExp, tempExp.ToString());
    }

    public static double LoadPlayerExp()
    {
        return Convert.ToDouble(SPrefs.GetString(PlayerExp));
    }

    public static void SaveGems(int tempGems)
    {
        // Adds to the stored count, so a negative amount lowers it; for example, 10 with -4 gives
        // 6.
        int amount = PlayerPrefs_Saves.LoadGems();
        amount += tempGems;
        SPrefs.SetInt(Gems, amount);
    }

    public static int LoadGems()
    {
        return SPrefs.GetInt(Gems);
    }

    /// <summary>
    /// Overwrites the balance, whereas SaveTotalGold adds to its total.
    /// </summary>
    public static void SaveGold(double tempGold)
    {
        SPrefs.SetString(Gold, tempGold.ToString());
    }

    public static double LoadGold()
    {
        return Convert.ToDouble(SPrefs.GetString(Gold));
    }

    public static void SaveTotalGold(double tempGold)
    {
        // Example: a total of 2000 with 500 becomes 2500.
        double amount = PlayerPrefs_Saves.LoadTotalGold();
        amount += tempGold;
        SPrefs.SetString(TotalGold, amount.ToString());
    }

    public static double LoadTotalGold()
    {
        return Convert.ToDouble(SPrefs.GetString(TotalGold));
    }

    public static void SaveGoldenPresents(int presents)
    {
        SPrefs.SetInt(GoldenPresents, presents);
    }

    public static int LoadGoldenPresents()
    {
        return SPrefs.GetInt(GoldenPresents);
    }

    public static void SaveQuitTime(DateTime tempDate)
    {
        SPrefs.SetString(QuitTime, tempDate.ToString());
    }

    public static DateTime LoadQuitTime()
    {
        DateTime tempDate;
        // A failed parse writes DateTime.MinValue, so the fallback to now is set afterwards.
        if (!DateTime.TryParse(SPrefs.GetString(QuitTime), out tempDate))
        {
            tempDate = DateTime.Now;
        }
        return tempDate;
    }

    public static void SaveSubscriptionAppleExpirationDate(DateTime tempDate)
    {
        SPrefs.SetString(SubscriptionAppleExpirationDate, tempDate.ToString());
    }

    public static DateTime LoadSubscriptionAppleExpirationDate()
    {
        // On a failed parse, TryParse replaces this initial value with DateTime.MinValue.
        DateTime tempDate = DateTime.Now.ToUniversalTime();
        DateTime.TryParse(SPrefs.GetString(SubscriptionAppleExpirationDate), out tempDate);
        return tempDate;
    }

    public static void SaveSubscriptionPurchaseDate(DateTime tempDate)
    {
        SPrefs.SetString(SubscriptionPurchaseDate, tempDate.ToString());
    }

    public static DateTime LoadSubscriptionPurchaseDate()
    {
        DateTime tempDate;
        // A failed parse writes DateTime.MinValue, so the fallback to now is set afterwards.
        if (!DateTime.TryParse(SPrefs.GetString(SubscriptionPurchaseDate), out tempDate))
        {
            tempDate = DateTime.Now;
        }
        return tempDate;
    }

    public static void SaveSubscriptionCollectedDays(int days)
    {
        SPrefs.SetInt(SubscriptionCollectedDays, days);
    }

    public static int LoadSubscriptionCollectedDays()
    {
        return SPrefs.GetInt(SubscriptionCollectedDays);
    }

    public static void SaveHasGoogleSubscription(bool has)
    {
        // Stored in PlayerPrefs rather than SPrefs, so it must be read back through PlayerPrefs
        // too.
        PlayerPrefs.SetInt(HasSubscriptionGoogle, has ? 1 : 0);
    }

    public static bool LoadHasGoogleSubscription()
    {
        // A missing key reads as 0 from PlayerPrefs.GetInt, so the answer is false.
        return PlayerPrefs.GetInt(HasSubscriptionGoogle) == 1;
    }

    public static void SaveSpeedBoost(int tempLevel)
    {
        SPrefs.SetInt(SpeedBoost, tempLevel);
    }

    public static int LoadSpeedBoost()
    {
        return SPrefs.GetInt(SpeedBoost);
    }

    //0%, 10%, 25%, 60%, 100% || Total boost speed
    public static float GetSpeedBoostValues(int tempLevel)
    {
        // Levels 0 to 4 map to 0, 0.1, 0.25, 0.6 and 1; any other level also returns 1.
        if (tempLevel == 0)
        {
            return 0f;
        }
        else if (tempLevel == 1)
        {
            return 0.1f;
        }
        else if (tempLevel == 2)
        {
            return 0.25f;
        }
        else if (tempLevel == 3)
        {
            return 0.6f;
        }
        else if (tempLevel == 4)
        {
            return 1f;
        }

        return 1f;
    }

    public static void SaveCostReduction(int tempLevel)
    {
        SPrefs.SetInt(CostReduction, tempLevel);
    }

    public static int LoadCostReduction()
    {
        return SPrefs.GetInt(CostReduction);
    }

    //0%, 10%, 25%, 45%, 70% || Total Cost Reduction
    public static float GetCostReductionValues(int tempLevel)
    {
        // Levels 1 to 4 return negative fractions, such as -0.25 for level 2; any level outside 0
        // to 4 returns a positive 1.
        if (tempLevel == 0)
        {
            return 0f;
        }
        else if (tempLevel == 1)
        {
            return -0.1f;
        }
        else if (tempLevel == 2)
        {
            return -0.25f;
        }
        else if (tempLevel == 3)
        {
            return -0.45f;
        }
        else if (tempLevel == 4)
        {
            return -0.7f;
        }

        return 1f;
    }

    /// <summary>
    /// Example: with 3 slots, keys ParkingSlot0 to ParkingSlot2 are created as 0 when absent, and
    /// existing slots are kept.
    /// </summary>
    public static void SetParkingSlots(int parkingSlots)
    {
        for (int i = 0; i < parkingSlots; i++)
        {
            string saveTemp = GetParkingSlot(i);

            if (!SPrefs.HasKey(saveTemp))
            {
                SaveParkingSlot(i, 0);
            }
        }
    }

    public static string GetParkingSlot(int tempIndex)
    {
        // Builds the key from the base name and index; for example, index 2 gives "ParkingSlot2".
        return ParkingSlot + tempIndex;
    }

    public static void SaveParkingSlot(int tempParkingSlotID, int tempMachineID)
    {
        string tempString = GetParkingSlot(tempParkingSlotID);
        SPrefs.SetInt(tempString, tempMachineID);
    }

    public static int LoadParkingSlot(int tempParkingSlotID)
    {
        string tempString = GetParkingSlot(tempParkingSlotID);
        int check = SPrefs.GetInt(tempString);
        return check;
    }

    public static void SetMachineCosts(int machineCount)
    {
        // i holds the machine count and j walks the indices 0 to count minus 1.
        for (int i = machineCount, j = 0; j < i; j++)
        {
            string tempString = PlayerPrefs_Saves.GetMachineCost(j);

            if (!SPrefs.HasKey(tempString))
            {
                PlayerPrefs_Saves.SaveMachineCost(j, 0);
            }
        }
    }

    public static string GetMachineCost(int tempIndex)
    {
        return MachineCost + tempIndex;
    }

    /// <summary>
    /// Adds to the stored level rather than replacing it; for example, level 1 with tempLevel 1
    /// becomes 2.
    /// </summary>
    public static void SaveMachineCost(int tempMachineID, int tempLevel)
    {
        int temp = PlayerPrefs_Saves.LoadMachineCost(tempMachineID);
        temp += tempLevel;
        string tempString = PlayerPrefs_Saves.GetMachineCost(tempMachineID);
        SPrefs.SetInt(tempString, temp);
    }

    public static int LoadMachineCost(int tempMachineID)
    {
        string tempString = PlayerPrefs_Saves.GetMachineCost(tempMachineID);
        int temp = SPrefs.GetInt(tempString);
        return temp;
    }

    public static void SaveHighestMachine(int tempMachine)
    {
        SPrefs.SetInt(HighestMachine, tempMachine);
    }

    public static int LoadHighestMachine()
    {
        return SPrefs.GetInt(HighestMachine);
    }

    public static void SaveRunOnlyOnce(bool status)
    {
        int saveTemp = status ? 1 : 0;
        SPrefs.SetInt(RunOnlyOnce, saveTemp);
    }

    public static bool LoadRunOnlyOnce()
    {
        // Only a stored 1 reads as true; any other value reads as false.
        bool tempBool = SPrefs.GetInt(RunOnlyOnce) == 1 ? true : false;
        return tempBool;
    }

    public static void SaveFacebookReward(bool status)
    {
        int saveTemp = status ? 1 : 0;
        SPrefs.SetInt(FacebookReward, saveTemp);
    }

    public static bool LoadFacebookReward()
    {
        bool tempBool = SPrefs.GetInt(FacebookReward) == 1 ? true : false;
        return tempBool;
    }

    public static void SaveTwitterReward(bool status)
    {
        int saveTemp = status ? 1 : 0;
        SPrefs.SetInt(TwitterReward, saveTemp);
    }

    public static bool LoadTwitterReward()
    {
        bool tempBool = SPrefs.GetInt(TwitterReward) == 1 ? true : false;
        return tempBool;
    }

    public static void SaveCanShowAds(bool status)
    {
        int saveTemp = status ? 1 : 0;
        SPrefs.SetInt(CanShowAds, saveTemp);
    }

    public static bool LoadCanShowAds()
    {
        bool tempBool = SPrefs.GetInt(CanShowAds) == 1 ? true : false;
        return tempBool;
    }

    //SpinsCounter
    public static void SaveSpinsCounter(int tempCounter)
    {
        PlayerPrefs.SetInt(SpinsCounter, tempCounter);
    }

    public static int LoadSpinsCounter()
    {
        return PlayerPrefs.GetInt(SpinsCounter);
    }

    public static void ResetSpinsCounter()
    {
        // Puts the counter back to spinsCounterStart (3).
        PlayerPrefs.SetInt(SpinsCounter, spinsCounterStart);
    }

    //SpinTime
    public static void SaveSpinTime(DateTime tempDate)
    {
        PlayerPrefs.SetString(SpinTime, tempDate.ToString());
    }

    public static DateTime LoadSpinTime()
    {
        DateTime tempDate = DateTime.Now;
        // On a failed parse, TryParse sets the result to DateTime.MinValue, overriding the
        // DateTime.Now initializer.
        DateTime.TryParse(PlayerPrefs.GetString(SpinTime), out tempDate);
        return tempDate;
    }
}
