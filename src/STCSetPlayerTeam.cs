/*
 * Message data: who sets whose team, and the team color.
 */
using System;

[Serializable]
public class STCSetPlayerTeam
{
    public string From;
    public string To;
    public string ColorTeam;
}
