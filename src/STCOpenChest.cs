/*
 * The answer that opens InteractivePublicChest: the user who opened it and the gains.
 */
using System;

[Serializable]
public class STCOpenChest
{
    public string Username;
    public SkChestGain[] Gains;
}
