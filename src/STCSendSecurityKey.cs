/*
 * Session start data: keys, minimum client version, server time, atmosphere, quests, and NPCs in
 * the form GameManager.SetNPCS takes.
 */
using System;

[Serializable]
public class STCSendSecurityKey
{
    public int InitialKey;
    public int SID;
    public float MinimumRequiredClientVersion;
    public long TimestampServer;
    public EnumAtmosphere Atmosphere;
    public RaQuests[] Quests;
    public RaNpcs[] Npcs;
}
