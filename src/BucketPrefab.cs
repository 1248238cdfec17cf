using UnityEngine;

/// <summary>
/// A paint bucket: a character standing in it takes its color.
/// </summary>
public class BucketPrefab : MonoBehaviour
{
    public Color color;
}
