/*
 * Serializable payload with a single field, the Playername string, as in CTSAddBotRoom.
 */
using System;

[Serializable]
public class CTSRemoveBotRoom
{
    public string Playername;
}
