using System;

public class StringUtils
{
    /// <summary>
    /// Splits a table row at the separators. A count of -1 keeps every field; otherwise the
    /// result has exactly count fields: fields past count are dropped and missing ones are empty
    /// strings.
    /// </summary>
    public static string[] SplitToArray(string line, string[] separators, int count)
    {
        string[] fields = line.Split(separators, StringSplitOptions.None);
        if (count < 0 || fields.Length == count)
        {
            return fields;
        }
        string[] result = new string[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = i < fields.Length ? fields[i] : string.Empty;
        }
        return result;
    }

    /// <summary>
    /// A countdown as hours:minutes:seconds, two digits each, e.g. "01:02:05"; the hours count
    /// whole days too, so 26 hours shows as "26:00:00". A time already past shows "00:00:00".
    /// </summary>
    public static string formatTimeSpan(TimeSpan span)
    {
        if (span < TimeSpan.Zero)
        {
            span = TimeSpan.Zero;
        }
        int hours = (int)span.TotalHours;
        return string.Format("{0}:{1}:{2}", hours.ToString("D2"), span.Minutes.ToString("D2"), span.Seconds.ToString("D2"));
    }
}
