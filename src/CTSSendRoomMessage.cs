/*
 * Serializable payload whose only field is the room Message text.
 */
using System;

[Serializable]
public class CTSSendRoomMessage
{
    public string Message;
}
