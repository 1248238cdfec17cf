/*
 * Message data: a player's name and the posture id to set.
 */
using System;

[Serializable]
public class STCSetPosture
{
    public string Playername;
    public string PostureId;
}
