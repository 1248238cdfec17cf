/*
 * Message data: author and text of a room chat message.
 */
using System;

[Serializable]
public class STCSendRoomMessage
{
    public string Username;
    public string Message;
}
