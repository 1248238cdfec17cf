/*
 * Serializable payload identifying one interactive decor by its IDSID string.
 */
using System;

[Serializable]
public class CTSDecors_HarvestInteractiveDecor
{
    public string IDSID;
}
