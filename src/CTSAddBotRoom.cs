/*
 * Serializable payload with a single field, the Playername string.
 */
using System;

[Serializable]
public class CTSAddBotRoom
{
    public string Playername;
}
