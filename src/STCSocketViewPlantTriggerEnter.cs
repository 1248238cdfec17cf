/*
 * Message data: a view id, a player name and gains.
 */
using System;

[Serializable]
public class STCSocketViewPlantTriggerEnter
{
    public int ViewId;
    public string Playername;
    public SkChestGain[] Gains;
}
