/*
 * Message data: sender and text of a private message.
 */
using System;

[Serializable]
public class STCSendPrivateMessage
{
    public string From;
    public string Message;
}
