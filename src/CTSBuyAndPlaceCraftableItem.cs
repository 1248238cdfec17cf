/*
 * Serializable payload naming an item Type and the SPosition to place it.
 */
using System;

[Serializable]
public class CTSBuyAndPlaceCraftableItem
{
    public string Type;
    public SPosition Position;
}
