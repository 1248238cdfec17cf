/*
 * Message data: the new atmosphere mode and who sent it.
 */
using System;

[Serializable]
public class STCChangeAtmosphere
{
    public string From;
    public EnumAtmosphere AtmosphereMode;
}
