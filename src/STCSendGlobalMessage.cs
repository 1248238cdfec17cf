/*
 * Message data: sender and text of a global message.
 */
using System;

[Serializable]
public class STCSendGlobalMessage
{
    public string From;
    public string Message;
}
