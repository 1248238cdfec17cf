using UnityEngine;

public class InteractivePublicChest : MonoBehaviour
{
    public void SetAvailability(bool available)
    {
    }
}
