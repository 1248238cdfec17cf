/*
 * Serializable payload pairing a Playername with a whole SkSkinConfig.
 */
using System;

[Serializable]
public class CTSSendSkinConfigUpdate
{
    public string Playername;
    public SkSkinConfig SkinConfig;
}
