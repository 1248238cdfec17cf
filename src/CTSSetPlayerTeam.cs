/*
 * Serializable payload holding the player in To and the ColorTeam string.
 */
using System;

[Serializable]
public class CTSSetPlayerTeam
{
    public string To;
    public string ColorTeam;
}
