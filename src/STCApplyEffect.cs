/*
 * Message data: a CharacterEffect and the name of the player it goes to.
 */
using System;

[Serializable]
public class STCApplyEffect
{
    public string To;
    public CharacterEffect characterEffect;
}
