/*
 * Message data for a player joining a room: identity, money, level, skin, position and facing,
 * effects, team color and posture state. Role is a plain int here, not an EnumUserRole.
 */
using System;

[Serializable]
public class STCJoinRoom
{
    public string RoomName;
    public string Username;
    public int Role;
    public int Money;
    public int Gender;
    public int Level;
    public SkSkinConfig SkinConfig;
    public float X;
    public float Y;
    public bool IsRight;
    public EnumPremiumType PremiumType;
    public STCApplyEffect[] Effects;
    public string ColorEventTeam;
    public string PostureId;
    public bool IsSleeping;
    public bool IsSitting;
}
