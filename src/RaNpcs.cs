using System;

/// <summary>
/// An NPC row: who stands where, in which room ("Map_x_y").
/// </summary>
[Serializable]
public class RaNpcs
{
    public string name;
    public int gender;
    public int level;
    public string character_settings;
    public float pos_x;
    public float pos_y;
    public bool is_right_side;
    public string map;
}
