using System;

public class FormatUtil
{
    /// <summary>"mm:ss", or "h:mm:ss" from an hour on.</summary>
    public static string Format(TimeSpan time)
    {
        var minutesSeconds = time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
        return time.TotalHours >= 1 ? (int)time.TotalHours + ":" + minutesSeconds : minutesSeconds;
    }
}
