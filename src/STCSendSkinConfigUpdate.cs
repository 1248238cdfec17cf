/*
 * Message data: a player's name and new skin configuration.
 */
using System;

[Serializable]
public class STCSendSkinConfigUpdate
{
    public string Playername;
    public SkSkinConfig SkinConfig;
}
