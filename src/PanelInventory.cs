/*
 * Inventory panel that renders the account's items into a grid through a static filler it shares
 * with PanelMerchant. Refresh first refreshes any merchant panel, then writes the money text, then
 * rebuilds the grid only if the account and its item list exist. The filler clears the container
 * and creates one item view per entry, adding a buy or sell price button depending on the mode
 * string.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelInventory : PanelBase
{
    public static PanelInventory Instance;
    public GameObject goItemsCellsContainer;
    public GameObject goMoneyText;
    SkInventoryStack[] stacks;

    /// <summary>
    /// Instance is set before base.Awake, which hides the panel and wires the close buttons. The
    /// Hide calls here and in Start repeat that.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        base.Awake();
        Hide();
    }

    // Use this for initialization
    void Start()
    {
        this.Hide();
        CanvasInterface.Instance.panelInventory = this;
    }

    public void Refresh()
    {
        // Main is set in the merchant's Awake, so any existing merchant panel refreshes too,
        // whether hidden or not.
        if (PanelMerchant.Main != null) { 
            PanelMerchant.Main.Refresh();
        }

        // With no account, the money text becomes empty and the method returns before touching the
        // grid, so the old cells stay.
        goMoneyText.GetComponent<TextMeshProUGUI>().text = Engine.GetAccount()?.money.ToString() ?? "";
        if (Engine.GetAccount() == null) { // Not set for slow servers?
            return;
        }

        List<GdbCharacterInventoryItem> itemsInfo = Engine.GetAccount().ItemsInventory;
        if (itemsInfo == null) { // Not set for slow servers?
            return;
        }
        PanelInventory.FillUpGameObjectGridLayoutWithGdbCharacterInventoryItems(goItemsCellsContainer, itemsInfo, "NONE", null);
    }
    public static void FillUpGameObjectGridLayoutWithGdbCharacterInventoryItems(GameObject goGridLayoutContainer, List<GdbCharacterInventoryItem> itemsInfo, string mode_BUY_or_SELL_or_NONE = "NONE", Func<GameObject, bool> funcButtonActionWithGoAsParameter = null) {
        var goContainer = goGridLayoutContainer;

        if (goGridLayoutContainer)
        {
            // Old cells are removed first, so each call rebuilds the grid from scratch.
            UtilsUnity.DeleteAllChildren(goGridLayoutContainer);
        }
        var totalColumns = 7;
        var count = itemsInfo == null ? 0 : itemsInfo.Count;
        var col = 0;
        var row = 0;

        for (var i = 0; i < count; i++)
        {
            var itemInfo = itemsInfo[i];

            var goItem = GameObject.Instantiate(RessourcesManager.Main.UIInventoryItem);
            goItem.transform.SetParent(goContainer.transform);
            goItem.transform.localScale = Vector3.one;

            goItem.GetComponent<UIInventoryItem>().Setup(
                itemInfo.type,  
                itemInfo.quantity, 
                itemInfo.sprite_id,
                true
            );

            // Any other mode, such as "NONE", gives a plain cell with no action button. The price
            // is passed as text, so 25 becomes "25".
            if (mode_BUY_or_SELL_or_NONE == "BUY") {
                var price = CommonSettings.GetInventoryItemPrice(itemInfo.type, itemInfo.sprite_id, mode_BUY_or_SELL_or_NONE);
                goItem.GetComponent<UIInventoryItem>().SetupButtonAction(
                    RessourcesManager.Main.SPRITE_BUY,
                    funcButtonActionWithGoAsParameter,
                    "" + price
                );
            }

            if (mode_BUY_or_SELL_or_NONE == "SELL") {
                var price = CommonSettings.GetInventoryItemPrice(itemInfo.type, itemInfo.sprite_id, mode_BUY_or_SELL_or_NONE);
                goItem.GetComponent<UIInventoryItem>().SetupButtonAction(
                    RessourcesManager.Main.SPRITE_COINS,
                    funcButtonActionWithGoAsParameter,
                    "" + price
                );
            }

            col++;
            if (col == totalColumns)
            {
                row++;
                col = 0;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
