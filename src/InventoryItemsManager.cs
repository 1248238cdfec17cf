using UnityEngine;

public static class InventoryItemsManager
{
    public static Sprite GetSpriteByTypeAndItemId(string type, int itemId)
    {
        return null;
    }
}
