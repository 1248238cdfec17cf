/*
 * Message data: staff and target user names, with the destination map and coordinates.
 */
using System;

[Serializable]
public class STCTeleportP2PCommand
{
    public string UsernameStaff;
    public string UsernameTo;
    public string Map;
    public float X;
    public float Y;
}
