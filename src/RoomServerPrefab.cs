using UnityEngine;

public class RoomServerPrefab : MonoBehaviour
{
    public string GetGOSID()
    {
        return null;
    }

    public void SetEssentialsInfos(string gosid, SkRoomServerPrefabTypeId typeId)
    {
    }
}
