/*
 * Serializable payload holding an event Name and its duration in whole minutes.
 */
using System;

[Serializable]
public class CTSStartEvent
{
    public string Name;
    public int DurationMinutes;
}
