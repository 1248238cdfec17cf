/*
 * Serializable payload holding the user name, the room and the starting x and y.
 */
using System;

[Serializable]
public class CTSJoinRoom
{
    public string Username;
    public string Room;
    public float InitialX;
    public float InitialY;
}
