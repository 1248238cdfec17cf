/*
 * Pairs a cloth type with its sprites, indexed by cloth id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ClothesType
{
    public EnumClothType ClothType;
    public List<Sprite> clothes;
}
