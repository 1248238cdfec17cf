/*
 * Static game settings: server endpoints, map size, regeneration and energy-cost amounts, bubble
 * timings, sorting-order bounds and allowed skin colors. Three private tables back the lookups
 * below: item prices by resource sprite id, the merchant's stock, and the level needed for each
 * chest cloth. The lookups build their results from these tables on every call, so a caller can
 * change a returned list without touching the tables.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CommonSettings
{
    public static float VERSION = 1.0020f;
    public static string ENV = "local";

    public static string EXTERNAL_ADRESS = "localhost";
    public static string EXTERNAL_ADRESS_2 = "127.0.0.1";
    public static int SOCKET_SERVER_PORT = 17443;
    public static string API_WEBSITE_BASE_URL = "http://localhost:17080/";
    public static string REAL_WEBSITE_BASE_URL = "http://localhost:17080";

    public static float MAP_X_SIZE_FLOAT = 20f;
    public static float MAP_Y_SIZE_FLOAT = 10f;
    public static float MARGIN_WHEN_CHARACTER_APPEARS_ON_MAP = 1f;

    public static float AMOUNT_ENERGY_GAIN_PER_LOOP = 5f;
    public static float TIME_BETWEEN_EACH_ENERGY_GAIN_LOOP = 2f;
    public static float AMOUNT_HP_GAIN_PER_LOOP = 5f;
    public static float TIME_BETWEEN_EACH_HP_GAIN_LOOP = 3f;
    public static float AMOUNT_ENERGY_JUMP = 1f;
    public static float AMOUNT_ENERGY_THROW_BALL = 5f;
    public static float AMOUNT_ENERGY_SEND_MESSAGE = 1f;

    public static float BUBBLE_SECONDS_WAITING_PER_CHAR = 0.08f;
    public static float MINIMUM_BUBBLE_SECONDS_WAITING_TIME_BEFORE_HIDE = 2f;

    public static int MIN_ORDER_IN_LAYER = 1000;
    public static int MAX_ORDER_IN_LAYER = 5000;

    public static string[] SKIN_COLORS_ENABLED_LIST = { "#FFE0BD", "#FFCD94", "#EAC086", "#D1A36A", "#A67B5B", "#8D5524", "#5C3A1E" };

    // Buying price by resource sprite id; selling gives half of it.
    private static Dictionary<EnumRessourcesSpriteId, int> ITEMS_PRICES = new Dictionary<EnumRessourcesSpriteId, int>
    {
        { EnumRessourcesSpriteId.SEED_ECALUPTOS, 10 },
        { EnumRessourcesSpriteId.PLANT_ECALUPTOS, 30 },
        { EnumRessourcesSpriteId.SEED_SUNFLOWER, 20 },
        { EnumRessourcesSpriteId.PLANT_SUNFLOWER, 50 },
        { EnumRessourcesSpriteId.WOOD, 6 },
        { EnumRessourcesSpriteId.STONE, 4 },
    };

    private static EnumRessourcesSpriteId[] MERCHANT_ITEMS_FOR_SALE = { EnumRessourcesSpriteId.SEED_ECALUPTOS, EnumRessourcesSpriteId.WOOD };

    // Level needed to find a cloth in a chest, by cloth id; higher ids need the last level.
    private static int[] LEVELS_FOR_CHEST_CLOTH = { 1, 1, 2, 3, 5, 8, 10 };

    public static int GetInventoryItemPrice(string type, int spriteId, string mode)
    {
        // Sprite ids missing from the table cost 10, so they sell for 5.
        int price = 10;
        if (ITEMS_PRICES.ContainsKey((EnumRessourcesSpriteId)spriteId))
        {
            price = ITEMS_PRICES[(EnumRessourcesSpriteId)spriteId];
        }
        // Only the exact string "SELL" halves the price; any other mode, null included, gets the
        // full price.
        if (mode == "SELL")
        {
            // Integer division rounds down: PLANT_ECALUPTOS at 30 sells for 15 and STONE at 4
            // sells for 2, while an odd price would lose its half unit.
            return price / 2;
        }
        return price;
    }

    public static List<GdbCharacterInventoryItem> GetNPCMerchantItemsForSale(string npcName)
    {
        List<GdbCharacterInventoryItem> items = new List<GdbCharacterInventoryItem>();
        // Only this exact name has stock; any other name gets an empty list.
        if (npcName == "Marchand")
        {
            foreach (EnumRessourcesSpriteId spriteId in MERCHANT_ITEMS_FOR_SALE)
            {
                // Adds one item of quantity 1 for each MERCHANT_ITEMS_FOR_SALE entry, in order:
                // SEED_ECALUPTOS, then WOOD.
                items.Add(new GdbCharacterInventoryItem() { playername = npcName, type = "resource", sprite_id = (int)spriteId, quantity = 1 });
            }
        }
        return items;
    }

    public static int getLevelForChestCloth(EnumClothType clothType, int clothId)
    {
        // The clamp keeps any id inside the table: id 9 reads index 6 (level 10), and id -1 reads
        // index 0 (level 1).
        return LEVELS_FOR_CHEST_CLOTH[Mathf.Clamp(clothId, 0, LEVELS_FOR_CHEST_CLOTH.Length - 1)];
    }
}
