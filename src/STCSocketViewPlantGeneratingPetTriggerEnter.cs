/*
 * Message data that wraps a single wild pet row, STCSendInfoRoom_WildPets.
 */
using System;

[Serializable]
public class STCSocketViewPlantGeneratingPetTriggerEnter
{
    public STCSendInfoRoom_WildPets Pet;
}
