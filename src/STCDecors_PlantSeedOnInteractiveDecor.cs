/*
 * The answer PlayerPlant.PlantSeed waits for; its fields match STCSendInfoRoom_InteractiveDecors.
 */
using System;

[Serializable]
public class STCDecors_PlantSeedOnInteractiveDecor
{
    public string IDSID;
    public EnumRessourcesSpriteId RessourceSpriteId;
    public string PlantedAt;
    public string Username;
}
