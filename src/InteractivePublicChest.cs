using UnityEngine;

/// <summary>
/// The room's public chest: while available, the own character near it can open it.
/// </summary>
public class InteractivePublicChest : MonoBehaviour
{
    public GameObject goChestClosed;
    public GameObject goChestOpen;

    bool isAvailable;

    // Update is called once per frame
    void Update()
    {
        Engine.DisplayActionButtonIfNearby(this.gameObject, this.transform, 1f, isAvailable, TryOpenChest);
    }

    public void SetAvailability(bool available)
    {
        isAvailable = available;
        goChestClosed.SetActive(available);
        goChestOpen.SetActive(!available);
    }

    bool TryOpenChest()
    {
        // The chest opens when the server answers with STCOpenChest.
        Engine.Main.SendClass(new CTSOpenChest() { StringId = "public" });
        return true;
    }
}
