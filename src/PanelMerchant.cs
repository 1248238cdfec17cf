/*
 * Merchant panel that lists an NPC's wares and the player's inventory in two grids and trades one
 * item per click. Opening stores the NPC object and refreshes. Refresh looks up the NPC's sale
 * list by its username and fills both grids through PanelInventory's filler, with TryBuyItem and
 * TrySellItem as the button actions. Each trade changes money and inventory locally first, then
 * sends a commerce message to the server.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Engine;

public class PanelMerchant : PanelBase
{
    public static PanelMerchant Main;
    private int TOTAL_CELLS_PER_ROW = 7;

    public GameObject goItemsCellsContainerToBuy; 
    public GameObject goItemsCellsContainerToSell;
    public GameObject goMoneyText;

    GameObject goTarget;

    /// <summary>
    /// Main is set after base.Awake, so the panel exists but stays hidden until it is opened.
    /// </summary>
    void Awake()
    {
        base.Awake();
        Main = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenShowAndSetup(GameObject goTargetNPC, List<GdbCharacterInventoryItem> itemsToBuy) {
        goTarget = goTargetNPC;

        Show();
        Refresh();
    }

    public void Refresh() {
        goMoneyText.GetComponent<TextMeshProUGUI>().text = Engine.GetAccount()?.money.ToString() ?? "";
        if (Engine.GetAccount() == null || Engine.GetAccount().ItemsInventory == null) { // Not set for slow servers?
            return;
        }
        
        List<GdbCharacterInventoryItem> itemsForSale = CommonSettings.GetNPCMerchantItemsForSale(GetCurrentNPCTargetName());

        PanelInventory.FillUpGameObjectGridLayoutWithGdbCharacterInventoryItems(goItemsCellsContainerToBuy, itemsForSale, "BUY", TryBuyItem);


        List<GdbCharacterInventoryItem> itemsToSell = Engine.GetAccount().ItemsInventory;
            
        PanelInventory.FillUpGameObjectGridLayoutWithGdbCharacterInventoryItems(goItemsCellsContainerToSell, itemsToSell, "SELL", TrySellItem);


    }

    /// <summary>
    /// Returns null when no target is set or the target has no CharacterContainer, and the sale
    /// lookup then receives a null name.
    /// </summary>
    public string GetCurrentNPCTargetName() {
        return this.goTarget?.GetComponent<CharacterContainer>()?.GetUsername();
    }

    public bool TryBuyItem(GameObject gameOBjectItem) {
        var goScript = gameOBjectItem.GetComponent<UIInventoryItem>();
        var chestGain = goScript.GetSkChestGain();

        try {
            // The item's Value string is parsed as the sprite id for the price. A NoMoneyException
            // thrown anywhere in this block skips the remaining steps and shows an alert instead.
            var price = CommonSettings.GetInventoryItemPrice(chestGain.Type, Int32.Parse(chestGain.Value), "BUY");
            Engine.GetAccount().RemoveMoneyFrontendOnly(price);
            Engine.GetAccount().AddInventoryResourceItemFrontendOnly(new SkChestGain [] { chestGain });

            Engine.Main.SendClass(new CTSCommerce_BuyItemFromNPC
            {
                npcName = GetCurrentNPCTargetName(),
                gain = goScript.GetSkChestGain()
            });
        } catch (NoMoneyException) {
            PanelAlert.Instance?.ShowWithMessage(Translate.Get("Not enough money!"));
        }
        // The panel hides after each buy attempt, whether it was paid or refused.
        Hide();
        return false;
    }
    public bool TrySellItem(GameObject gameObjectItem)
    {
        var goScript = gameObjectItem.GetComponent<UIInventoryItem>();
        var chestGain = goScript.GetSkChestGain();
        // Each click sells exactly one unit: money rises by one sell price and one item of that
        // sprite id is removed locally. Unlike buying, the panel stays open.
        chestGain.Quantity--;
        var price = CommonSettings.GetInventoryItemPrice(chestGain.Type, Int32.Parse(chestGain.Value), "SELL");
        Engine.GetAccount().AddMoneyFrontendOnly(price);
        Engine.GetAccount().RemoveInventoryItemFrontendOnly((EnumRessourcesSpriteId)Int32.Parse(chestGain.Value), 1);

        Engine.Main.SendClass(new CTSCommerce_SellItemToNPC
        {
            npcName = GetCurrentNPCTargetName(),
            quantityToRemove = 1,
            gain = goScript.GetSkChestGain()
        });

        return false;
    }
}
