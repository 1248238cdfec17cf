/*
 * Holds the NPC array given to SetNPCS and picks out the NPCs of one room by its key.
 */
using System.Collections.Generic;
using System.Linq;

public static class GameManager
{
    private static RaNpcs[] npcs = new RaNpcs[0];

    public static void SetNPCS(RaNpcs[] npcsToSet)
    {
        npcs = npcsToSet;
    }

    public static List<RaNpcs> GetNPCSForRoom(int tileX, int tileY)
    {
        // Tile (3, -1) gives "Map_3_-1", which must match each NPC's map exactly.
        string roomKeyName = "Map_" + tileX + "_" + tileY;
        return npcs.Where(npc => npc.map == roomKeyName).ToList();
    }
}
