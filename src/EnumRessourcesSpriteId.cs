/// <summary>
/// Ids of the resource sprites (inventory items, seeds and their plants).
/// </summary>
public enum EnumRessourcesSpriteId
{
    NONE = -1,
    SEED_ECALUPTOS = 0,
    PLANT_ECALUPTOS = 1,
    SEED_SUNFLOWER = 2,
    PLANT_SUNFLOWER = 3,
    WOOD = 4,
    STONE = 5
}
