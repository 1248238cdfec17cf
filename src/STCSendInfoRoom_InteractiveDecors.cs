using System;

/// <summary>
/// An interactive decor of a room (a plant spot) and the seed planted on it, if any.
/// </summary>
[Serializable]
public class STCSendInfoRoom_InteractiveDecors
{
    public string IDSID;
    public EnumRessourcesSpriteId RessourceSpriteId;
    public string PlantedAt;
    public string Username;
}
