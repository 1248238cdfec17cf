/*
 * Message data: a server object's GOSID, type and random index; STCSendInfoRoom also lists these.
 */
using System;

[Serializable]
public class STCRoomServerPrefabCreate
{
    public string GOSID;
    public SkRoomServerPrefabTypeId ItemMapTypeId;
    public int RandIndex;
}
