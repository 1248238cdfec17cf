using UnityEngine;

public static class InventoryItemsManager
{
    /// <summary>
    /// Only resources have a sprite here, by their sprite id; null for other types or ids.
    /// </summary>
    public static Sprite GetSpriteByTypeAndItemId(string type, int itemId)
    {
        if (type == "resource" && itemId >= 0 && itemId < RessourcesManager.Main.spritesRessources.Count)
        {
            return RessourcesManager.Main.spritesRessources[itemId];
        }
        return null;
    }
}
