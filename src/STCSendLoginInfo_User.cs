/*
 * Serializable account fields: identity, currencies, role, team, XP, health and energy, PvP flag,
 * skin and wardrobe, and the last room and position.
 */
using System;

/// <summary>
/// The account part of STCSendLoginInfo.
/// </summary>
[Serializable]
public class STCSendLoginInfo_User
{
    public string Username;
    public int Gender;
    public int Money;
    public int Techtron;
    public EnumUserRole Role;
    public string TeamColor;
    public int XP;
    public float HP;
    public float Energy;
    public bool IsPVPMode;
    public EnumPremiumType PremiumType;
    public SkSkinConfig SkinConfig;
    public SkWardrobe Wardrobe;
    /// <summary>
    /// Level, NextLevelXP and PreviousLevelXP mirror the fields of STCLevelUp.
    /// </summary>
    public int Level;
    public int NextLevelXP;
    public int PreviousLevelXP;
    public string LastRoom;
    public float LastX;
    public float LastY;
}
