/*
 * Formats a seconds count with TimeSpan, either as one hours, minutes or seconds component, or as
 * a combined string such as 1h 5m 03s for 3903.
 */
using System;

public static class TimeFormat
{
    public enum Type
    {
        None, Hours, Minutes, Seconds
    }

    public static string GetTimeAsString(float seconds, Type type)
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(seconds);

        if (type == Type.Hours)
        {
            // Hours is only the hours component, so whole days are dropped: 90000 seconds, one day
            // and one hour, gives 1.
            return timeSpan.Hours.ToString("D1");
        }
        else if (type == Type.Minutes)
        {
            return timeSpan.Minutes.ToString("D1");
        }
        else if (type == Type.Seconds)
        {
            return timeSpan.Seconds.ToString("D1");
        }

        // None falls through to the combined format.
        return GetTimeAsString(seconds);
    }

    public static string GetTimeAsString(float seconds)
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(seconds);
        string str = string.Empty;

        str += timeSpan.Hours.ToString("D1");
        str += "h ";
        str += timeSpan.Minutes.ToString("D1");
        str += "m ";
        str += timeSpan.Seconds.ToString("D2");
        str += "s";
        return str;
    }
}
