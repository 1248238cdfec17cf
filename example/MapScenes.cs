// The map scenes Map_x_y: MapManager with the tile, the background (tagged for the camera's
// parallax), the floor, walls at the map's limits where no neighbour map is, a drop-through
// platform, and the gift spawn points. Engine spawns the characters and NPCs; later steps add the
// room objects of their jobs here.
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

        // The floor's top is at y 0.5, where characters placed at y 1 stand (in the heaven map at
        // y -0.5, where Engine places them at y 0); it runs a little past both edges, so walking out
        // of the map stays on the ground.
        float floorY = tile == Engine.HEAVEN_MAP_NAME ? -1 : 0;
        Solid("Floor", Prefabs.LayerGround, new Vector2(0, floorY), new Vector2(halfWidth * 2 + 4, 1));
        if (!Tiles.Contains("Map_" + (x - 1) + "_" + y))
        {
            Solid("WallLeft", Prefabs.LayerTerrain, new Vector2(-halfWidth - 0.5f, 0), new Vector2(1, halfHeight * 2));
        }
        if (!Tiles.Contains("Map_" + (x + 1) + "_" + y))
        {
            Solid("WallRight", Prefabs.LayerTerrain, new Vector2(halfWidth + 0.5f, 0), new Vector2(1, halfHeight * 2));
        }
        // A platform the character jumps through from below, stands on and drops through (Down).
        Solid("Platform", Prefabs.LayerPlatform, new Vector2(-7.5f, 2.25f), new Vector2(3, 0.5f));

        if (tile == "Map_0_0")
        {
            // Water (it washes the effects off) and a paint bucket (it colours), both lying on the
            // floor where the character's ground check reaches them.
            var water = Solid("Water", Prefabs.LayerGround, new Vector2(7.5f, 0.6f), new Vector2(1.5f, 0.4f));
            water.tag = "Water";
            water.GetComponent<BoxCollider2D>().isTrigger = true;
            var bucket = Make.Go("Bucket", null, new Vector3(-7, 0.6f), typeof(BucketPrefab));
            bucket.GetComponent<BucketPrefab>().color = new Color(0.2f, 0.4f, 1f);
            var paint = Make.Go("Paint", bucket, typeof(SpriteRenderer), typeof(BoxCollider2D));
            paint.tag = "PaintBucket";
            paint.layer = Prefabs.LayerGround;
            paint.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.4f);
            paint.GetComponent<BoxCollider2D>().isTrigger = true;
        }
        if (tile == "Map_-2_0")
        {
            // The jail, on the floor at the left, away from the release point (x 7.1) of FreeSomeone.
            var jail = Solid("Jail", Prefabs.LayerGround, new Vector2(-7, 0.75f), new Vector2(4, 0.5f));
            jail.tag = "Jail";
            jail.GetComponent<BoxCollider2D>().isTrigger = true;
        }

        for (int i = 0; i < 3; i++)
        {
            Make.Go("ItemSpawnPoint", null, new Vector3(-halfWidth / 2 + i * halfWidth / 2, 1)).tag = "ItemSpawnPoint";
        }

        if (tile == "Map_0_0")
        {
            // The public chest, a plant spot and a socket view's plant, with world.json's ids.
            var chest = Make.Go("PublicChest", null, new Vector3(2, 1), typeof(InteractivePublicChest)).GetComponent<InteractivePublicChest>();
            chest.goChestClosed = Make.Go("ChestClosed", chest.gameObject, typeof(SpriteRenderer));
            chest.goChestOpen = Make.Go("ChestOpen", chest.gameObject, typeof(SpriteRenderer));
            var plant = Make.Go("PlantSpot", null, new Vector3(-2, 1), typeof(InteractiveDecorSID), typeof(PlayerPlant));
            plant.GetComponent<InteractiveDecorSID>().IDSID = "plant-spot-1";
            plant.GetComponent<PlayerPlant>().goSpritePlant = Make.Go("Plant", plant, typeof(SpriteRenderer));
            plant.GetComponent<PlayerPlant>().goTextInfo = Make.Txt("Info", Make.Go("Canvas", plant, new Vector3(0, 0.8f), typeof(RectTransform), typeof(Canvas)));
            var viewPlant = Make.Go("SocketViewPlant", null, new Vector3(6, 1), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SocketView));
            viewPlant.GetComponent<BoxCollider2D>().isTrigger = true;
            viewPlant.GetComponent<SocketView>().ViewId = 1;
            foreach (var renderer in new[] { chest.goChestClosed, chest.goChestOpen, viewPlant })
            {
                renderer.GetComponent<SpriteRenderer>().sprite = Art.Sprite(renderer.name);
            }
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
