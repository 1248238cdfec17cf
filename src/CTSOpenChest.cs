/*
 * Serializable payload whose only field is the StringId string.
 */
using System;

[Serializable]
public class CTSOpenChest
{
    public string StringId;
}
