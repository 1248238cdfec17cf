/*
 * Message data: the harvested decor's IDSID, the player who harvested it and the rewards.
 */
using System;

[Serializable]
public class STCDecors_HarvestInteractiveDecor
{
    public string IDSID;
    public string Playername;
    public SkChestGain[] Rewards;
}
