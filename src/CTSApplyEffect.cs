/*
 * Serializable payload that ChatCommandSettings fills with the target's name and one effect, then
 * sends.
 */
using System;

[Serializable]
public class CTSApplyEffect
{
    public string Username;
    public CharacterEffect characterEffect;
}
