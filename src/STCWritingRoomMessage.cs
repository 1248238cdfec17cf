/*
 * Message data: whether a user is writing a room message.
 */
using System;

[Serializable]
public class STCWritingRoomMessage
{
    public string From;
    public bool IsWriting;
}
