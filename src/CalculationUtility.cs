using System;
using System.Globalization;

/// <summary>
/// The game's formulas: machine production and costs, the exp each player level needs, and how
/// numbers are shown. Machine ids are 1-based machine levels.
/// </summary>
public static class CalculationUtility
{
    // Each machine level produces 2.5 times the one below it, rounded up to whole gold (2, 5, 13,
    // 32, ...), so merging two machines into one more than doubles their output.
    private const double baseProduction = 2;
    private const double productionGrowth = 2.5;

    // The first machine costs 100 gold. Each level costs 3 times the one below, and each purchase
    // of a machine makes its next one 15% dearer.
    private const double baseCost = 100;
    private const double costGrowth = 3;
    private const double purchaseGrowth = 1.15;

    // Gem prices grow by 5 gems a level.
    private const double gemsPerLevel = 5;

    // Level 1 needs 6 exp, level 4 needs 48, level 9 needs 162.
    private const double baseLevelExp = 6;
    private const double levelExpPower = 1.5;

    private static readonly string[] suffixes = { string.Empty, "K", "M", "B", "T" };

    /// <summary>
    /// Gold per second of one machine of this level.
    /// </summary>
    public static double MachineProductionLevel(int id)
    {
        return Math.Ceiling(baseProduction * Math.Pow(productionGrowth, id - 1));
    }

    /// <summary>
    /// Gold price of a machine that has been bought timesBought times.
    /// </summary>
    public static double MachineCostLevel(int id, int timesBought)
    {
        return Math.Round(baseCost * Math.Pow(costGrowth, id - 1) * Math.Pow(purchaseGrowth, timesBought));
    }

    public static double MachineCostLevelGems(int id)
    {
        return gemsPerLevel * id;
    }

    /// <summary>
    /// Exp needed to pass this player level.
    /// </summary>
    public static double PlayerCostLevel(int level)
    {
        return Math.Round(baseLevelExp * Math.Pow(level, levelExpPower));
    }

    /// <summary>
    /// Below 10,000 the nearest whole number is shown ("1,500"). Above it the number is cut to thousands
    /// with a suffix and at most two decimals, rounded down: 12,345 shows "12.34K". After K, M, B
    /// and T come letter pairs: aa, ab, ... az, ba, ... which reach past the largest double.
    /// </summary>
    public static string FormatNumber(double value)
    {
        if (value < 10000)
        {
            return Math.Round(value).ToString("#,0", CultureInfo.InvariantCulture);
        }

        int group = (int)Math.Floor(Math.Log10(value) / 3);
        // The small addition keeps a power of ten, which a double holds a hair below its true
        // value, from showing as 99.99 instead of 100.
        double shortValue = Math.Floor(value / Math.Pow(1000, group) * 100 + 1e-6) / 100;
        return shortValue.ToString("0.##", CultureInfo.InvariantCulture) + Suffix(group);
    }

    private static string Suffix(int group)
    {
        if (group < suffixes.Length)
        {
            return suffixes[group];
        }

        int pair = group - suffixes.Length;
        return string.Empty + (char)('a' + pair / 26) + (char)('a' + pair % 26);
    }

    /// <summary>
    /// Like Mathf.Lerp, for doubles: t is clamped to 0..1.
    /// </summary>
    public static double Lerp(double a, double b, float t)
    {
        if (t < 0) t = 0;
        if (t > 1) t = 1;
        return a + (b - a) * t;
    }
}
