using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A plant spot: near it empty, the own character chooses a seed to plant; near it grown, the
/// character harvests it.
/// </summary>
public class PlayerPlant : MonoBehaviour
{
    public GameObject goSpritePlant;
    public GameObject goTextInfo;
    public float growSeconds = 10;

    string plantedAt;

    // Update is called once per frame
    void Update()
    {
        if (plantedAt == null)
        {
            Engine.DisplayActionButtonIfNearby(this.gameObject, this.transform, 1f, true, TryChooseSeed);
        }
        else
        {
            Engine.DisplayActionButtonIfNearby(this.gameObject, this.transform, 1f, IsGrown(), TryHarvest);
        }
    }

    bool IsGrown()
    {
        return TimeServer.GetTimeServerNow() >= DateTime.Parse(plantedAt).ToUniversalTime().AddSeconds(growSeconds);
    }

    bool TryChooseSeed()
    {
        PanelSeedSelection.Instance.OpenForSelection(this.gameObject);
        return true;
    }

    bool TryHarvest()
    {
        Engine.Main.SendClass(new CTSDecors_HarvestInteractiveDecor() { IDSID = GetComponent<InteractiveDecorSID>().IDSID });
        return true;
    }

    /// <summary>
    /// Shown as planted once the server answers with STCDecors_PlantSeedOnInteractiveDecor.
    /// </summary>
    public void PlantSeed(GdbCharacterInventoryItem item)
    {
        Engine.Main.SendClass(new CTSDecors_PlantSeedOnInteractiveDecor()
        {
            IDSID = GetComponent<InteractiveDecorSID>().IDSID,
            RessourceSpriteId = (EnumRessourcesSpriteId)item.sprite_id,
        });
    }

    /// <summary>
    /// NONE and a null plantedAt make the spot empty.
    /// </summary>
    public void Setup(EnumRessourcesSpriteId spriteId, string plantedAt, string username)
    {
        this.plantedAt = plantedAt;

        goSpritePlant.GetComponent<SpriteRenderer>().sprite = InventoryItemsManager.GetSpriteByTypeAndItemId("resource", (int)spriteId);
        goTextInfo.GetComponent<Text>().text = plantedAt == null ? "" : username + "\n" + DateTime.Parse(plantedAt).ToLocalTime().ToString("HH:mm");
    }

    public void HarvestOrResetFrontendOnly()
    {
        Setup(EnumRessourcesSpriteId.NONE, null, null);
    }
}
