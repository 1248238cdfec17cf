/*
 * Serializable payload naming a user in To, with a Message string.
 */
using System;

[Serializable]
public class CTSKickCommand
{
    public string To;
    public string Message;
}
