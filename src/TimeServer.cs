using System;

public static class TimeServer
{
    // Server time minus local time, from the handshake.
    private static TimeSpan offset = TimeSpan.Zero;

    public static void SetTimeServer(long ts)
    {
        offset = DateTimeOffset.FromUnixTimeMilliseconds(ts).UtcDateTime - DateTime.UtcNow;
    }

    public static DateTime GetTimeServerNow()
    {
        return DateTime.UtcNow + offset;
    }
}
