using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Speech bubble: shows a message over the character who said it and follows it.
/// </summary>
public class BubbleContainer : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 1.4f, 0);

    Transform target;

    public void SetMessage(string message, Transform target)
    {
        this.target = target;
        GetComponentInChildren<Text>().text = message;
        this.transform.position = target.position + offset;
    }

    void LateUpdate()
    {
        if (!target)
        {
            Destroy(gameObject);
            return;
        }
        this.transform.position = target.position + offset;
    }
}
