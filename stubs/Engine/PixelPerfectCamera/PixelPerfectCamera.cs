// Stand-in for the legacy asset-store "Pixel Perfect Camera" component (global namespace): sizes the
// orthographic camera so that one asset unit is assetsPixelsPerUnit screen pixels.
using System;
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour
{
    public float assetsPixelsPerUnit = 100;
    /// <summary>The camera's view in asset pixels (one asset pixel per screen pixel here).</summary>
    [NonSerialized] public Vector2 nativeAssetResolution;
    int width, height;

    void Start()
    {
        adjustCameraFOV();
    }

    /// <summary>As the asset does, the camera is sized anew when the screen size changes.</summary>
    void Update()
    {
        if (width != Screen.width || height != Screen.height)
        {
            adjustCameraFOV();
        }
    }

    public void adjustCameraFOV()
    {
        (width, height) = (Screen.width, Screen.height);
        nativeAssetResolution = new Vector2(Screen.width, Screen.height);
        var cam = GetComponent<Camera>();
        if (cam != null)
        {
            cam.orthographicSize = Screen.height / 2f / assetsPixelsPerUnit;
        }
    }
}
