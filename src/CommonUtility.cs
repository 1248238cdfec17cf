/*
 * Date helpers: move a past date a week ahead, read a time as Paris time and give the same instant
 * in local time, find the next given weekday, parse a date string with the invariant culture, and
 * replace the time of day. Each method works alone and returns a new value.
 */
using System;
using System.Globalization;

public static class CommonUtility
{
    public static DateTime add7DaysIfLocalDateTimeIsPast(DateTime d)
    {
        // The date is compared with the machine's local clock, and it is moved only once, so a
        // date more than a week old is still in the past after the shift.
        if (d < DateTime.Now)
        {
            return d.AddDays(7);
        }
        return d;
    }

    /// <summary>
    /// Reads d as France's time (Europe/Paris) and gives the same instant in the local time zone.
    /// </summary>
    public static DateTime convertFromFRTZToLocalTZ(DateTime d)
    {
        TimeZoneInfo frTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Europe/Paris");
        return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(d, DateTimeKind.Unspecified), frTimeZone, TimeZoneInfo.Local);
    }

    public static DateTime GetNextWeekdayIncludingToday(DateTime start, DayOfWeek day)
    {
        // Example: a Friday (5) start, looking for Monday (1), gives (1 - 5 + 7) % 7 = 3 days; the
        // start's own weekday gives 0, so today counts.
        int daysToAdd = ((int)day - (int)start.DayOfWeek + 7) % 7;
        return start.AddDays(daysToAdd);
    }

    public static DateTime ParseStringISO8601ToDateTime(string s)
    {
        return DateTime.Parse(s, CultureInfo.InvariantCulture);
    }

    public static DateTime SetTimeInDateTime(DateTime d, int hour, int minute)
    {
        return new DateTime(d.Year, d.Month, d.Day, hour, minute, 0, d.Kind);
    }
}
