/*
 * Message data: sender and text of a staff message.
 */
using System;

[Serializable]
public class STCSendStaffMessage
{
    public string From;
    public string Message;
}
