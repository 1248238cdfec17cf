/*
 * Holds the cloth sprite lists for each cloth type and the emotion sprites. Awake stores the
 * instance in the static Main, and ClothCharacterElement.setClothId looks up sprites by type and
 * index through Main. Main must therefore be set before a non-negative cloth id is applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothesManager : MonoBehaviour
{
    public static ClothesManager Main;

    public List<ClothesType> clothesTypes;
    public Sprite circleColorSelector;

    public Sprite baseEmotion;
    public Sprite laughEmotion;
    public Sprite astonishedEmotion;
    public Sprite xdEmotion;
    public Sprite angryEmotion;
    public Sprite embarassedEmotion;
    public Sprite loveEmotion;
    public Sprite shyEmotion;
    public Sprite cuteEmotion;
    public Sprite cryEmotion;
    public Sprite sleepEmotion;
    public List<Sprite> spritesEmotions;

    void Awake()
    {
        Main = this;
    }

    /// <summary>
    /// The sprite at index clothId of that type's list, or null when the type or index is missing.
    /// </summary>
    public Sprite getClothSpriteById(EnumClothType clothType, int clothId)
    {
        // Find returns the first list with that type, so the later lists of a repeated type are
        // never read.
        ClothesType clothesType = clothesTypes.Find(clothes => clothes.ClothType == clothType);
        if (clothesType == null || clothId < 0 || clothId >= clothesType.clothes.Count)
        {
            return null;
        }
        return clothesType.clothes[clothId];
    }
}
