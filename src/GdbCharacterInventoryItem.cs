/*
 * Serializable inventory row: owner, item type, sprite id and quantity.
 */
using System;

[Serializable]
public class GdbCharacterInventoryItem
{
    public string playername;
    public string type;
    public int sprite_id;
    public int quantity;
}
