/*
 * Message data: the text of a system message, which has no sender field.
 */
using System;

[Serializable]
public class STCSendSystemMessage
{
    public string Message;
}
