/*
 * Serializable payload pairing a team color string with a points amount.
 */
using System;

[Serializable]
public class CTSAddPointsEvent
{
    public string ToTeamColor;
    public int AddedPoints;
}
