using UnityEngine;

public class PlayerPlant : MonoBehaviour
{
    public void Setup(EnumRessourcesSpriteId spriteId, string plantedAt, string username)
    {
    }

    public void PlantSeed(GdbCharacterInventoryItem item)
    {
    }

    public void HarvestOrResetFrontendOnly()
    {
    }
}
