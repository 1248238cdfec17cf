using UnityEngine;

/// <summary>
/// Keeps the camera over its target on x and y; the camera's own z is kept. Camera2DMaxAreaView
/// clamps the result to the map afterwards.
/// </summary>
public class Camera2DFollowCustom : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        if (target == null)
        {
            return;
        }
        transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
    }
}
