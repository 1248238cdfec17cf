/*
 * A serializable record holding a gain's Type, Value and Quantity.
 */
using System;

[Serializable]
public class SkChestGain
{
    public string Type;
    public string Value;
    public int Quantity;
}
