/*
 * Serializable payload naming the npc and the SkChestGain to buy.
 */
using System;

[Serializable]
public class CTSCommerce_BuyItemFromNPC
{
    public string npcName;
    public SkChestGain gain;
}
