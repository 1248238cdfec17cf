using UnityEngine;

public class Camera2DFollowCustom : MonoBehaviour
{
    public Transform target;
}
