/*
 * Message data: a player's new level and the XP thresholds of the previous and next levels.
 */
using System;

[Serializable]
public class STCLevelUp
{
    public string Playername;
    public int Level;
    public int NextLevelXP;
    public int PreviousLevelXP;
}
