/*
 * Message data: the user, a pet's database id and the gains.
 */
using System;

[Serializable]
public class STCWinGain
{
    public string Username;
    public int DbIdPet;
    public SkChestGain[] Gains;
}
