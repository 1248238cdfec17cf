// Jobs J17-J21: inventory, merchant, chest and gifts, plants, energy and techtron, in Map_0_0 (the
// merchant at x 4, the chest at x 2, the plant spot at x -2, the gift falling at x -5, the socket
// view's plant at x 6).
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

public class ItemsTests
{
    /// <summary>
    /// Finds the first account row named alice and throws if there is none; it is used both on the
    /// setup data and later on GameServer.World to read the server's stored money.
    /// </summary>
    static GameServer.AccountRow Alice(GameServer.WorldData w)
    {
        return w.accounts.First(a => a.username == "alice");
    }

    /// <summary>Starts as alice (money 500, techtron 100, 3 ecaluptos seeds and 2 wood).</summary>
    static void StartAsAlice(Action<GameServer.WorldData> world = null)
    {
        // Alice's character only exists after a guest start followed by a login through the panel.
        StartAsGuest(world);
        LoginAs("alice", "alicepw");
    }

    /// <summary>Holds an arrow key until the character reaches x (again the other way if a slow frame overshot it).</summary>
    static void WalkTo(float x)
    {
        // Makes up to 3 passes, each stopping once within 0.3 of x on the approach side. For
        // example, walking right from 0 to 3.5 stops once x passes 3.2. The 0.3 s pause lets the
        // character coast, and if it ends past 3.8 the next pass walks back left.
        var me = CharacterContainer.Mine.transform;
        for (int i = 0; i < 3 && Math.Abs(me.position.x - x) >= 0.3f; i++)
        {
            float direction = Math.Sign(x - me.position.x);
            var key = direction > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow;
            Host.SetKey(key, true);
            Until(() => direction * (me.position.x - x) > -0.3f, "walking to x " + x);
            Host.SetKey(key, false);
            Run(0.3f);
        }
    }

    static void PressE()
    {
        // A single press and release over two frames, so one interaction is triggered and no
        // repeat.
        Host.SetKey(KeyCode.E, true);
        Host.Frame();
        Host.SetKey(KeyCode.E, false);
        Host.Frame();
    }

    static int Items(GameObject grid)
    {
        // Counts every item cell nested under the grid, which means one per item kind and not per
        // unit.
        return grid.GetComponentsInChildren<UIInventoryItem>().Length;
    }

    static int Quantity(EnumRessourcesSpriteId id)
    {
        // Gives 0 when the inventory has no entry for the sprite id, for example once the last
        // seed is used.
        return Engine.GetAccount().ItemsInventory.FirstOrDefault(i => i.sprite_id == (int)id)?.quantity ?? 0;
    }

    [Fact]
    public void J17_TheInventoryShowsTheMoneyAndOneCellPerItem()
    {
        StartAsAlice();
        var inventory = CanvasInterface.Instance.panelInventory;
        Host.Click(CanvasInterface.Instance.goButtonOpenInventory);
        Run(0.1f);

        Assert.True(Shown(inventory));
        Assert.Equal("500", inventory.goMoneyText.GetComponent<TextMeshProUGUI>().text);
        // Three seeds and two wood make 2 cells.
        Assert.Equal(2, Items(inventory.goItemsCellsContainer));
    }

    [Fact]
    public void J18_NearTheMerchantEOpensItsListsToBuyAndSell()
    {
        // With money set to 15, one seed at 10 can be bought and a second cannot.
        StartAsAlice(w => Alice(w).money = 15);
        var merchant = PanelMerchant.Main;
        // Stops at 3.5, within reach of the merchant at x 4.
        WalkTo(3.5f);
        PressE();
        Run(0.1f);
        Assert.True(Shown(merchant));
        Assert.Equal(2, Items(merchant.goItemsCellsContainerToBuy));
        Assert.Equal(2, Items(merchant.goItemsCellsContainerToSell));

        // The ecaluptos seed costs 10: bought, then too dear with the 5 left.
        var seed = merchant.goItemsCellsContainerToBuy.GetComponentsInChildren<UIInventoryItem>()[0];
        // 15 − 10 leaves 5, the seeds go from 3 to 4, and buying closes the panel.
        Host.Click(seed.goButtonAction);
        Assert.Equal(5, Engine.GetAccount().money);
        Assert.Equal(4, Quantity(EnumRessourcesSpriteId.SEED_ECALUPTOS));
        Assert.False(Shown(merchant));
        // The server stores the purchase asynchronously, so its row is polled rather than asserted
        // at once.
        Until(() => Alice(GameServer.World).money == 5, "the server's money");

        PressE();
        Run(0.1f);
        // A second seed costs 10 but only 5 is left: the alert appears and the money stays as it
        // was.
        Host.Click(merchant.goItemsCellsContainerToBuy.GetComponentsInChildren<UIInventoryItem>()[0].goButtonAction);
        Assert.Equal("Not enough money!", Terminal.AlertText());
        Assert.Equal(5, Engine.GetAccount().money);

        // Selling one wood (half of 6) keeps the panel open.
        PressE();
        Run(0.1f);
        // Chooses the sell cell whose gain value is "4", the same value used for the wood resource
        // in J19.
        var wood = merchant.goItemsCellsContainerToSell.GetComponentsInChildren<UIInventoryItem>()
            .First(i => i.GetSkChestGain().Value == "4");
        Host.Click(wood.goButtonAction);
        // 5 + 3 = 8, and the wood goes from 2 to 1; unlike a purchase, the sale leaves the panel
        // open.
        Assert.Equal(8, Engine.GetAccount().money);
        Assert.Equal(1, Quantity(EnumRessourcesSpriteId.WOOD));
        Assert.True(Shown(merchant));
        Until(() => Alice(GameServer.World).money == 8, "the server's money after the sale");
    }

    [Fact]
    public void J18_AGuestIsRefusedTheMerchant()
    {
        StartAsGuest();
        WalkTo(3.5f);
        PressE();
        Run(0.1f);
        // The guest gets a chat message instead of the merchant panel.
        Assert.False(Shown(PanelMerchant.Main));
        Assert.Contains("you must be logged in to make this action!", Chat());
    }

    [Fact]
    public void J19_TheChestTheGiftAndTheSocketViewPlantGiveTheirGains()
    {
        StartAsAlice(w =>
        {
            var chest = w.rooms["Map_0_0"].chest;
            // A 2 s delay lets the test see the chest both open and available again within one
            // Until.
            chest.delaySeconds = 2;
            chest.gains = new[] { new SkChestGain { Type = "money", Value = "0", Quantity = 50 }, new SkChestGain { Type = "techtron", Value = "0", Quantity = 5 }, new SkChestGain { Type = "cape", Value = "3", Quantity = 1 } };
            w.rooms["Map_0_0"].socketViewPlants[0].gains = new[] { new SkChestGain { Type = "techtron", Value = "0", Quantity = 2 }, new SkChestGain { Type = "resource", Value = "4", Quantity = 1 } };
        });
        var account = Engine.GetAccount();
        var chestObject = UnityEngine.Object.FindObjectOfType<InteractivePublicChest>();
        Until(() => chestObject.goChestClosed.activeSelf, "the chest shown available");

        WalkTo(2);
        PressE();
        // 500 + 50 = 550 money and 100 + 5 = 105 techtron, and the cape "3" goes to the wardrobe.
        Until(() => account.money == 550 && account.techtron == 105, "the chest's money and techtron, one per icon");
        Assert.Contains("3", account.Wardrobe.capes);
        Assert.True(chestObject.goChestOpen.activeSelf);
        Until(() => chestObject.goChestClosed.activeSelf, "the chest available again");

        // The gift (20 money and hat 2) lies at x -5, where it fell.
        WalkTo(-5);
        // The gift adds 20 money, giving 570, and hat "2".
        Until(() => account.money == 570 && account.Wardrobe.hats.Contains("2"), "the gift's gains");
        Until(() => UnityEngine.Object.FindObjectOfType<RoomServerPrefab>() == null, "the gift gone");

        WalkTo(6);
        // The socket view plant adds 2 techtron (105 → 107) and one wood (2 → 3).
        Until(() => account.techtron == 107 && Quantity(EnumRessourcesSpriteId.WOOD) == 3, "the plant's techtron and wood");
        Run(0.5f);
        Assert.Single(Host.LogLines, l => l.Contains("SENT: CTSRoomServerPrefabDestroy"));
        // Each of the two messages is sent exactly once, even though the character stays in
        // contact for the extra half second.
        Assert.Single(Host.LogLines, l => l.Contains("SENT: CTSSocketViewPlantTriggerEnter"));
    }

    [Fact]
    public void J20_PlantingTakesASeedAndHarvestingGivesTheRewards()
    {
        // The server's decor and the local PlayerPlant both get 1 s of growing time, so that the
        // harvest after 1.5 s is accepted on both sides.
        StartAsAlice(w => w.rooms["Map_0_0"].interactiveDecors[0].growSeconds = 1);
        var plant = UnityEngine.Object.FindObjectOfType<PlayerPlant>();
        plant.growSeconds = 1;
        WalkTo(-2);
        PressE();
        var seeds = PanelSeedSelection.Instance;
        Assert.True(Shown(seeds));
        // Lets the selection panel fill its cells before the first one is clicked.
        Run(0.1f);
        Host.Click(seeds.goItemsCellsContainer.GetComponentInChildren<UIInventoryItem>().gameObject);
        // Planting uses one seed, taking them from 3 to 2, and the plant's label starts with the
        // planter's name.
        Until(() => Quantity(EnumRessourcesSpriteId.SEED_ECALUPTOS) == 2, "the seed planted");
        Assert.False(Shown(seeds));
        Assert.StartsWith("alice\n", plant.goTextInfo.GetComponent<Text>().text);

        Run(1.5f);
        PressE();
        // Pressing E on the grown plant gives 2 ecaluptos plants and clears both the label and the
        // server's PlantedAt.
        Until(() => Quantity(EnumRessourcesSpriteId.PLANT_ECALUPTOS) == 2, "the harvest's rewards");
        Assert.Equal("", plant.goTextInfo.GetComponent<Text>().text);
        Assert.Null(GameServer.World.rooms["Map_0_0"].interactiveDecors[0].PlantedAt);
    }

    [Fact]
    public void J21_RegenFillsTheBarsAndTechtronBuysEnergyAndABomb()
    {
        StartAsAlice();
        var ci = CanvasInterface.Instance;
        var account = Engine.GetAccount();
        // From full bars this leaves 30 energy and 50 HP, so the checks below prove that at least
        // one tick was added.
        Engine.Main.RemoveMyEnergyFullFlow(70);
        Engine.Main.RemoveMyHPFullFlow(50);

        // One regen tick at least (5 every 2 and 3 seconds): energy stays at most 40 %.
        Run(3.1f);
        Assert.True(account.Energy > 30 && account.HP > 50);
        // The techtron recharge button is visible while energy is low.
        Assert.True(ci.goButtonRechargeEnergyTechtron.activeSelf);
        // Each bar's fill is the value over 100, compared to 3 decimals.
        Assert.Equal(account.Energy / 100, ci.goEnergyBar.GetComponentInChildren<Image>().fillAmount, 3);
        Assert.Equal(account.HP / 100, ci.goLifeBar.GetComponentInChildren<Image>().fillAmount, 3);

        Host.SetKey(KeyCode.R, true);
        Host.Frame();
        Host.SetKey(KeyCode.R, false);
        // The R key trades 10 techtron (100 → 90) for a full energy bar, after which the recharge
        // button hides.
        Until(() => account.techtron == 90 && account.Energy == 100, "energy bought with techtron");
        Assert.False(ci.goButtonRechargeEnergyTechtron.activeSelf);

        var craft = PanelRessourcesCraft.Instance;
        Host.Click(craft.goButtonOpenMe);
        Host.Click(craft.goButtonPlaceBomb);
        // The bomb costs 50 techtron (90 → 40) and is placed within 1 unit of the character's x.
        Until(() => account.techtron == 40 && GameObject.Find("Bomb(Clone)"), "the bomb bought and placed");
        Assert.Equal(CharacterContainer.Mine.transform.position.x, GameObject.Find("Bomb(Clone)").transform.position.x, 1);
    }
}
