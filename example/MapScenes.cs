// The map scenes Map_x_y: MapManager with the tile, the background (tagged for the camera's
// parallax), the floor, walls where no neighbour map is, and the gift spawn points. Engine spawns the
// characters and NPCs; later steps add the room objects of their jobs here.
using System.Collections.Generic;
using UnityEngine;

public static class MapScenes
{
    /// <summary>PanelWorldMap's enabled tiles: each is a scene.</summary>
    public static readonly List<string> Tiles = new List<string>()
    {
        "Map_-2_0", "Map_-1_0", "Map_0_0", "Map_1_0", "Map_2_0", "Map_-2_1", "Map_-1_1", "Map_0_1", "Map_0_2", "Map_0_3"
    };

    public static void Build(string tile)
    {
        var parts = tile.Split('_');
        int x = int.Parse(parts[1]), y = int.Parse(parts[2]);
        float halfWidth = CommonSettings.MAP_X_SIZE_FLOAT / 2, halfHeight = CommonSettings.MAP_Y_SIZE_FLOAT / 2;

        var map = Make.Go(tile, null, typeof(MapManager)).GetComponent<MapManager>();
        map.TileX = x;
        map.TileY = y;

        var background = Make.Go("Background", null, typeof(SpriteRenderer));
        background.tag = "Background";
        background.GetComponent<SpriteRenderer>().sprite = Art.Sprite("background_" + tile);

        // The floor's top is at y 0.5, where characters placed at y 1 stand; it runs a little past
        // both edges, so walking out of the map stays on the ground.
        Solid("Floor", Prefabs.LayerGround, new Vector2(0, 0), new Vector2(halfWidth * 2 + 4, 1));
        if (!Tiles.Contains("Map_" + (x - 1) + "_" + y))
        {
            Solid("WallLeft", Prefabs.LayerTerrain, new Vector2(-halfWidth - 0.5f, 0), new Vector2(1, halfHeight * 2));
        }
        if (!Tiles.Contains("Map_" + (x + 1) + "_" + y))
        {
            Solid("WallRight", Prefabs.LayerTerrain, new Vector2(halfWidth + 0.5f, 0), new Vector2(1, halfHeight * 2));
        }

        for (int i = 0; i < 3; i++)
        {
            Make.Go("ItemSpawnPoint", null, new Vector3(-halfWidth / 2 + i * halfWidth / 2, 1)).tag = "ItemSpawnPoint";
        }
    }

    public static GameObject Solid(string name, int layer, Vector2 position, Vector2 size)
    {
        var go = Make.Go(name, null, position, typeof(SpriteRenderer), typeof(BoxCollider2D));
        go.layer = layer;
        go.GetComponent<BoxCollider2D>().size = size;
        go.GetComponent<SpriteRenderer>().sprite = Art.Sprite(name);
        return go;
    }
}
