/*
 * Serializable payload holding the recipient's name in To and the Message text.
 */
using System;

[Serializable]
public class CTSSendPrivateMessage
{
    public string To;
    public string Message;
}
