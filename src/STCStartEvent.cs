/*
 * Message data: an event's name, sender, map, and duration in minutes.
 */
using System;

[Serializable]
public class STCStartEvent
{
    public string From;
    public string Name;
    public string MapName;
    public int DurationMinutes;
}
