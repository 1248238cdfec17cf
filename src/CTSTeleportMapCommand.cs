/*
 * Serializable payload holding the Username, the target Map name and the X and Y coordinates.
 */
using System;

[Serializable]
public class CTSTeleportMapCommand
{
    public string Username;
    public string Map;
    public float X;
    public float Y;
}
