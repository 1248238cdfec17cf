/*
 * Serializable payload holding the npc name, the SkChestGain sold and the quantity to remove.
 */
using System;

[Serializable]
public class CTSCommerce_SellItemToNPC
{
    public string npcName;
    public SkChestGain gain;
    public int quantityToRemove;
}
