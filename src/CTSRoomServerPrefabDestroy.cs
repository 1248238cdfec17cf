/*
 * Serializable payload whose only field is the GOSID string.
 */
using System;

[Serializable]
public class CTSRoomServerPrefabDestroy
{
    public string GOSID;
}
