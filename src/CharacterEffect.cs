/*
 * One effect: ChatCommandSettings fills stringValue for SET_COLOR and floatValue for the others.
 */
using System;

[Serializable]
public class CharacterEffect
{
    public ApplyEffectType EffectType;
    public float floatValue;
    public string stringValue;
}
