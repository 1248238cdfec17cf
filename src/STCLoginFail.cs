/*
 * Message data: the text that comes with a failed login.
 */
using System;

[Serializable]
public class STCLoginFail
{
    public string Message;
}
