using UnityEngine;

/// <summary>
/// An object the server placed in the room (a gift from the sky); the own character touching it
/// asks the server to destroy it.
/// </summary>
public class RoomServerPrefab : MonoBehaviour
{
    string GOSID;

    public string GetGOSID()
    {
        return GOSID;
    }

    public void SetEssentialsInfos(string gosid, SkRoomServerPrefabTypeId typeId)
    {
        GOSID = gosid;
    }

    void OnTriggerEnter2D(Collider2D externalColliderEntering)
    {
        // Only the character's body counts, so its feet do not send the request a second time.
        if (CharacterContainer.Mine && externalColliderEntering == CharacterContainer.Mine.GetComponent<CapsuleCollider2D>())
        {
            Engine.Main.SendClass(new CTSRoomServerPrefabDestroy() { GOSID = GOSID });
        }
    }
}
