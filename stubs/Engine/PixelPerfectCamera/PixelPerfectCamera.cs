// Stand-in for the legacy asset-store "Pixel Perfect Camera" component (global namespace): sizes the
// orthographic camera so that one asset unit is assetsPixelsPerUnit screen pixels.
using System;
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour
{
    public float assetsPixelsPerUnit = 100;
    [NonSerialized] public Vector2 nativeAssetResolution;

    void Start()
    {
        adjustCameraFOV();
    }

    public void adjustCameraFOV()
    {
        nativeAssetResolution = new Vector2(Screen.width / assetsPixelsPerUnit, Screen.height / assetsPixelsPerUnit);
        var cam = GetComponent<Camera>();
        if (cam != null)
        {
            cam.orthographicSize = Screen.height / 2f / assetsPixelsPerUnit;
        }
    }
}
