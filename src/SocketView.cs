using UnityEngine;

public class SocketView : MonoBehaviour
{
    public static GameObject FindGameObjectById(int id)
    {
        return null;
    }
}
