/*
 * Serializable lists of owned cloth ids, kept as strings with one list per cloth type. Left and
 * right gloves share one list, and left and right shoes share another. AddIfNotExistsFrontendOnly
 * picks the list for a cloth type and appends the id's decimal string only if that string is not
 * there yet.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The clothes a player owns, as lists of cloth ids (strings) by cloth type.
/// </summary>
[Serializable]
public class SkWardrobe
{
    /// <summary>
    /// Each list starts empty, so a new wardrobe can be added to at once.
    /// </summary>
    public List<string> hats = new List<string>();
    public List<string> haircups = new List<string>();
    public List<string> glasses = new List<string>();
    public List<string> capes = new List<string>();
    public List<string> tshirts = new List<string>();
    public List<string> gloves = new List<string>();
    public List<string> pants = new List<string>();
    public List<string> shoes = new List<string>();

    public void AddIfNotExistsFrontendOnly(EnumClothType clothType, int clothId)
    {
        // Stays null for any cloth type without a case below, and then nothing is added.
        List<string> list = null;

        switch (clothType)
        {
            case EnumClothType.HAT:
                list = hats;
                break;
            case EnumClothType.HAIRCUP:
                list = haircups;
                break;
            case EnumClothType.GLASSES:
                list = glasses;
                break;
            case EnumClothType.CAPE:
                list = capes;
                break;
            case EnumClothType.TSHIRT:
                list = tshirts;
                break;
            case EnumClothType.LEFT_GLOVE:
            case EnumClothType.RIGHT_GLOVE:
                list = gloves;
                break;
            case EnumClothType.PANTS:
                list = pants;
                break;
            case EnumClothType.LEFT_SHOE:
            case EnumClothType.RIGHT_SHOE:
                list = shoes;
                break;
        }

        // Ids are compared as decimal strings: adding 7 twice leaves a single "7" in the list.
        if (list != null && !list.Contains(clothId.ToString()))
        {
            list.Add(clothId.ToString());
        }
    }
}
