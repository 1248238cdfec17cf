/*
 * Message data that wraps only the next game event's settings.
 */
using System;

[Serializable]
public class STCSendNextSpecialGameEventSettings
{
    public RaNextGameEventSettings NextGameEventSettings;
}
