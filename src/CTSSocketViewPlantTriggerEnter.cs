/*
 * Serializable payload whose only field is the integer ViewId.
 */
using System;

[Serializable]
public class CTSSocketViewPlantTriggerEnter
{
    public int ViewId;
}
