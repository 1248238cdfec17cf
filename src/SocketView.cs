using UnityEngine;

/// <summary>
/// A room object the server knows by its view id (a plant); the own character entering it tells
/// the server.
/// </summary>
public class SocketView : MonoBehaviour
{
    public int ViewId;

    public static GameObject FindGameObjectById(int id)
    {
        foreach (SocketView socketView in FindObjectsOfType<SocketView>())
        {
            if (socketView.ViewId == id)
            {
                return socketView.gameObject;
            }
        }
        return null;
    }

    void OnTriggerEnter2D(Collider2D externalColliderEntering)
    {
        // Only the character's body counts, so its feet do not send the request a second time.
        if (CharacterContainer.Mine && externalColliderEntering == CharacterContainer.Mine.GetComponent<CapsuleCollider2D>())
        {
            Engine.Main.SendClass(new CTSSocketViewPlantTriggerEnter() { ViewId = ViewId });
        }
    }
}
