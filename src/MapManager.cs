using UnityEngine;

/// <summary>
/// One per map scene: the map's tile in the world.
/// </summary>
public class MapManager : MonoBehaviour
{
    public int TileX;
    public int TileY;
}
