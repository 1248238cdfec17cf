/*
 * Message data: a placed craftable item's type, position, player and Techtron price.
 */
using System;

[Serializable]
public class STCBuyAndPlaceCraftableItem
{
    public string Type;
    public SPosition Position;
    public string Playername;
    public int PriceTechtron;
}
