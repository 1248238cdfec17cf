using UnityEngine;

public class BubbleContainer : MonoBehaviour
{
    public void SetMessage(string message, Transform target)
    {
    }
}
