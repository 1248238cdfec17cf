using System;

/// <summary>
/// A wild pet of a room, as the server sends it.
/// </summary>
[Serializable]
public class STCSendInfoRoom_WildPets
{
    public string RoomName;
    public int IdDb;
    public string Race;
    public string SkinSettings;
    public int Seed;
    public DateTime CreatedAt;
    public float InitialX;
    public float InitialY;
    public int XP;
    public float HP;
}
