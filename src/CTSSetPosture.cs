/*
 * Serializable payload whose only field is the PostureId string.
 */
using System;

[Serializable]
public class CTSSetPosture
{
    public string PostureId;
}
