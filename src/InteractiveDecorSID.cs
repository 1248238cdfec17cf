using UnityEngine;

public class InteractiveDecorSID : MonoBehaviour
{
    public static InteractiveDecorSID Find(string idsid)
    {
        return null;
    }
}
