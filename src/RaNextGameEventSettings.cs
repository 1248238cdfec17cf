/*
 * Serializable next-event settings: titles, an ISO 8601 start string and a duration.
 */
using System;

[Serializable]
public class RaNextGameEventSettings
{
    public string title_en;
    public string title_fr;
    public string startDateTimeStringISO8601;
    public int durationSeconds;
}
