/*
 * Serializable payload whose only field is the staff Message text.
 */
using System;

[Serializable]
public class CTSSendStaffMessage
{
    public string Message;
}
