/*
 * Serializable payload whose only field is the Message text.
 */
using System;

[Serializable]
public class CTSSendGlobalMessage
{
    public string Message;
}
