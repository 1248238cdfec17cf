/*
 * Message data: who gave the kick command, and its message.
 */
using System;

[Serializable]
public class STCKickCommand
{
    public string From;
    public string Message;
}
