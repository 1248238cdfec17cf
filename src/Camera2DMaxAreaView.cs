using UnityEngine;

/// <summary>
/// Keeps the camera inside a map centered on the origin and moves the tagged background for
/// parallax.
/// </summary>
public class Camera2DMaxAreaView : MonoBehaviour
{

    private float minX, maxX;
    private float minY, maxY;

    private int camWidth, camHeight;
    private float prevSize;
    private float mapX = CommonSettings.MAP_X_SIZE_FLOAT;
    private float mapY = CommonSettings.MAP_Y_SIZE_FLOAT;
    private float RATIO_X_MOVEMENT_PARALIX=0.06f;
    private float RATIO_Y_MOVEMENT_PARALIX=0.05f;
    private float maxPixelWidthMap = 1920;
    private float maxPixelHeightMap = 1080;

    // Start is called before the first frame update
    void Start()
    {
        camWidth = Camera.main.pixelWidth;
        camHeight = Camera.main.pixelHeight;
        Debug.Log("Camera resolution: " + camWidth + "x" + camHeight);
        Calibrate();
    }

    /// <summary>
    /// Bounds are half the map minus half the view; with map 40 wide and horizontal extent 8, x is
    /// clamped to -12..12.
    /// </summary>
    public void Calibrate()
    {
        float vertExtent = Camera.main.orthographicSize;
        // Horizontal half-extent comes from the orthographic size times the screen aspect ratio.
        float horzExtent = vertExtent * Screen.width / Screen.height;

        // Calculations assume map is position at the origin
        minX = horzExtent - mapX / 2.0f;
        maxX = mapX / 2.0f - horzExtent;
        minY = vertExtent - mapY / 2.0f;
        maxY = mapY / 2.0f - vertExtent;
    }

    // Update is called once per frame
    void Update()
    {
        // Bounds are recomputed when the pixel size or zoom changes, because both change the
        // visible extent.
        if (camWidth != Camera.main.pixelWidth || camHeight != Camera.main.pixelHeight)
        {
            Calibrate();
            camWidth = Camera.main.pixelWidth;
            camHeight = Camera.main.pixelHeight;
        }
        if (prevSize != Camera.main.orthographicSize)
        {
            Calibrate();
            prevSize = Camera.main.orthographicSize;
        }

        float pixPerUnitRef = 100;

        // Scale of the asset pixels per unit relative to 100; for example 200 gives 2.
        float unit = GetComponent<PixelPerfectCamera>().assetsPixelsPerUnit / pixPerUnitRef;

        // We clamp the cameras x and y position to stay within the bounds of the map.
        var camTransformPositionPos = transform.position;

        // When the scaled 1920-pixel map is narrower than the native resolution, the camera is
        // centered on that axis instead of clamped.
        if (maxPixelWidthMap * unit < GetComponent<PixelPerfectCamera>().nativeAssetResolution.x)
        {
            camTransformPositionPos.x = 0;
        }
        else
        {
            camTransformPositionPos.x = Mathf.Clamp(camTransformPositionPos.x, minX, maxX); //limite camera movement to limit borders
        }
        

        if (maxPixelHeightMap * unit < GetComponent<PixelPerfectCamera>().nativeAssetResolution.y)
        {
            camTransformPositionPos.y = 0;
        }
        else
        {
            camTransformPositionPos.y = Mathf.Clamp(camTransformPositionPos.y, minY, maxY);
        }

        transform.position = camTransformPositionPos;

        GameObject bg = GameObject.FindGameObjectWithTag("Background");
        if (bg != null)
        {
            Vector2 vecCamera = transform.position;
            Vector2 vecBackground = bg.transform.position;
            // The background follows 6% of the camera's horizontal movement, so it moves more
            // slowly than the foreground.
            float fx = +(vecBackground.x + vecCamera.x) * RATIO_X_MOVEMENT_PARALIX;
            // Vertically the same, scaled by 5%.
            float fy = (vecBackground.y + vecCamera.y) * (RATIO_Y_MOVEMENT_PARALIX);
            bg.transform.position = new Vector2(fx, fy);
        }
    }
}
