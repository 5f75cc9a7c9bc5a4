/*
 * Converts between DateTime and whole seconds since the Unix epoch, and tests whether a time lies
 * in an inclusive range.
 */
using System;

public static class TimeStamp
{
    static DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static int ToEpochTime(this DateTime dateTime)
    {
        // The int cast truncates fractional seconds.
        return (int)(dateTime - EPOCH).TotalSeconds;
    }

    public static DateTime FromEpochTime(int epochSeconds)
    {
        return EPOCH.AddSeconds(epochSeconds);
    }

    public static DateTime FromEpochTime(string epochSeconds)
    {
        return EPOCH.AddSeconds(double.Parse(epochSeconds));
    }

    public static int NowFromEpoch { get { return DateTime.Now.ToEpochTime(); } }

    public static bool Between(DateTime ts, DateTime start, DateTime finish)
    {
        return ts >= start && ts <= finish;
    }
}
