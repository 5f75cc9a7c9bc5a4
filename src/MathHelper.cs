/*
 * Formats second counts and integers as display strings. Both time formatters split a float into
 * whole hours, minutes and seconds, dropping fractions. They then print only from the largest
 * nonzero unit down. NumberSplit adds thousands separators.
 */
using UnityEngine;

public static class MathHelper
{
    public static string GetTimeString(float totalSeconds)
    {
        int hours = 0, mins = 0, seconds = 0;

        if (totalSeconds >= 3600)
        {
            hours = (int)(totalSeconds / 3600);
            totalSeconds = totalSeconds % 3600;
        }
        if (totalSeconds >= 60)
        {
            mins = (int)(totalSeconds / 60);
            totalSeconds = totalSeconds % 60;
        }
        seconds = (int)totalSeconds;

        if (hours > 0)
        {
            // For example, 3725.9 gives 1 hour with 125.9 left, then 2 minutes and 5 seconds,
            // printed as 1:02'05".
            return string.Format("{0}:{1:00}'{2:00}\"", hours, mins, seconds);
        }
        
        if (mins > 0)
        {
            return string.Format("{0:00}'{1:00}\"", mins, seconds);
        }
        // Anything under a minute prints seconds alone, so 0.7 gives 0".
        return string.Format("{0}\"", seconds);
  }

    public static string GetTimeStringWithoutTicks(float totalSeconds)
    {
        int hours = 0, mins = 0, seconds = 0;

        if (totalSeconds >= 3600)
        {
            hours = (int)(totalSeconds / 3600);
            totalSeconds = totalSeconds % 3600;
        }
        if (totalSeconds >= 60)
        {
            mins = (int)(totalSeconds / 60);
            totalSeconds = totalSeconds % 60;
        }
        seconds = (int)totalSeconds;

        if (hours > 0)
        {
            return string.Format("{0}:{1:00}:{2:00}", hours, mins, seconds);
        }
        
        if (mins > 0)
        {
            // Unlike GetTimeString, these fields are not zero-padded, so 65 seconds gives 1:5.
            return string.Format("{0}:{1}", mins, seconds);
        }
        return string.Format("{0}", seconds);
  }

    public static string NumberSplit(int worth)
    {

        string numString = worth.ToString();
        // Commas go in from the right every three digits and stop before index 1, so none comes
        // first. For example, 1234567 becomes 1234,567 and then 1,234,567.
        for (int i = numString.Length - 3; i >= 1; i = i - 3)
        {
            numString = numString.Insert(i, ",");

        }
        return numString;

    }
}
