/*
 * Message data: the removed object's GOSID, the player name and the gains.
 */
using System;

[Serializable]
public class STCRoomServerPrefabDestroy
{
    public string GOSID;
    public string playername;
    public SkChestGain[] Gains;
}
