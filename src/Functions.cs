using System;
using System.Globalization;
using UnityEngine;

public static class Functions
{

    /// <summary>
    /// Grouped by thousands: 1234567 reads "1,234,567".
    /// </summary>
    public static string GetCurrencyFormat(int value)
    {
        return GetNumberFormat(value);
    }

    public static string GetNumberFormat(int value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 950 reads "950 m", 1500 reads "1.5 km".
    /// </summary>
    public static string GetMetersFormat(int meters)
    {
        if (meters < 1000)
        {
            return meters.ToString(CultureInfo.InvariantCulture) + " m";
        }
        return (meters / 1000f).ToString("#,0.#", CultureInfo.InvariantCulture) + " km";
    }

    /// <summary>
    /// Whole hours, then minutes and seconds: 1 day 2 h 3 min 4 s reads "26:03:04". A span already
    /// past reads "00:00:00".
    /// </summary>
    public static string GetTimeFormat(TimeSpan time)
    {
        if (time < TimeSpan.Zero)
        {
            time = TimeSpan.Zero;
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }

    /// <summary>
    /// The suffix after a rank: 1 "st", 2 "nd", 3 "rd", 11 to 13 and the rest "th".
    /// </summary>
    public static string GetOrdinalIndicatorLocalizedString(int number)
    {
        int lastTwo = Math.Abs(number) % 100;
        if (lastTwo < 11 || lastTwo > 13)
        {
            switch (lastTwo % 10)
            {
                case 1: return I2.Loc.ScriptLocalization.Get("ORDINAL ST");
                case 2: return I2.Loc.ScriptLocalization.Get("ORDINAL ND");
                case 3: return I2.Loc.ScriptLocalization.Get("ORDINAL RD");
            }
        }
        return I2.Loc.ScriptLocalization.Get("ORDINAL TH");
    }

    public static void SharePhoto(Texture2D texture)
    {
        NativeShare.Share(texture);
    }
}
