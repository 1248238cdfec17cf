/*
 * Message data: the name of the user who leaves the room.
 */
using System;

[Serializable]
public class STCLeaveRoom
{
    public string Username;
}
