using UnityEngine;

/// <summary>
/// A room decor the server knows by its IDSID (a plant spot).
/// </summary>
public class InteractiveDecorSID : MonoBehaviour
{
    public string IDSID;

    public static InteractiveDecorSID Find(string idsid)
    {
        foreach (InteractiveDecorSID decor in FindObjectsOfType<InteractiveDecorSID>())
        {
            if (decor.IDSID == idsid)
            {
                return decor;
            }
        }
        return null;
    }
}
