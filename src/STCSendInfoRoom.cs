/*
 * Message data for a room: wild pets, server objects, public chest state, and decor rows that
 * PlantsManager accepts.
 */
using System;

[Serializable]
public class STCSendInfoRoom
{
    public string RoomName;
    public STCSendInfoRoom_WildPets[] Pets;
    public STCRoomServerPrefabCreate[] ServerPrefabs;
    public bool isPublicChestAvailable;
    public STCSendInfoRoom_InteractiveDecors[] InteractiveDecors;
}
