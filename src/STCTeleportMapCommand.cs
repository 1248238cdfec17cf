/*
 * Message data: the map and coordinates to teleport to.
 */
using System;

[Serializable]
public class STCTeleportMapCommand
{
    public string Map;
    public float X;
    public float Y;
}
