/*
 * Message data: an event name and its score data as a string.
 */
using System;

[Serializable]
public class STCScoreEvent
{
    public string Name;
    public string DataScore;
}
