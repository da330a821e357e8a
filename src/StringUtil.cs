using System;
using System.Globalization;

/// <summary>
/// Texts of numbers and times as the screens show them.
/// </summary>
public static class StringUtil
{
    // Thousands grouped with commas: 1234 gives "1,234".
    public static string ConvertToScore(int score)
    {
        return score.ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string ConvertToMoney(float value)
    {
        return value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    // Days, hours, minutes and seconds as numbers only: 93784 seconds give "01:02:03:04".
    public static string ConvertToTimeRemovingDHMS(float seconds)
    {
        return TimeSpan.FromSeconds(seconds).ToString(@"dd\:hh\:mm\:ss");
    }
}
