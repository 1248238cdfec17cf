/*
 * Serializable payload holding the decor's IDSID and the resource sprite id to plant.
 */
using System;

[Serializable]
public class CTSDecors_PlantSeedOnInteractiveDecor
{
    public string IDSID;
    public EnumRessourcesSpriteId RessourceSpriteId;
}
