/*
 * Message data: points added for a team color, and the new total.
 */
using System;

[Serializable]
public class STCAddPointsEvent
{
    public string From;
    public string TeamColor;
    public int AddedPoints;
    public int TotalPoints;
}
