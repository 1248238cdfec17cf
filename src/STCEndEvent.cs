/*
 * Message data: the name of an event that ended, and its sender.
 */
using System;

[Serializable]
public class STCEndEvent
{
    public string From;
    public string Name;
}
